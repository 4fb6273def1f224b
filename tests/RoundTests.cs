using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>A single-player round from home to the end screen, and its rules.</summary>
public class RoundTests : GameTest
{
    const string Home = "Canvas/Home/", Mode = "Canvas/GameMode/", End = "Canvas/EndGameSingle/", Pause = "Canvas/Pause/bg/", Hints = "/btnhintPos/";
    const string Pack01 = Home + "PackScroll/Content/Page1/pack01", Pack02 = Home + "PackScroll/Content/Page1/pack02";

    public RoundTests() { Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8"); }

    /// <summary>Prefs as the game keeps them: tutorials seen, coins, a pack's ad timer.</summary>
    static Action Prefs(int coins = -1, string adPack = null, double adSeconds = 0) => () =>
    {
        PlayerPrefs.SetInt("tutorialGameState", 1);
        PlayerPrefs.SetInt("tutorialGameModeState", 1);
        PlayerPrefs.SetString("AppPrefsVersion", Application.version);
        if (coins >= 0) PlayerPrefs.SetString("totalCoins", GameController.OnEncrypt(coins));
        if (adPack != null) PlayerPrefs.SetString(adPack + "_expDate", DateTime.Now.AddSeconds(adSeconds).Ticks.ToString());
    };

    static string StartRound(Action prefs, string mode = "btnEasy", string pack = Pack01)
    {
        Launch(prefs, 6);
        Tap(pack);
        Tap(Mode + mode);
        Wait(8);
        return mode == "btnEasy" ? "Canvas/GameEasy" : "Canvas/GameHard";
    }

    static List<DoodleObject> Doodles()
    {
        List<DoodleObject> list = new List<DoodleObject>();
        foreach (Transform t in Find("Doodles Container").transform) list.Add(t.GetComponent<DoodleObject>());
        return list;
    }

    /// <summary>The doodles named at the top ("Nx WORD").</summary>
    static List<DoodleObject> Targets(string screen)
    {
        string shown = Text(screen + "/ObjToFind"), word = shown.Substring(shown.IndexOf("x ") + 2);
        int lang = GameController.instance.Global.gameLanguage;
        return Doodles().FindAll(d => d._myCategory.localized_name[lang].ToUpper().Replace("*", "").Replace(".", "") == word);
    }

    static void TouchDoodle(DoodleObject d) { Vector3 p = Camera.main.WorldToScreenPoint(d.transform.position); Engine.Touch(p.x, p.y); }

    static void FindOne(string screen) { TouchDoodle(Targets(screen)[0]); Wait(1.5f); }

    static float TimeLeft(string g) => (float)typeof(TimeController).GetField("currTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<TimeController>(g + "/Timer"));

    static bool Active(string path) => Find(path).activeInHierarchy;

    [Fact]
    public void HomeShowsCoinsPacksAndItsButtons()
    {
        Launch(null, 6);
        Assert.Equal("100", Text(Home + "coins_object/CoinsText"));
        Assert.True(Active(Pack01 + "/unlock") && !Active(Pack01 + "/lock") && Active(Pack02 + "/lock") && !Active(Home + "TutorialHome"));
        Tap(Home + "btnMute");
        Wait(1);
        Assert.True(GameController.IS_MUTE && BGM.instance.getMuteState);
        Tap(Home + "btnMute");
        Assert.False(GameController.IS_MUTE);
        Tap(Home + "btnLeaderboard");
        Tap(Home + "btnMoreGames");
        Tap(Home + "btnQuit");
        Assert.True(Logged("[Social] leaderboard UI") && Logged("[Store page]") && Engine.quitRequested);
        Engine.quitRequested = false;
        Tap(Home + "btnOptions");
        Assert.True(Active("Canvas/Options") && !Active("Canvas/Home"));
    }

    [Fact]
    public void GameModeShowsThePackChangesLanguageAndStartsEachRound()
    {
        Launch(null, 6);
        Tap(Pack01);
        Assert.Equal("OBJECTS", Text(Mode + "TitlePack"));
        Assert.True(Active(Mode + "TutorialGameMode"));
        Tap(Mode + "LanguageSelect/btnLangRight");
        Wait(0.5f);
        Assert.True(Text(Mode + "LanguageSelect/LanguageText") == "Español" && Logged("say: Español"));
        for (int i = 0; i < 3; i++) Tap(Mode + "LanguageSelect/btnLangLeft"); // en, pt, then round to the last
        Assert.True(Text(Mode + "LanguageSelect/LanguageText") == "Italiano" && PlayerPrefs.GetInt("gameLang") == 5);
        Tap(Mode + "btnMulti");
        Assert.True(Active("Canvas/GameMulti/Lobby"));
        Tap("Canvas/GameMulti/Lobby/btnHome");
        Tap(Pack01);
        Assert.False(Active(Mode + "TutorialGameMode"));
        Tap(Mode + "btnEasy");
        Wait(8);
        Assert.True(Doodles().Count == 9 && Targets("Canvas/GameEasy").Count > 0); // the word in Italian
    }

    [Fact]
    public void RoundScoresRightTapsWithTheTimeBonusCostsTimeForWrongOnesHintsAndEndsOnTheTimer()
    {
        string g = StartRound(null);
        Assert.True(Active(g + "/Tutorial") && Text(g + "/ObjToFind").StartsWith("1x ") && Logged("say: " + Text(g + "/ObjToFind").Substring(3)));
        TouchDoodle(Targets(g)[0]);
        Wait(3);
        Assert.True(Text(g + "/Score") == "0050" && !Active(g + "/Tutorial"));
        DoodleObject wrong = Doodles().Find(d => !Targets(g).Contains(d));
        float t0 = TimeLeft(g);
        TouchDoodle(wrong);
        float t1 = TimeLeft(g);
        TouchDoodle(wrong);
        Assert.Equal(2 * Engine.FrameTime, t0 - t1, 3);       // the first wrong tap is free
        Assert.Equal(2 * Engine.FrameTime + 0.5f, t1 - TimeLeft(g), 3);
        Engine.log.Clear();
        Wait(6.5f);
        Assert.True(Logged("play FS_Dica_1"));                 // the hint, after 6 s
        while (Targets(g).Count < 2 || Text(g + "/ObjToFind")[0] < '2') FindOne(g);
        int before = ScoreManager.currScore;
        List<DoodleObject> named = Targets(g);
        TouchDoodle(named[0]);
        TouchDoodle(named[1]);                                 // 50, then two frames later 50 x (1.5 - 2/60)
        Assert.Equal(before + 50 + 73, ScoreManager.currScore);
        Wait(60);
        Assert.True(Active("Canvas/EndGameSingle") && !Active(g));
    }

    [Fact]
    public void CoinButtonsCostCoinsWaitTheirDelayAndDoNothingWithTooFewCoins()
    {
        string g = StartRound(Prefs(140), "btnHard");
        Wait(10);
        float t = TimeLeft(g);
        Tap(g + Hints + "btnAddTime");
        Assert.Equal(t + 10 - 2 * Engine.FrameTime, TimeLeft(g), 3);
        Tap(g + Hints + "btnHint");
        Tap(g + Hints + "btnHint");                            // still waiting its delay
        Assert.Equal(80, CoinController.MY_COINS);
        int n = Targets(g).Count, shown = int.Parse(Text(g + "/ObjToFind").Split('x')[0]);
        Tap(g + Hints + "btnDouble");                          // as many more as were named
        Assert.True(Targets(g).Count == n + shown && Text(g + "/ObjToFind").StartsWith(2 * shown + "x ") && Text(g + Hints + "btnDouble/Cost") == "60");
        Tap(g + Hints + "btnBomb");
        Assert.Equal(0, CoinController.MY_COINS);
        List<DoodleObject> named = Targets(g);
        TouchDoodle(named[0]);                                 // the bomb takes every one named
        Wait(8);
        Assert.True(named.TrueForAll(d => d == null) && ScoreManager.currScore >= 50 * named.Count);
        t = TimeLeft(g);
        Tap(g + Hints + "btnAddTime");                         // its delay is over, but no coins: nothing
        Assert.True(TimeLeft(g) < t);
    }

    [Fact]
    public void EndScreenCountsScoreRaisesBestsEarnsCoinsDoublesThemByVideoAndReplays()
    {
        // Bests per type (raised) and per pack (kept: higher)
        string g = StartRound(() => { Prefs()(); PlayerPrefs.SetInt("pack01_typeBest", 9999); PlayerPrefs.SetInt("bestSingleScoreHard", 1); }, "btnHard");
        FindOne(g);
        int score = ScoreManager.currScore, earned = Mathf.RoundToInt(score * 0.1f);
        Wait(70);
        Assert.Equal(score.ToString("0000"), Text(End + "CurrScore"));
        Assert.Equal(earned.ToString("0000"), Text(End + "EarnedCoins"));
        Assert.Equal((100 + earned).ToString("0000"), Text(End + "TotalCoins"));
        Assert.True(PlayerPrefs.GetInt("bestSingleScoreHard") == score && PlayerPrefs.GetInt("pack01_typeBest") == 9999);
        Assert.True(Text(End + "BestScoreType") == "9999" && !Active(End + "NewRecord"));
        Assert.True(Logged("score " + score + " on LEADERBOARD_ID_GAME") && !Logged("on LEADERBOARD_ID_PACK01"));
        Tap(End + "btnVideo");
        Wait(1.5f);
        Assert.Equal(100 + 2 * earned, CoinController.MY_COINS);
        Assert.Equal((2 * earned).ToString("0000"), Text(End + "EarnedCoins"));
        Tap(End + "btnReplay");
        Wait(8);
        Assert.True(Active(g) && !Active("Canvas/EndGameSingle") && Text(g + "/Score") == "0000");
        Wait(70);
        Assert.Equal(score, PlayerPrefs.GetInt("bestSingleScoreHard")); // a round of 0 leaves it
        Tap(End + "btnBack");
        Assert.True(Active("Canvas/Home") && !Active("Canvas/EndGameSingle"));
    }

    [Fact]
    public void PauseByButtonOrFocusResumesMutesRestartsAndLeaves()
    {
        string g = StartRound(Prefs());
        Tap(g + "/btnPause");
        Assert.True(Active("Canvas/Pause") && DoodleGame.GAME_PAUSED);
        float t = TimeLeft(g);
        Wait(2);
        Assert.Equal(t, TimeLeft(g));
        Tap(Pause + "btnMute");
        Assert.True(GameController.IS_MUTE);
        Tap(Pause + "btnMute");
        Tap(Pause + "btnResume");
        Assert.True(!GameController.IS_MUTE && !Active("Canvas/Pause") && !DoodleGame.GAME_PAUSED);
        FindOne(g);
        Engine.Focus(false);
        Engine.Focus(true);
        Assert.True(Active("Canvas/Pause") && DoodleGame.GAME_PAUSED);
        Tap(Pause + "btnRestart");
        Wait(8);
        Assert.True(!Active("Canvas/Pause") && !DoodleGame.GAME_PAUSED && Text(g + "/Score") == "0000");
        Assert.Equal(9, Doodles().Count);
        Tap(g + "/btnPause");
        Tap(Pause + "btnLeave");
        Wait(1);
        Assert.True(Active("Canvas/Home") && !Active(g) && !Active("Canvas/Pause") && Engine.FindPath("Doodles Container") == null);
    }

    [Fact]
    public void BackAfterAnHourAwayGoesHomeAndChecksTheDailyReward()
    {
        FieldInfo leaveDateTime = typeof(GameController).GetField("leaveDateTime", BindingFlags.NonPublic | BindingFlags.Instance);
        Action<double> away = hours => { Engine.Focus(false); leaveDateTime.SetValue(GameController.instance, DateTime.Now.AddHours(-hours)); Engine.Focus(true); Engine.Frame(); };
        Launch(Prefs(), 6);
        Tap(Pack01);
        away(0.9);
        Assert.True(Active("Canvas/GameMode"));
        away(1.1);
        Assert.True(Active("Canvas/Home") && Active("Canvas/PopupDailyReward"));
        Tap(Pack01);
        Tap(Mode + "btnEasy");
        Wait(8);
        away(2);
        Assert.True(Active("Canvas/GameEasy") && Active("Canvas/Pause"));  // playing: paused, not sent home
        // Sent home from the end screen, the next round's replay starts one round.
        Tap(Pause + "btnResume");
        Wait(70);
        away(2);
        Tap(Pack01);
        Tap(Mode + "btnEasy");
        Wait(78);
        Tap(End + "btnReplay");
        Wait(8);
        Assert.Equal(9, Doodles().Count);
    }

    [Fact]
    public void AdTimerShowsTimeLeftAndAnExpiredPackSendsReplayHome()
    {
        Launch(Prefs(-1, "food", 3723.9), 6);
        Assert.True(Text(Pack02 + "/NextPackTimer/Timer").StartsWith("1h 2m ") && !Active(Pack02 + "/lock"));
        Tap(Pack02);                                           // second on its page: free of the day when day % 5 == 1
        Assert.StartsWith("1h 2m ", Text(Mode + "FeedbackTimer/TimerText"));
        Assert.Equal(FreePack.getDayFreePackID() == 1 ? GameAccessType.FreeOfDay : GameAccessType.Coin, GameController.instance.accessType);
        string g = StartRound(Prefs(-1, "food", 4), "btnEasy", Pack02);
        Wait(70);
        while (DateTime.Now.Ticks <= long.Parse(PlayerPrefs.GetString("food_expDate"))) System.Threading.Thread.Sleep(100);
        Tap(End + "btnReplay");
        Assert.True(Active("Canvas/Home") && !Active(g) && Active(Pack02 + "/lock"));
    }

    [Fact]
    public void FreePackOfTheDayAndTheTimeLeftText()
    {
        int mod = DateTime.Now.Day % 5;
        Assert.Equal(mod == 4 ? 5 : mod, FreePack.getDayFreePackID());
        Assert.Equal("1h 2m 3s", FreePack.PrintDeltaTime(DateTime.Now.AddSeconds(3723.5).Ticks));
        Assert.Equal("2m 0s", FreePack.PrintDeltaTime(DateTime.Now.AddSeconds(120.5).Ticks));
        Assert.Equal("5s", FreePack.PrintDeltaTime(DateTime.Now.AddSeconds(5.5).Ticks));
        Assert.Equal(LanguageManager.GetWord("txt_time_expired"), FreePack.PrintDeltaTime(DateTime.Now.Ticks));
    }

    /// <summary>The host in a process of its own: its output and the prefs after.</summary>
    static string RunHost(string prefsJson, string commands, out string prefsAfter)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, prefsJson);
        string output = RunHost(file, commands);
        prefsAfter = File.ReadAllText(file);
        File.Delete(file);
        return output;
    }

