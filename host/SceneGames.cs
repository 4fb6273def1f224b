using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The rounds: the doodle prefabs, the easy and hard single rounds, the two-player round
/// with its lobby, the shared pause screen and the two end-of-round screens.</summary>
public static partial class Scene
{
    public static void BuildGames()
    {
        GameObject sparkle;
        GameObject doodle = BuildDoodlePrefabs(out sparkle);
        EndGameSingle endSingle = BuildEndGameSingle();
        EndGameMulti endMulti = BuildEndGameMulti();
        GameObject pauseScreen = Screen("Pause");
        PauseUI pause = pauseScreen.AddComponent<PauseUI>();

        // Easy: 3x3, the tutorial points at doodle 4 (the centre block).
        gameEasy = BuildGameSingle("GameEasy", GameType.English, 3, 3, 8, new Vector2(0, -200), doodle, sparkle, endSingle, pause);
        // Hard: 5 columns x 6 lines, the tutorial points at doodle 27 (column 4, 4th from the bottom).
        gameHard = BuildGameSingle("GameHard", GameType.Game, 6, 5, 12, new Vector2(432, -92), doodle, sparkle, endSingle, pause);
        gameMulti = BuildGameMulti(doodle, sparkle, endMulti, pause);

        BuildPause(pauseScreen, pause);
        // Android's back during a round does what the round's pause button does.
        foreach (GameObject round in new[] { gameEasy, gameHard, gameMulti })
        {
            DoodleGame game = round.GetComponent<DoodleGame>();
            BackbleObject back = Backble(round, game, "onPauseGame");
            back.persistent = true;
            back.OnReturn.AddPersistentCall(pause, "onSetGC", game);
        }
        pause._gameController = gameEasy.GetComponent<GameSingle>();
        pauseScreen.transform.SetAsLastSibling(); // drawn over the round it pauses
    }

    /// <summary>Doodle, HintSparkle, Explosion and ExplosionBig prefabs (world objects, not UI).</summary>
    static GameObject BuildDoodlePrefabs(out GameObject sparkle)
    {
        GameObject explosion = Obj("Explosion", prefabs, 0, 0, 0, 0);
        explosion.AddComponent<SpriteRenderer>().sprite = Sprite("explosion");
        explosion.transform.localScale = new Vector3(0.3f, 0.3f, 1); // grows to 1 when played
        GameObject explosionBig = Obj("ExplosionBig", prefabs, 0, 0, 0, 0);
        explosionBig.AddComponent<SpriteRenderer>().sprite = Sprite("explosion_big");
        explosionBig.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        sparkle = Obj("HintSparkle", prefabs, 0, 0, 0, 0);
        sparkle.AddComponent<SpriteRenderer>().sprite = Sprite("hint_sparkle");

        GameObject doodle = Obj("Doodle", prefabs, 0, 0, 0, 0);
        DoodleObject d = doodle.AddComponent<DoodleObject>();
        doodle.AddComponent<BoxCollider2D>().size = new Vector2(3.4f, 3.4f);
        d.sptRenderer = Obj("Sprite", doodle, 0, 0, 0, 0).AddComponent<SpriteRenderer>();
        d.explosionRef = explosion;
        d.explosionBigRef = explosionBig;
        d.ease = NightTween.EaseType.BackEaseOut;
        d.tweenHintTime = 1f;
        return doodle;
    }

    /// <summary>The fields both round types share: grid, doodles, word and score.</summary>
    static void SetupDoodleGame(DoodleGame g, GameObject screen, GameType type, int lines, int columns, int items,
        float gridY, float gridH, GameObject doodle, GameObject sparkle)
    {
        g._myType = type;
        g.Lines = lines;
        g.Columns = columns;
        g._qttItens = items;
        g._limitTofind = 3;
        g.ObjGenerator = doodle;
        g.doodleParticlePrefab = sparkle;
        g.timeToHint = 6;
        g.points = 50;
        g._squareColor = new[] { new Color(1f, 1f, 1f, 0.85f), new Color(0.88f, 0.93f, 1f, 0.85f) };
        GameObject grid = Obj("Grid", screen, 0, gridY, 1080, gridH);
        grid.AddComponent<VerticalLayoutGroup>();
        g.grid = grid.transform;
    }

