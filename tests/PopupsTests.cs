using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Daily reward, rate, options, parent gate, push, back, languages.</summary>
public class PopupsTests : GameTest
{
    public PopupsTests() { Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8"); }

    const string Coins = "Canvas/Home/coins_object/CoinsText", Daily = "Canvas/PopupDailyReward", PopRate = "Canvas/PopupRate",
        Rate = PopRate + "/bg/", PopPrize = "Canvas/PopupPrize", Prize = PopPrize + "/bg/", O = "Canvas/Options/";

    static string Enc(int n) => GameController.OnEncrypt(n);
    static int Dec(string key) => GameController.OnDecrypt(AppPrefs.GetString(key, string.Empty));

    /// <summary>The saved dates as the calendar writes them: last opened on day, with the combo.</summary>
    static void Saved(DateTime day, int combo)
    {
        AppPrefs.SetInt("Calendar_FirstTime", 1);
        AppPrefs.SetString("LastDay", Enc(day.Day));
        AppPrefs.SetString("LastMonth", Enc(day.Month));
        AppPrefs.SetString("LastYear", Enc(day.Year));
        AppPrefs.SetString("DailyComboCount", Enc(combo));
    }

    /// <summary>A prefs file for a launch in a process of its own (AppRate's and the store's statics).</summary>
    static string PrefsFile(Action set)
    {
        string file = Path.Combine(Path.GetTempPath(), "popups-" + Guid.NewGuid() + ".json");
        Engine.Reset(file);
        PlayerPrefs.SetString("AppPrefsVersion", Application.version); // as the game saves it
        set();
        PlayerPrefs.Save();
        return file;
    }

    /// <summary>What each `show` printed.</summary>
    static List<string> Shows(string output) => output.Split("\n> ").Where(s => s.StartsWith("show")).ToList();

    static long HoursFromNow(string ticks) => (long)Math.Round((new DateTime(long.Parse(ticks)) - DateTime.Now).TotalHours);

    [Fact]
    public void DailyRewardGivesTheNextDaysCoinsOnceADay()
    {
        Launch(null, 6);
        Assert.False(Find(Daily).activeSelf); // first launch: nothing
        Assert.Equal(1, AppPrefs.GetInt("Calendar_FirstTime"));

        Launch(() => Saved(DateTime.Today.AddDays(-1), 2), 6);
        Assert.True(Find(Daily).activeSelf);
        Assert.True(Find(Daily + "/bg/days/day3/collected").activeSelf);
        Assert.True(Find(Daily + "/bg/days/day4/locked").activeSelf);
        Tap(Daily + "/bg/btnCollect");
        Wait(1);
        Assert.Equal("220", Text(Coins)); // day 3: 120
        Assert.Equal(3, Dec("DailyComboCount"));
        Assert.Equal(DateTime.Today.Day, Dec("LastDay"));

        // Back after an hour away on the same day: a second opening gives nothing.
        Engine.Focus(false);
        typeof(GameController).GetField("leaveDateTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameController.instance, DateTime.Now.AddHours(-2));
        Engine.Focus(true);
        Wait(1);
        Assert.True(Logged("already oppened today"));
        Assert.False(Find(Daily).activeSelf);
        Assert.Equal("220", Text(Coins));
        Assert.Equal(3, Dec("DailyComboCount"));
    }

    [Fact]
    public void CheckDateCountsMonthLeapFebruaryAndYearEnds()
    {
        Launch(null, 6);
        PopupCoinCalendar cal = Get<PopupCoinCalendar>(Daily);
        MethodInfo getDates = typeof(PopupCoinCalendar).GetMethod("GetDates", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(int), typeof(int), typeof(int) }, null);
        Func<string, string, bool> next = (last, now) =>
        {
            DateTime l = DateTime.Parse(last), n = DateTime.Parse(now);
            Saved(l, 1);
            getDates.Invoke(cal, new object[] { n.Day, n.Month, n.Year });
            return cal.CheckDate();
        };
        // last opened, today, reward kept: days, month, February, leap February, year
        foreach (string c in new[] { "2023-05-10 2023-05-11 1", "2023-05-10 2023-05-12 0", "2023-05-10 2023-06-11 0",
            "2023-01-31 2023-02-01 1", "2023-04-30 2023-05-01 1", "2023-04-29 2023-05-01 0",
            "2023-02-28 2023-03-01 1", "2024-02-29 2024-03-01 1", "2024-02-28 2024-03-01 0",
            "2023-12-31 2024-01-01 1", "2023-12-31 2024-01-02 0", "2022-12-31 2024-01-01 0" })
            Assert.True(next(c.Substring(0, 10), c.Substring(11, 10)) == (c[22] == '1'), c);
    }

    [Fact]
    public void DailyComboIsLostOnAMissedDayAndRestartsAfterTheSeventh()
    {
        Launch(() => { Saved(DateTime.Today.AddDays(-2), 5); AppPrefs.SetInt("CompletedComboCount", 2); }, 6);
        Assert.False(Find(Daily).activeSelf);
        Assert.True(Logged("Lost combo"));
        Assert.Equal("100", Text(Coins));
        Assert.Equal(0, Dec("DailyComboCount"));
        Assert.Equal(0, AppPrefs.GetInt("CompletedComboCount"));
        Assert.Equal(DateTime.Today.Day, Dec("LastDay"));

        Launch(() => Saved(DateTime.Today.AddDays(-1), 6), 6);
        Tap(Daily + "/bg/btnCollect");
        Wait(1);
        Assert.Equal("600", Text(Coins)); // day 7: 500
        Assert.Equal(0, Dec("DailyComboCount"));
        Assert.Equal(1, AppPrefs.GetInt("CompletedComboCount"));
    }

    [Fact]
    public void RatePromptOnTheFifthLaunchOpensTheStoreAndGivesThePrizeOnce()
    {
        string file = PrefsFile(() => { PlayerPrefs.SetInt("launchCount", 4); Saved(DateTime.Today, 0); });
        string o = RunHost(file, "wait 6\nshow\ntap " + Rate + "btnRate\nwait 1\nshow\ntap Canvas/PopupPrize/bg/btnClose\nwait 1\n" +
            "tap Canvas/Home/btnOptions\nwait 1\ntap Canvas/Options/btnRate\nwait 1\nshow\n");
        List<string> shows = Shows(o);
        Assert.Contains(Rate + "btnNotNow [button]", shows[0]);
        Assert.DoesNotContain(PopRate, shows[1]);
        Assert.Contains(Prize + "coinsEarned \"+ 200\"", shows[1]);
        Assert.DoesNotContain(PopPrize, shows[2]); // the second rating: no prize
        Assert.Equal(2, o.Split("[Store page] app page").Length - 1);
        Engine.Reset(file);
        Assert.Equal(300, Dec("totalCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("NeverShowAgain"));
        Assert.Equal(5, PlayerPrefs.GetInt("launchCount"));
    }

    [Fact]
    public void RatePromptNotNowWaitsADayAndNeverStopsIt()
    {
        string later = PrefsFile(() => { PlayerPrefs.SetInt("launchCount", 4); Saved(DateTime.Today, 0); });
        string o = RunHost(later, "wait 6\ntap " + Rate + "btnNotNow\nwait 1\nshow\n");
        Assert.Contains("Rate_Later", o);
        Assert.DoesNotContain(PopRate, Shows(o)[0]);
        Engine.Reset(later);
        Assert.Equal(24, HoursFromNow(PlayerPrefs.GetString("hoursToPrompt")));
        Assert.Equal(0, PlayerPrefs.GetInt("NeverShowAgain"));

        // Later on the prompt of the hours: once its day has passed, a launch shows it again.
        string past = DateTime.Now.AddHours(-1).Ticks.ToString("0");
        string hours = PrefsFile(() => { PlayerPrefs.SetInt("launchCount", 1); PlayerPrefs.SetString("hoursToPrompt", past); Saved(DateTime.Today, 0); });
        Assert.Contains(Rate + "btnRate", RunHost(hours, "wait 6\nshow\ntap " + Rate + "btnNotNow\n"));
        Engine.Reset(hours);
        PlayerPrefs.SetString("hoursToPrompt", past);
        PlayerPrefs.Save();
        Assert.Contains(Rate + "btnRate", RunHost(hours, "wait 6\nshow\n"));

        // Escape is not now: with "never" on, it stops the prompt for good.
        string never = PrefsFile(() => { PlayerPrefs.SetInt("launchCount", 4); Saved(DateTime.Today, 0); });
        o = RunHost(never, "wait 6\ntap " + Rate + "toggleNever\nkey Escape\nwait 1\nshow\n");
        Assert.Contains("Rate_NeverShowAgain", o);
        Assert.DoesNotContain(PopRate, Shows(o)[0]);
        Engine.Reset(never);
        Assert.Equal(1, PlayerPrefs.GetInt("NeverShowAgain"));
        PlayerPrefs.SetString("hoursToPrompt", DateTime.Now.AddHours(-1).Ticks.ToString("0"));
        PlayerPrefs.Save();
        Assert.DoesNotContain(PopRate, RunHost(never, "wait 6\nshow\n"));
        Engine.Reset(never);
        Assert.Equal(5, PlayerPrefs.GetInt("launchCount"));
    }

    [Fact]
    public void RatePromptCountsLaunchesHoursAndPlays()
    {
        Func<int, string, string> launch = (count, hoursToPrompt) => PrefsFile(() =>
        {
            Saved(DateTime.Today, 0);
            if (count > 0) PlayerPrefs.SetInt("launchCount", count);
            if (hoursToPrompt != null) PlayerPrefs.SetString("hoursToPrompt", hoursToPrompt);
        });
        string past = DateTime.Now.AddHours(-1).Ticks.ToString("0"), future = DateTime.Now.AddHours(3).Ticks.ToString("0");

        string first = launch(0, null);
        Assert.DoesNotContain(PopRate, RunHost(first, "wait 6\nshow\n"));
        Engine.Reset(first);
        Assert.Equal(1, PlayerPrefs.GetInt("launchCount"));
        Assert.Equal(5, HoursFromNow(PlayerPrefs.GetString("hoursToPrompt")));

        Assert.DoesNotContain(PopRate, RunHost(launch(3, null), "wait 6\nshow\n")); // 4th
        Assert.DoesNotContain(PopRate, RunHost(launch(5, null), "wait 6\nshow\n")); // 6th
        Assert.DoesNotContain(PopRate, RunHost(launch(1, future), "wait 6\nshow\n"));

        string hours = launch(1, past);
        Assert.Contains(Rate + "btnRate", RunHost(hours, "wait 6\nshow\n"));
        Assert.DoesNotContain(PopRate, RunHost(hours, "wait 6\nshow\n")); // shown once by hours
        Engine.Reset(hours);
        Assert.Equal(1, PlayerPrefs.GetInt("hoursPromptedShow"));

        // Every 10th opening of the game mode.
        string play = "tap Canvas/Home/PackScroll/Content/Page1/pack01\nwait 1\ntap Canvas/GameMode/btnBack\nwait 1\n";
        string o = RunHost(launch(1, future), "wait 6\n" + string.Concat(Enumerable.Repeat(play, 9)) + "show\n" + play + "show\n");
        Assert.DoesNotContain(PopRate, Shows(o)[0]);
        Assert.Contains(Rate + "btnRate", Shows(o)[1]);
    }

    [Fact]
    public void OptionsButtonsDoWhatTheySay()
    {
        Launch(null, 6);
        Tap("Canvas/Home/btnOptions");
        Tap(O + "btnRate");
        Wait(1);
        Assert.Equal("app page", NativeAppStore.lastPage);
        Assert.Equal("+ 200", Text(Prize + "coinsEarned"));
        Tap(Prize + "btnClose");
        Assert.Equal(300, CoinController.MY_COINS);
        Tap(O + "btnRate");
        Assert.False(Find(PopPrize).activeSelf); // the prize once
        Tap(O + "btnMoreGames");
        Assert.Equal("more games", NativeAppStore.lastPage);
        Tap(O + "btnRestore");
        Assert.True(Logged("Not supported on this platform. Current = Android"));

        Tap(O + "btnTTS");
        Wait(0.1f);
        Assert.Equal(1, Find(O + "MenuTTS/EngineList").transform.childCount);
        Assert.Equal(EasyTTSUtil.EngineName, Text(O + "MenuTTS/EngineList/TTSEngineButton(Clone)/Label"));
        Tap(O + "MenuTTS/ttsToggle");
        Assert.False(GameController.CAN_USE_TTS);
        Assert.Equal(0, PlayerPrefs.GetInt("CAN_USE_TTS", 1));
        EasyTTSUtil.currentEnginePkg = null;
        Tap(O + "MenuTTS/EngineList/TTSEngineButton(Clone)");
        Assert.Equal(EasyTTSUtil.EnginePkg, EasyTTSUtil.currentEnginePkg);
        Tap(O + "MenuTTS/btnClose");
        Assert.False(Find(O + "MenuTTS").activeSelf);

        Tap(O + "btnAchievements");
        Assert.True(Logged("[Social] achievements UI"));
        Tap(O + "btnLanguage");
        Assert.Equal("es", LanguageManager.currentLanguage);
        Assert.Equal(LanguageManager.GetWord("txt_options"), Text(O + "Title"));
        Tap(O + "btnBack");
        Assert.True(Find("Canvas/Home").activeSelf);
        Assert.False(Find("Canvas/Options").activeSelf);
    }

    [Fact]
    public void ClearPurchasesQuitsAndTheNextLaunchWipesTheSavedData()
    {
        string file = PrefsFile(() => { Saved(DateTime.Today, 3); AppPrefs.SetString("totalCoins", Enc(999)); });
        string o = RunHost(file, "wait 6\ntap Canvas/Home/btnOptions\nwait 1\ntap Canvas/Options/btnClearIAP\nwait 1\nshow\n");
        Assert.Contains("[Application] quit", o);
        Assert.Empty(Shows(o));
        Engine.Reset(file);
        Assert.Equal(1, PlayerPrefs.GetInt("IAP-Reset"));
        Assert.Equal(999, Dec("totalCoins"));

        o = RunHost(file, "wait 6\nshow\n");
        Assert.Contains("[Application] quit", o);
        Assert.Empty(Shows(o));
        Engine.Reset(file);
        Assert.False(PlayerPrefs.HasKey("totalCoins") || PlayerPrefs.HasKey("IAP-Reset") || PlayerPrefs.HasKey("LastDay"));

        o = RunHost(file, "wait 6\nshow\n");
        Assert.DoesNotContain("[Application] quit", o);
        Assert.Contains(Coins + " \"100\"", o);
    }

    [Fact]
    public void ParentGateCallsSuccessOnTheMatchingDigitsAndFailOtherwise()
    {
        string[] en = "one two three four five six seven eight nine zero".Split(' ');
        string[] es = "uno dos tres cuatro cinco seis siete ocho nueve cero".Split(' ');
        Launch(null, 6);
        ParentGate gate = GameController.instance.pGate;
        int success = 0, fail = 0;
        const string bg = "Canvas/ParentGate/bg/";
        Func<string[], int[]> open = words =>
        {
            gate.callbackSuccess = () => success++;
            gate.callbackFail = () => fail++;
            gate.OnShow();
            string[] shown = Text(bg + "sortedNumbers").Split(", ");
            Assert.Equal(3, shown.Length);
            return shown.Select(w => Array.IndexOf(words, w)).ToArray();
        };
        Func<int, string> btn = i => bg + "containerButtons/btn" + (i < 9 ? i + 1 : 0);

        int[] wanted = open(en);
        Assert.DoesNotContain(-1, wanted);
        Assert.Equal("0", Text(btn(9) + "/Text"));
        Tap(btn((wanted[0] + 1) % 10));
        Tap(btn(wanted[1]));
        Tap(btn(wanted[2]));
        Assert.Equal(1, fail);
        Assert.Equal(0, success);
        Assert.True(Find("Canvas/ParentGate").activeSelf);
        Tap(bg + "btnBack");
        Assert.False(Find("Canvas/ParentGate").activeSelf);

        Engine.Key(KeyCode.P); // en -> es
        wanted = open(es);
        Assert.DoesNotContain(-1, wanted);
        foreach (int i in wanted) Tap(btn(i));
        Assert.Equal(1, success);
        Assert.Equal(1, fail);
        Assert.False(Find("Canvas/ParentGate").activeSelf);
    }

    [Fact]
    public void PushPrizeShowsTheCoinsAndResetsTheRatePromptAndABadValueGivesNothing()
    {
        Launch(() => PlayerPrefs.SetInt("NeverShowAgain", 1), 6);
        OneSignal.OpenNotification(new Dictionary<string, object> { { "coins", "30O" } });
        Wait(1);
        Assert.True(Logged("invalid key coins"));
        Assert.Equal("No title received", Text(Prize + "title"));
        Assert.Equal("+ 0", Text(Prize + "coinsEarned"));
        Tap(Prize + "btnClose");
        Assert.Equal("100", Text(Coins));
        Assert.Equal(1, PlayerPrefs.GetInt("NeverShowAgain"));

        OneSignal.OpenNotification(new Dictionary<string, object> { { "coins", "300" }, { "title", "Gift" }, { "resetRate", "1" } });
        Wait(1);
        Assert.Equal("Gift", Text(Prize + "title"));
        Assert.Equal("+ 300", Text(Prize + "coinsEarned"));
        Assert.Equal(0, PlayerPrefs.GetInt("NeverShowAgain"));
        Tap(Prize + "btnClose");
        Assert.Equal("400", Text(Coins));
    }

    [Fact]
    public void EscapeRunsTheNewestBackableFirst()
    {
        Launch(null, 6);
        List<BackbleObject> stack = AndroidBackButton.instance.CURRENT_OPENED;
        Tap("Canvas/Home/btnOptions");
        Tap(O + "btnTTS");
        OneSignal.OpenNotification(new Dictionary<string, object> { { "coins", "50" } });
        Wait(1);
        Assert.Equal(new[] { "Options", "MenuTTS", "PopupPrize" }, stack.Select(b => b.name));
        Engine.Key(KeyCode.Escape);
        Assert.False(Find(PopPrize).activeSelf);
        Assert.True(Find(O + "MenuTTS").activeSelf);
        Assert.Equal("150", Text(Coins));
        Engine.Key(KeyCode.Escape);
        Assert.False(Find(O + "MenuTTS").activeSelf);
        Assert.True(Find("Canvas/Options").activeSelf);
        Engine.Key(KeyCode.Escape);
        Assert.True(Find("Canvas/Home").activeSelf);
        Assert.Empty(stack);

        Tap("Canvas/Home/btnMix");
        Assert.Equal("btnMixCancel", stack.Single().name);
        Engine.Key(KeyCode.Escape);
        Assert.Equal(0, HomeScreen.Instance.mixState);
        Assert.Empty(stack);

        foreach (string mode in new[] { "btnEasy", "btnHard", "btnMulti" }) // a running round: back pauses, back again resumes
        {
            Tap("Canvas/Home/PackScroll/Content/Page1/pack01");
            Tap("Canvas/GameMode/" + mode);
            Wait(8);
            if (mode == "btnMulti") { Tap("Canvas/GameMulti/Lobby/btnP1"); Tap("Canvas/GameMulti/Lobby/btnP2"); Wait(4); }
            Engine.Key(KeyCode.Escape);
            Assert.True(Find("Canvas/Pause").activeSelf && DoodleGame.GAME_PAUSED, mode);
            Engine.Key(KeyCode.Escape);
            Assert.True(!Find("Canvas/Pause").activeSelf && !DoodleGame.GAME_PAUSED, mode);
            Engine.Key(KeyCode.Escape);
            Tap("Canvas/Pause/bg/btnLeave");
            Wait(1);
        }
    }

    /// <summary>Each active label shows its key's word in the language given.</summary>
    static void LabelsIn(int lang, params string[] except)
    {
        FieldInfo key = typeof(LocalizedText).GetField("key", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (Transform root in Engine.Roots)
            foreach (LocalizedText l in root.gameObject.GetComponentsInChildren<LocalizedText>())
            {
                if (except.Contains(Engine.PathOf(l.gameObject))) continue;
                string word = LanguageManager.GetWord(lang, (string)key.GetValue(l));
                Assert.Equal(l.forceUpper ? word.ToUpper() : word, l.GetComponent<UnityEngine.UI.Text>().text);
            }
    }

    [Fact]
    public void LabelsFollowTheLanguage()
    {
        Environment.SetEnvironmentVariable("LANG", "it_IT.UTF-8");
        try
        {
            Launch(null, 6);
            Assert.Equal("Italiano", Text("Canvas/DebugLabel"));
            LabelsIn(5);
            Engine.Key(KeyCode.P); // it -> pt
            Assert.Equal("Português", Text("Canvas/DebugLabel"));
            LabelsIn(0);
            Engine.Key(KeyCode.O);
            Assert.Equal("Italiano", Text("Canvas/DebugLabel"));

            Tap("Canvas/Home/btnOptions");
            Tap(O + "btnLanguage"); // it -> pt
            LabelsIn(0, O + "btnLanguage/Label");
            Tap(O + "btnBack");

            // The game mode's arrows change the words' language, not the labels'.
            Tap("Canvas/Home/PackScroll/Content/Page1/pack01");
            Tap("Canvas/GameMode/LanguageSelect/btnLangLeft");
            Assert.Equal("Deutsch", Text("Canvas/GameMode/LanguageSelect/LanguageText"));
            Assert.Equal(4, PlayerPrefs.GetInt("gameLang"));
            Assert.Equal("de-DE", EasyTTSUtil.language);
            LabelsIn(0);
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        }
    }
}
