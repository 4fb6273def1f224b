using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen (packs, mix, coins, mute), the options screen (with its TTS popup and info
/// panels) and the game-mode screen.
/// </summary>
public static partial class Scene
{
    public static void BuildHome()
    {
        home = Screen("Home");
        HomeScreen hs = home.AddComponent<HomeScreen>();
        hs._popupBuy = popupBuy;
        hs._popMixBuy = popupMixLock;
        hs.openPack = openPacks;
        hs.screenColor = new Color(0.25f, 0.6f, 0.9f);
        Img("Background", home, "home_bg", 0, 0, 1080, 1920);

        hs._myLogo = Img("Logo", home, "logo_0", 0, 680, 640, 260);
        hs._logoImg = Sprites("logo_", 6);
        hs.languagesTxt = Label("LanguageText", home, "txt_language_names", 0, 520, true);

        // Coins counter with its store button and sparkle.
        GameObject coins = Obj("coins_object", home, 330, 860, 340, 110);
        coins.AddComponent<Image>().sprite = Sprite("coins_bg");
        CoinsObject co = coins.AddComponent<CoinsObject>();
        Img("CoinIcon", coins, "coin", -120, 0, 90, 90);
        co.coinsTxt = Label("CoinsText", coins, "0", 10, 0);
        SimpleButton store = Button("btnStore", coins, 130, 0, co, "OnClickStore");
        ((RectTransform)store.transform).sizeDelta = new Vector2(90, 90);
        SpriteParticle sparkle = Obj("CoinSparkle", coins, -120, 0, 90, 90).AddComponent<SpriteParticle>();
        sparkle._spt = Sprite("coin_sparkle");
        sparkle._qttParticles = 5;
        sparkle._offset = new Vector2(40, 40);

        // Mute toggle: on = sound on.
        SimpleToggle mute = Button<SimpleToggle>("btnMute", home, -400, 860, hs, "onClickMute");
        ((RectTransform)mute.transform).sizeDelta = new Vector2(120, 120);
        mute.onState = Img("On", mute.gameObject, "sound_on", 0, 0, 100, 100).gameObject;
        mute.offState = Img("Off", mute.gameObject, "sound_off", 0, 0, 100, 100).gameObject;
        mute.isOn = true;
        hs.btnMute = mute;

        BuildPackScroll(hs);

        // Mix mode: the label and the lower panel slide in, btnMix shrinks beside btnMixCancel.
        Label("TextMix", home, "txt_mix", 0, 1100, true);
        Img("DownMenuBack", home, "down_menu_back", 0, -1100, 1080, 300);
        SimpleButton cancel = Button<SimpleButton>("btnMixCancel", home, 0, -640, hs, "onCancelMix", null, true);
        ((RectTransform)cancel.transform).sizeDelta = new Vector2(185, 150);
        cancel.soundBack = true;
        Img("Icon", cancel.gameObject, "icon_cancel", 0, 0, 80, 80);
        BackbleObject cancelBack = cancel.gameObject.AddComponent<BackbleObject>();
        cancelBack.addOnEnable = false;
        cancelBack.useDisable = false;
        cancelBack.OnReturn.AddPersistentCall(hs, "onCancelMix", true);
        SimpleButton mix = Button("btnMix", home, 0, -640, hs, "OnClickMix");
        ((RectTransform)mix.transform).sizeDelta = new Vector2(400, 150);
        hs._btnMixImg = mix.GetComponent<Image>();
        hs._mixImg = Sprites("btn_mix_", 2);
        hs._btnMixImg.sprite = hs._mixImg[0];
        Img("MixIcon", mix.gameObject, "icon_mix", 60, 0, 90, 90);
        Img("PlayImg", mix.gameObject, "icon_play", -80, 0, 90, 90);

        // The main buttons, which shrink away in mix mode.
        string[] names = { "btnLeaderboard", "btnMoreGames", "btnOptions", "btnQuit" };
        string[] methods = { "clickShowLead", "OnClickMoreGames", "OnClickInfo", "BtnQuit" };
        string[] keys = { "txt_leaderboard", "txt_more_games", "txt_options", "txt_quit" };
        for (int i = 0; i < names.Length; i++)
        {
            SimpleButton b = Button(names[i], home, -405 + 270 * i, -850, hs, methods[i], keys[i]);
            ((RectTransform)b.transform).sizeDelta = new Vector2(240, 120);
            BtnTween tw = b.gameObject.AddComponent<BtnTween>();
            tw._easingIn = NightTween.EaseType.BackEaseOut;
            tw._easingOut = NightTween.EaseType.BackEaseIn;
            tw._duration = 0.3f;
            hs._btnsToLeave.Add(tw);
        }

        TutorialHome tut = Obj("TutorialHome", home, 0, 0, 1080, 1920, false).AddComponent<TutorialHome>();
        tut._img = Sprite("tutorial_hand");
        Label("Label", tut.gameObject, "txt_tutorial_home", 0, 300, true);
        hs.tutorial = tut;
    }

    /// <summary>The packs in a paged scroll view.</summary>
    static void BuildPackScroll(HomeScreen hs)
    {
        GameObject scroll = Obj("PackScroll", home, 0, 40, 1080, 1060);
        ScrollviewControl svc = scroll.AddComponent<ScrollviewControl>();
        scroll.AddComponent<Animator>();
        GameObject content = Obj("Content", scroll, 0, 0, 2160, 960);
        GridLayoutGroup grid = content.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(440, 440);
        grid.spacing = new Vector2(100, 40);
        GameObject dots = Obj("PageDots", scroll, 0, -500, 100, 40);
        dots.AddComponent<HorizontalLayoutGroup>().spacing = 20;
        ScrollRect sr = scroll.AddComponent<ScrollRect>();
        sr.content = (RectTransform)content.transform;
        sr.onValueChanged.AddPersistentCall(svc, "OnContentMoved");
        hs._pacotesContainer = content;

        GameObject dot = Obj("PageDot", prefabs, 0, 0, 40, 40);
        Img("Off", dot, "dot_off", 0, 0, 40, 40);
        Img("On", dot, "dot_on", 0, 0, 40, 40).gameObject.SetActive(false);
        svc._pageTogglePrefab = dot;

        // A page holds six packs (Packs and PopupBuy index them so); the six packs fill page 1,
        // which shows with the content at x 0, and page 2 (at x -1080) waits for more packs.
        GameObject page = Obj("Page1", content, 0, 0, 1080, 960);
        for (int c = 0; c < 6; c++)
            BuildPack(page, c, c % 2 == 0 ? -270 : 270, 320 - 320 * (c / 2));
        Obj("Page2", content, 1080, 0, 1080, 960);
    }

    static void BuildPack(GameObject page, int i, float x, float y)
    {
        string id = packIds[i];
        GameObject go = Obj(packNames[i], page, x, y, 300, 300);
        go.AddComponent<Image>().sprite = Sprite("pack_" + id);
        go.AddComponent<CanvasGroup>();
        Packs pack = go.AddComponent<Packs>();
        pack.prodId = id;
        pack.TitleId = id;
        pack._isFree = i == 0;
        pack._priceCoins = 200;
        pack.imgsIndex = i;
        pack.packAtlas = new Texture2D("atlas_" + id);
        go.AddComponent<SimpleButton>().onClick.AddPersistentCall(pack, "OnClickPack");

        pack._PackTitle = Label("Title", go, "txt_pack_" + id, 0, -180, true);
        pack.nextPackTimer = Obj("NextPackTimer", go, 0, 150, 300, 70, false);
        pack._hoursToNextFreePack = Label("Timer", pack.nextPackTimer, "", 0, 0);
        pack._freeSign = Img("FreeSign", go, "free_sign", 150, 150, 120, 120).gameObject;
        Label("Label", pack._freeSign, "txt_free", 0, 0, true);
        Img("lock", go, "pack_lock", 0, 0, 160, 160);
        Img("unlock", go, "pack_unlock", 0, 0, 160, 160);
        Toggle("Toggle", go, 160, -160, false).gameObject.SetActive(false);
    }

    public static void BuildOptions()
    {
        options = Screen("Options");
        Options opt = options.AddComponent<Options>();
        opt.screenColor = new Color(0.3f, 0.7f, 0.5f);
        Img("Background", options, "options_bg", 0, 0, 1080, 1920);
        Label("Title", options, "txt_options", 0, 820, true);

        SimpleButton back = Button("btnBack", options, -400, 820, opt, "onBack");
        ((RectTransform)back.transform).sizeDelta = new Vector2(160, 120);
        back.soundBack = true;
        Backble(options, opt, "onBack");

        // Info panels swiped sideways under a mask, one dot each.
        GameObject mask = Obj("InfoMask", options, 0, 400, 1000, 500);
        mask.AddComponent<Animator>();
        GameObject content = Obj("InfoContent", mask, 0, 0, 3000, 500);
        InfoContentController info = content.AddComponent<InfoContentController>();
        string[] infoKeys = { "txt_tutorial_home", "txt_tutorial_mode", "txt_tutorial_game" };
        for (int i = 0; i < infoKeys.Length; i++)
        {
            GameObject panel = Obj("Panel" + (i + 1), content, 1000 * i, 0, 1000, 500);
            Label("Label", panel, infoKeys[i], 0, 0, true);
            info.panels.Add(panel);
            GameObject dot = Obj("InfoDot" + (i + 1), options, -60 + 60 * i, 110, 40, 40);
            Img("Off", dot, "dot_off", 0, 0, 40, 40);
            Img("On", dot, "dot_on", 0, 0, 40, 40).gameObject.SetActive(i == 0);
            info.toggles.Add(dot);
        }

        Button("btnRate", options, -220, -50, opt, "OnClickRate", "txt_rate");
        Button("btnMoreGames", options, 220, -50, opt, "OnClickMoreGames", "txt_more_games");
        Button("btnRestore", options, -220, -200, opt, "OnClickRestore", "txt_restore");
        Button("btnTTS", options, 220, -200, opt, "OnClickTTS", "txt_tts");
        Button("btnAchievements", options, -220, -350, opt, "OnShowAchieves", "txt_achievements");
        SimpleButton lang = Button("btnLanguage", options, 220, -350, null, null, "txt_change_language");
        lang.onClick.AddPersistentCall(opt, "OnChangeLanguage", lang.transform.Find("Label").GetComponent<Text>());
        Button("btnClearIAP", options, -220, -500, opt, "OnClearIAP", "txt_clear_purchases");
        opt.btnRecover = Button("btnRecover", options, 220, -500, opt, "OnClickRestore", "txt_restore").gameObject;
        opt.btnRecover.SetActive(false);

        opt.menuTTS = menuTTS = BuildMenuTTS();
    }

    /// <summary>The speech popup: TTS on/off and one button per speech engine.</summary>
    static MenuTTS BuildMenuTTS()
    {
        GameObject pop = Obj("MenuTTS", options, 0, 0, 1080, 1920, false);
        MenuTTS m = pop.AddComponent<MenuTTS>();
        Img("Shade", pop, "popup_shade", 0, 0, 1080, 1920);
        Img("Panel", pop, "popup_panel", 0, 0, 860, 1100);
        Label("Title", pop, "txt_tts", 0, 440, true);
        m.ttsToggle = Toggle("ttsToggle", pop, -250, 300, true);
        m.ttsToggle.onValueChanged.AddPersistentCall(m, "OnClickToggle");
        Label("ToggleLabel", pop, "txt_tts", 50, 300, true);

        GameObject container = Obj("EngineList", pop, 0, -30, 600, 500);
        container.AddComponent<VerticalLayoutGroup>().spacing = 20;
        m._containerBtn = container.transform;

        SimpleButton engine = Button("TTSEngineButton", prefabs, 0, 0, null, null);
        ((RectTransform)engine.transform).sizeDelta = new Vector2(600, 100);
        Label("Label", engine.gameObject, "", 0, 0);
        engine.onClick.AddPersistentCall(m, "OnSelectTTS", engine.transform);
        m._prefabBtn = engine.gameObject;

        SimpleButton close = Button("btnClose", pop, 0, -420, m, "OnClose", "txt_close");
        close.soundBack = true;
        Backble(pop, m, "OnClose");
        return m;
    }

    public static void BuildGameMode()
    {
        gameMode = Screen("GameMode");
        GameMode gm = gameMode.AddComponent<GameMode>();
        Img("Background", gameMode, "gamemode_bg", 0, 0, 1080, 1920);

        SimpleButton back = Button("btnBack", gameMode, -400, 820, gm, "onBack");
        ((RectTransform)back.transform).sizeDelta = new Vector2(160, 120);
        back.soundBack = true;
        Backble(gameMode, gm, "onBack");

        gm.titlePackText = Label("TitlePack", gameMode, "", 0, 700);
        gm._icon = Img("PackIcon", gameMode, "pack_mix", 0, 400, 440, 440);
        gm._mix = Sprite("pack_mix");

        gm.feedbackTimer = Obj("FeedbackTimer", gameMode, 0, 130, 500, 90, false);
        Label("Label", gm.feedbackTimer, "txt_free_pack_timer", 0, 25, true);
        gm.timerTxt = Label("TimerText", gm.feedbackTimer, "", 0, -25);

        gm._languageObj = Obj("LanguageSelect", gameMode, 0, -40, 800, 120);
        gm.languagesTxt = Label("LanguageText", gm._languageObj, "", 0, 0);
        SimpleButton left = Button<SimpleButton>("btnLangLeft", gm._languageObj, -320, 0, gm, "OnClickChangeLanguages", null, false, true);
        SimpleButton right = Button<SimpleButton>("btnLangRight", gm._languageObj, 320, 0, gm, "OnClickChangeLanguages", null, true, true);
        ((RectTransform)left.transform).sizeDelta = new Vector2(120, 120);
        ((RectTransform)right.transform).sizeDelta = new Vector2(120, 120);

        Button("btnEasy", gameMode, 0, -250, gm, "OnClickEasy", "txt_easy");
        Button("btnHard", gameMode, 0, -420, gm, "OnClickHard", "txt_hard");
        Button("btnMulti", gameMode, 0, -590, gm, "OnClickMultiplayer", "txt_multiplayer");

        // Shown once, over the buttons; a tap anywhere on it hides it.
        GameObject tut = Obj("TutorialGameMode", gameMode, 0, 0, 1080, 1920, false);
        gm.tutorial = tut.AddComponent<TutorialGameMode>();
        tut.AddComponent<SimpleButton>().onClick.AddPersistentCall(tut, "SetActive", false);
        Label("Label", tut, "txt_tutorial_mode", 0, 0, true);
    }
}