    static TimeController Timer(string name, GameObject parent, float y)
    {
        GameObject go = Obj(name, parent, 0, y, 1000, 40);
        go.AddComponent<Image>().sprite = Sprite("timer_bg");
        TimeController t = go.AddComponent<TimeController>();
        t.sliderBar = Img("Bar", go, "timer_bar", 0, 0, 1000, 40);
        return t;
    }

    static feedbackScore Feedback(string name, GameObject parent, float x, float y)
    {
        GameObject go = Obj(name, parent, x, y, 200, 80);
        go.AddComponent<CanvasGroup>();
        Img("Icon", go, "feedback_score", 0, 0, 200, 80);
        return go.AddComponent<feedbackScore>();
    }

    /// <summary>Pause button: pauses the round, then opens the pause screen for it.</summary>
    static SimpleButton PauseButton(string name, GameObject parent, float x, float y, DoodleGame game, PauseUI pause)
    {
        SimpleButton b = Button(name, parent, x, y, game, "onPauseGame");
        ((RectTransform)b.transform).sizeDelta = new Vector2(140, 140);
        b.onClick.AddPersistentCall(pause, "onSetGC", game);
        return b;
    }

    static GameCoinsBtns CoinButton(string name, GameObject parent, float x, GameSingle game, string method, string key, int cost, float delay, bool incremental)
    {
        GameCoinsBtns b = Button<GameCoinsBtns>(name, parent, x, 0, game, method, key);
        ((RectTransform)b.transform).sizeDelta = new Vector2(240, 120);
        b._costInCoins = cost;
        b._delayTime = delay;
        b._incrementalPrice = incremental;
        Img("Coin", b.gameObject, "coin", -60, -40, 36, 36);
        b._textCost = Label("Cost", b.gameObject, "", 20, -40);
        b._myOverlay = Img("Overlay", b.gameObject, "btn_overlay", 0, 0, 240, 120);
        return b;
    }

    static GameObject BuildGameSingle(string name, GameType type, int lines, int columns, int items, Vector2 tutorialPos,
        GameObject doodle, GameObject sparkle, EndGameSingle end, PauseUI pause)
    {
        GameObject screen = Screen(name);
        GameSingle g = screen.AddComponent<GameSingle>();
        SetupDoodleGame(g, screen, type, lines, columns, items, -200, 1300, doodle, sparkle);
        g.GameTime = 60;
        g._endGameScreen = end;

        PauseButton("btnPause", screen, -440, 860, g, pause);
        g.onLostFocus.AddPersistentCall(pause, "onSetGC", g);
        g._scoreText = Label("Score", screen, "0000", 330, 860);
        g._feedbackScore = Feedback("FeedbackScore", screen, 100, 860);

        // The coin buttons; GameSingle.onResetMatch finds their holder by this name.
        GameObject hints = Obj("btnhintPos", screen, 0, 720, 1080, 140);
        g._btnHint = CoinButton("btnHint", hints, -405, g, "OnClickHint", "txt_hint", 20, 5, false);
        g._btnDouble = CoinButton("btnDouble", hints, -135, g, "OnClickCreateDouble", "txt_double", 30, 10, true);
        CoinButton("btnBomb", hints, 135, g, "onClickMultiKill", "txt_bomb", 50, 10, true);
        CoinButton("btnAddTime", hints, 405, g, "onAddTime", "txt_add_time", 40, 8, false);

        g.gameTimeController = Timer("Timer", screen, 610);
        g._objToFind = Label("ObjToFind", screen, "", 0, 520);
        ((RectTransform)g._objToFind.transform).sizeDelta = new Vector2(900, 110);
        g._objToFind.fontSize = 70;
        g._objToFind.gameObject.AddComponent<SimpleButton>().onClick.AddPersistentCall(g, "OnClickWord");

        GameObject tutorial = Obj("Tutorial", screen, 0, 0, 1080, 1920, false);
        g.tutorial = tutorial.AddComponent<TutorialGame>();
        Label("Text", tutorial, "txt_tutorial_game", 0, 380, true);
        Img("Hand", tutorial, "tutorial_hand", tutorialPos.x + 60, tutorialPos.y - 80, 160, 160);

        GameObject endAnim = Obj("EndAnimation", screen, 0, 0, 1080, 1920, false);
        g.spineEndAnimation = endAnim.AddComponent<SkeletonAnimation>();
        return screen;
    }

