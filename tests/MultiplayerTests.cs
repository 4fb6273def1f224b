using System;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Two players on one device, through the scene the host builds.</summary>
public class MultiplayerTests : GameTest
{
    const string Multi = "Canvas/GameMulti/", End = "Canvas/EndGameMulti/", Pack = "Canvas/Home/PackScroll/Content/Page1/";

    static void OpenLobby(string pack = "pack01")
    {
        Press(Pack + pack);
        Press("Canvas/GameMode/btnMulti");
    }

    static void BothReady()
    {
        Tap(Multi + "Lobby/btnP1");
        Press(Multi + "Lobby/btnP2", 4);
    }

    /// <summary>The word a player looks for ("2x PHONE"): its count and its word.</summary>
    static int Count(string side) { string t = Text(Multi + "ObjToFind" + side); return int.Parse(t.Substring(0, t.IndexOf('x'))); }
    static string Word(string side) { string t = Text(Multi + "ObjToFind" + side); return t.Substring(t.IndexOf("x ") + 2); }

    /// <summary>A finger on a settled doodle showing the player's word, then a second to settle.</summary>
    static void TouchWord(string side)
    {
        string word = Word(side);
        int lang = GameController.instance.Global.gameLanguage;
        foreach (DoodleObject d in Find("Doodles Container").GetComponentsInChildren<DoodleObject>())
            if (d._myCategory.localized_name[lang].ToUpper() == word && d.transform.position == d.target)
            {
                Vector3 p = Camera.main.WorldToScreenPoint(d.transform.position);
                Engine.Touch(p.x, p.y);
                Wait(1);
                return;
            }
        Assert.Fail("no doodle shows " + word);
    }

    static void WaitForEnd()
    {
        for (int i = 0; i < 800 && !Find("Canvas/EndGameMulti").activeSelf; i++) Wait(0.1f);
        Assert.True(Find("Canvas/EndGameMulti").activeSelf, "the round did not end");
    }

    static void Press(string path, float seconds = 1) { Tap(path); Wait(seconds); }
    static float Scale(string path) { return Find(path).transform.localScale.x; }

    [Fact]
    public void TwoPlayersPlayARoundFromHomeToTheEndScreen()
    {
        Launch(null, 6);
        OpenLobby();
        Press(Multi + "Lobby/btnP1", 3);
        Assert.True(Find(Multi + "Lobby").activeSelf, "one player ready must not start the round");
        Press(Multi + "Lobby/btnP2", 4);
        Assert.False(Find(Multi + "Lobby").activeSelf);
        Assert.True(Get<SimpleButton>(Multi + "btnPauseA").interactable);

        TouchWord("B");
        TouchWord("B");
        TouchWord("A");
        Assert.Equal("0050", Text(Multi + "ScoreA"));
        Assert.Equal("0100", Text(Multi + "ScoreB"));

        WaitForEnd();
        Wait(2.5f);
        Assert.Equal("0100", Text(End + "ScoreB"));
        Assert.True(Find(End + "TrophyB").activeSelf && Find(End + "Party").activeSelf && Find(End + "CoinFeedbackB").activeSelf);
        Assert.False(Find(End + "TrophyA").activeSelf || Find(End + "CoinFeedbackA").activeSelf);
        Assert.Equal("10", Text(End + "EarnedCoins"));   // the higher score x 0.1
        Assert.Equal("0110", Text(End + "TotalCoins"));
        Assert.True(Logged("pontos_Range A=1 a 100, pontos_Range B=1 a 100"));
        Wait(2);
        Assert.Equal(1 / 3f, Scale(End + "BallA"), 2);
        Assert.Equal(2 / 3f, Scale(End + "BallB"), 2);

        Press(End + "btnVideo", 2);
        Assert.Equal("20", Text(End + "EarnedCoins"));
        Assert.Equal("0120", Text(End + "TotalCoins"));
        Press(End + "btnBack");
        Assert.True(Find("Canvas/Home").activeSelf);
        Assert.Equal("120", Text("Canvas/Home/coins_object/CoinsText"));
    }