    [Fact]
    public void InterstitialEveryThirdRoundUnlessAnythingWasBought()
    {
        string round = "wait 70\ntap " + End + "btnReplay\nwait 8\n", after;
        foreach (int bought in new[] { 0, 1 })
        {
            string output = RunHost("{\"ints\":{\"tutorialGameState\":1,\"hasBuyAnything\":" + bought + "}}",
                "wait 6\ntap " + Pack01 + "\ntap " + Mode + "btnEasy\nwait 8\n" + round + round + round + round, out after);
            string[] ends = output.Split("> tap " + End + "btnReplay");
            Assert.Equal(5, ends.Length);
            for (int i = 0; i < 4; i++) Assert.Equal(bought == 0 && i == 2, ends[i].Contains("[Ads] interstitial shown"));
        }
    }

    [Fact]
    public void APlainCoinTotalIsUpgradedAndSpendingKeepsItEncrypted()
    {
        string after, output = RunHost("{\"ints\":{\"totalCoins\":250,\"tutorialGameState\":1}}",
            "wait 6\nshow\ntap " + Pack01 + "\ntap " + Mode + "btnEasy\nwait 8\ntap Canvas/GameEasy" + Hints + "btnHint\n", out after);
        Assert.Contains(Home + "coins_object/CoinsText \"250\"", output);
        Assert.Contains("\"totalCoins\":\"" + GameController.OnEncrypt(230) + "\"", after);
        Assert.Contains("\"AppPrefsVersion\":\"" + Application.version + "\"", after);

        // A counter of a scene that is gone is no longer told of the coins.
        Launch(null, 6);
        UnityEngine.UI.Text gone = Get<UnityEngine.UI.Text>(Home + "coins_object/CoinsText");
        Launch(null, 6);
        CoinController.AddCoins(5);
        Assert.Equal("100", gone.text);
        Assert.Equal("105", Text(Home + "coins_object/CoinsText"));
    }
}