    static GameObject BuildGameMulti(GameObject doodle, GameObject sparkle, EndGameMulti end, PauseUI pause)
    {
        GameObject screen = Screen("GameMulti");
        GameMultiplayer g = screen.AddComponent<GameMultiplayer>();
        SetupDoodleGame(g, screen, GameType.Easy, 4, 4, 8, 0, 1000, doodle, sparkle);
        g.GameTime = 60;
        g._endGameScreen = end;
        g.onLostFocus.AddPersistentCall(pause, "onSetGC", g);

        // Player A at the bottom; player B at the top, turned to face the other side.
        Vector3 turned = new Vector3(0, 0, 180);
        g.gameTimeControllerA = Timer("TimerA", screen, -560);
        g.gameTimeControllerB = Timer("TimerB", screen, 560);
        g.gameTimeControllerB.transform.localEulerAngles = turned;
        g._objToFind = Label("ObjToFindA", screen, "", 0, -660);
        g._objToFindB = Label("ObjToFindB", screen, "", 0, 660);
        g._scoreText = Label("ScoreA", screen, "0000", 300, -860);
        g._scoreTextB = Label("ScoreB", screen, "0000", -300, 860);
        foreach (Text t in new[] { g._objToFind, g._objToFindB })
        {
            ((RectTransform)t.transform).sizeDelta = new Vector2(900, 110);
            t.fontSize = 70;
        }
        g._feedbackScoreA = Feedback("FeedbackScoreA", screen, 300, -770);
        g._feedbackScoreB = Feedback("FeedbackScoreB", screen, -300, 770);
        SimpleButton pauseA = PauseButton("btnPauseA", screen, -440, -860, g, pause);
        SimpleButton pauseB = PauseButton("btnPauseB", screen, 440, 860, g, pause);
        foreach (Component c in new Component[] { g._objToFindB, g._scoreTextB, g._feedbackScoreB, pauseB })
            c.transform.localEulerAngles = turned;

        GameObject endAnim = Obj("EndAnimation", screen, 0, 0, 1080, 1920, false);
        g.spineEndAnimation = endAnim.AddComponent<SkeletonAnimation>();

        // Lobby: both players press ready, then the round starts.
        GameObject lobby = Obj("Lobby", screen, 0, 0, 1080, 1920);
        g.Lobby = lobby;
        Img("Background", lobby, "lobby_bg", 0, 0, 1080, 1920);
        MultiplayerLobbyScreen ls = lobby.AddComponent<MultiplayerLobbyScreen>();
        ls.idleWaiting = "idleWaiting";
        ls.idle = "idle";
        ls.idleBtn = "idleBtn";
        ls.btnClick = "btnClick";
        ls.pauseA = pauseA;
        ls.pauseB = pauseB;
        ls.GameStart.AddPersistentCall(g, "onGameReady");
        ls.skeletonAnimationP1 = Obj("P1", lobby, 0, -500, 400, 400).AddComponent<SkeletonGraphic>();
        ls.skeletonAnimationP2 = Obj("P2", lobby, 0, 500, 400, 400).AddComponent<SkeletonGraphic>();
        ls._p1State = Label("P1State", lobby, "", 0, -250);
        ls._p2State = Label("P2State", lobby, "", 0, 250);
        SimpleButton btnP1 = Button("btnP1", lobby, 0, -780, ls, "clickPlayer1", "txt_ready");
        btnP1.onClick.AddPersistentCall(ls, "set_Player1Ready", true);
        ls.btnP1 = btnP1.gameObject.AddComponent<SkeletonGraphic>();
        SimpleButton btnP2 = Button("btnP2", lobby, 0, 780, ls, "clickPlayer2", "txt_ready");
        btnP2.onClick.AddPersistentCall(ls, "set_Player2Ready", true);
        ls.btnP2 = btnP2.gameObject.AddComponent<SkeletonGraphic>();
        foreach (Component c in new Component[] { ls.skeletonAnimationP2, ls._p2State, btnP2 })
            c.transform.localEulerAngles = turned;
        SimpleButton home = Button("btnHome", lobby, 0, 0, g, "onLeave", "txt_back");
        home.onClick.AddPersistentCall(g, "onBack");
        home.soundBack = true;
        ls._btnHome = home;
        return screen;
    }