    [Fact]
    public void TheWordsDifferAndAFinishedWordMovesTimeBetweenTheClocks()
    {
        Launch(null, 6);
        OpenLobby();
        BothReady();
        Wait(10);
        for (int round = 0; round < 4; round++)
        {
            string side = round % 2 == 0 ? "A" : "B", other = side == "A" ? "B" : "A";
            int n = Count(side);
            for (int i = 1; i < n; i++) TouchWord(side);
            Assert.NotEqual(Word("A"), Word("B"));
            float before = Scale(Multi + "Timer" + side + "/Bar") - Scale(Multi + "Timer" + other + "/Bar");
            TouchWord(side);
            float after = Scale(Multi + "Timer" + side + "/Bar") - Scale(Multi + "Timer" + other + "/Bar");
            // The finder gains n seconds, the other loses n/2 (whole seconds), of 60.
            Assert.Equal((n + n / 2) / 60f, after - before, 3);
            Assert.NotEqual(Word("A"), Word("B"));
        }
    }

    [Fact]
    public void TheEndReportsScoreRangesAndSizesTheBallsFromTheScores()
    {
        Launch(null, 6);
        OpenLobby();
        BothReady();
        for (int i = 0; i < 4; i++) TouchWord("A");
        WaitForEnd();
        Wait(4);
        Assert.True(Logged("pontos_Range A=101 a 200, pontos_Range B=0"));
        Assert.Equal(0.8f, Scale(End + "BallA"), 2);     // 200 to 0, held within 0.2 .. 0.8
        Assert.Equal(0.2f, Scale(End + "BallB"), 2);
        Assert.True(Find(End + "TrophyA").activeSelf);

        // Replay (the pack is free): the lobby again; a round with no find is a draw.
        Press(End + "btnReplay");
        Assert.True(Find(Multi + "Lobby").activeInHierarchy);
        BothReady();
        WaitForEnd();
        Wait(2.5f);
        Assert.True(Logged("pontos_Range A=0, pontos_Range B=0"));
        Assert.False(Find(End + "TrophyA").activeSelf || Find(End + "TrophyB").activeSelf || Find(End + "Party").activeSelf);
        Assert.False(Find(End + "CoinFeedbackA").activeSelf || Find(End + "CoinFeedbackB").activeSelf);
        Assert.False(Find(End + "btnVideo").activeSelf);
        Assert.Equal("00", Text(End + "EarnedCoins"));
        Wait(2);
        Assert.Equal(0.5f, Scale(End + "BallA"), 2);
        Assert.Equal(0.5f, Scale(End + "BallB"), 2);
    }

    [Fact]
    public void ReplayGoesHomeOnceThePacksAccessRanOut()
    {
        // Food's access from an earlier ad has a few seconds left.
        long expire = DateTime.Now.AddSeconds(5).Ticks;
        Launch(() => PlayerPrefs.SetString("food_expDate", expire.ToString()), 6);
        Assert.False(Find(Pack + "pack02/lock").activeSelf);
        OpenLobby("pack02");
        BothReady();
        WaitForEnd();
        while (DateTime.Now.Ticks <= expire) Thread.Sleep(100);
        Press(End + "btnReplay");
        Assert.True(Logged("EndGameMultiplayer_play_again_expired"));
        Assert.True(Find("Canvas/Home").activeSelf);
        Assert.True(Find(Pack + "pack02/lock").activeSelf);

        // Played after an ad: no plain replay, only replay after another ad.
        Press(Pack + "pack02");
        Press("Canvas/PopupBuy/bg/btnPlayWithAds");
        Press("Canvas/GameMode/btnMulti");
        BothReady();
        WaitForEnd();
        Assert.False(Find(End + "btnReplay").activeSelf);
        Press(End + "btnReplayAd");
        Assert.True(Logged("EndGameMultiplayer_play_again_watchAds_End"));
        Assert.True(Find(Multi + "Lobby").activeInHierarchy);
    }
}