    static void BuildPause(GameObject screen, PauseUI pause)
    {
        Img("Shade", screen, "shade", 0, 0, 1080, 1920).color = new Color(0, 0, 0, 0.6f);
        GameObject bg = Obj("bg", screen, 0, 0, 800, 1000);
        bg.AddComponent<Image>().sprite = Sprite("popup_bg");
        Label("Title", bg, "txt_pause", 0, 380, true);

        // Resume: hiding the pause screen resumes the round (PauseUI.OnDisable).
        Button<SimpleButton>("btnResume", bg, 0, 180, screen, "SetActive", "txt_resume", false, true);
        Button("btnRestart", bg, 0, 30, pause, "OnRestart", "txt_restart");
        SimpleButton leave = Button("btnLeave", bg, 0, -120, pause, "OnBack", "txt_leave");
        leave.soundBack = true;

        // Mute toggle: on = sound on.
        SimpleToggle mute = Button<SimpleToggle>("btnMute", bg, 0, -300, pause, "onClickMute");
        ((RectTransform)mute.transform).sizeDelta = new Vector2(140, 140);
        mute.onState = Img("On", mute.gameObject, "sound_on", 0, 0, 100, 100).gameObject;
        mute.offState = Img("Off", mute.gameObject, "sound_off", 0, 0, 100, 100).gameObject;
        mute.isOn = true;
        pause._btnMute = mute;

        BackbleObject bo = screen.AddComponent<BackbleObject>();
        bo.useDisable = true;
        bo.OnReturn.AddPersistentCall(screen, "SetActive", false);
    }

    static GameObject CoinBurst(string name, GameObject parent, float x, float y, Transform target)
    {
        GameObject go = Obj(name, parent, x, y, 100, 100, false);
        SpriteParticleTarget particles = go.AddComponent<SpriteParticleTarget>();
        particles._qttParticles = 10;
        particles._spt = Sprite("coin");
        particles._offset = new Vector2(60, 60);
        particles.target = target;
        return go;
    }

    static EndGameSingle BuildEndGameSingle()
    {
        GameObject screen = Screen("EndGameSingle");
        EndGameSingle e = screen.AddComponent<EndGameSingle>();
        Img("Background", screen, "endgame_bg", 0, 0, 1080, 1920);

        e._newRecord = Label("NewRecord", screen, "txt_new_record", 0, 760, true);
        Label("ScoreTitle", screen, "txt_score", 0, 620, true);
        e.currScore = Label("CurrScore", screen, "", 0, 530);
        e.bestFeedback = Img("BestFeedback", screen, "best_feedback", 320, 560, 180, 180).gameObject;
        e.bestFeedback.SetActive(false);
        Label("BestPackTitle", screen, "txt_best_pack", 0, 400, true);
        e.bestScoreType = Label("BestScoreType", screen, "", 0, 320);
        Label("BestTitle", screen, "txt_best", 0, 220, true);
        e.bestScore = Label("BestScore", screen, "", 0, 140);

        e._coinEarned = Img("CoinEarned", screen, "coin", -200, 20, 80, 80);
        e._earnedCoins = Label("EarnedCoins", screen, "", 40, 20);
        Label("CoinsTitle", screen, "txt_coins", 0, -80, true);
        Img("CoinTotal", screen, "coin", -200, -160, 80, 80);
        e.TotalCoins = Label("TotalCoins", screen, "", 40, -160);
        e.coinFeedbackCreator = CoinBurst("CoinFeedback", screen, -200, 20, e.TotalCoins.transform);

        e.videoBtn = Button("btnVideo", screen, 0, -330, e, "OnWatchVideo", "txt_watch_video").gameObject;
        SimpleButton back = Button("btnBack", screen, -200, -520, e, "OnBack", "txt_back");
        back.soundBack = true;
        e.replayBtn = Button("btnReplay", screen, 200, -520, e, "OnClickReplay", "txt_replay").gameObject;
        e.videoAdBtn = Button("btnReplayAd", screen, 0, -700, e, "OnClickReplayAds", "txt_play_ad").gameObject;

        Backble(screen, e, "OnBack");
        return e;
    }

    static EndGameMulti BuildEndGameMulti()
    {
        GameObject screen = Screen("EndGameMulti");
        EndGameMulti e = screen.AddComponent<EndGameMulti>();
        Img("Background", screen, "endgame_bg", 0, 0, 1080, 1920);
        e.Victory = "victory";
        e.Defeat = "defeat";
        e.minScoreToShowAd = 100;
        Vector3 turned = new Vector3(0, 0, 180);

        // Player A at the bottom, player B at the top (turned).
        e.ballAImg = Img("BallA", screen, "ball_a", 0, -450, 500, 500);
        e.ballBImg = Img("BallB", screen, "ball_b", 0, 450, 500, 500);
        e.ballA = e.ballAImg.transform;
        e.ballB = e.ballBImg.transform;
        e.scoreA = Label("ScoreA", screen, "", 0, -450);
        e.scoreB = Label("ScoreB", screen, "", 0, 450);
        e.trophyA = Trophy("TrophyA", screen, 330, -450);
        e.trophyB = Trophy("TrophyB", screen, -330, 450);
        e.skeletonAnimationP1 = Obj("P1", screen, -330, -750, 300, 300).AddComponent<SkeletonGraphic>();
        e.skeletonAnimationP2 = Obj("P2", screen, 330, 750, 300, 300).AddComponent<SkeletonGraphic>();
        foreach (Component c in new Component[] { e.scoreB, e.trophyB.transform, e.skeletonAnimationP2 })
            c.transform.localEulerAngles = turned;
        e.party = Img("Party", screen, "party", 0, 0, 1080, 1920).gameObject;
        e.party.SetActive(false);

        Img("CoinEarned", screen, "coin", -440, -170, 70, 70);
        e._earnedCoins = Label("EarnedCoins", screen, "", -260, -170);
        Img("CoinTotal", screen, "coin", 120, -170, 70, 70);
        e.TotalCoins = Label("TotalCoins", screen, "", 300, -170);
        e.coinFeedbackCreatorA = CoinBurst("CoinFeedbackA", screen, 0, -450, e.TotalCoins.transform);
        e.coinFeedbackCreatorB = CoinBurst("CoinFeedbackB", screen, 0, 450, e.TotalCoins.transform);

        SimpleButton back = Button("btnBack", screen, -400, 0, e, "OnBack", "txt_back");
        back.soundBack = true;
        e.replayBtn = Button("btnReplay", screen, -135, 0, e, "OnClickReplay", "txt_replay").gameObject;
        e.videoAdBtn = Button("btnReplayAd", screen, 135, 0, e, "OnClickReplayAds", "txt_play_ad").gameObject;
        e.videoBtn = Button("btnVideo", screen, 400, 0, e, "OnWatchVideo", "txt_watch_video").gameObject;
        foreach (GameObject b in new[] { back.gameObject, e.replayBtn, e.videoAdBtn, e.videoBtn })
            ((RectTransform)b.transform).sizeDelta = new Vector2(250, 120);

        Backble(screen, e, "OnBack");
        return e;
    }

    static GameObject Trophy(string name, GameObject parent, float x, float y)
    {
        GameObject go = Obj(name, parent, x, y, 220, 220, false);
        Img("Glow", go, "trophy_glow", 0, 0, 320, 320).gameObject.AddComponent<trophyGlow>();
        Img("Icon", go, "trophy", 0, 0, 220, 220);
        return go;
    }
}
