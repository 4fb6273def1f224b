using System;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The mix, locked packs and the shop, through the scene the host builds.</summary>
public class StoreTests : GameTest
{
    const string Home = "Canvas/Home/", Pack = "Canvas/Home/PackScroll/Content/Page1/", Buy = "Canvas/PopupBuy/bg/",
        Mix = "Canvas/PopupMixLock/bg/", Shop = "Canvas/PopupShop/bg/", Open = "Canvas/OpenPacks", Store = Home + "coins_object/btnStore";

    /// <summary>Saved coins, written as the game writes them.</summary>
    static Action Coins(int n)
    {
        return () => { PlayerPrefs.SetString("AppPrefsVersion", Application.version); PlayerPrefs.SetString("totalCoins", GameController.OnEncrypt(n)); };
    }

    /// <summary>The store pays for the product: test code alone, after the game asked for it.</summary>
    static void Pay(string id)
    {
        InAppHandler.Instance.ProcessPurchase(new PurchaseEventArgs(UnityPurchasing.controller.products.WithID(id)));
        Wait(0.5f);
    }

    static void Press(string path, float seconds = 1) { Tap(path); Wait(seconds); }
    static bool Locked(string pack) { return Find(Pack + pack + "/lock").activeSelf; }
    static float Alpha(string path) { return Get<CanvasGroup>(path).alpha; }

    static void TapOpenPack()
    {
        Press(Open + "/bg/pack", 1.2f);
        Assert.False(Find(Open).activeSelf);
    }

    [Fact]
    public void MixPlaysARoundOverTheToggledPacksOnly()
    {
        Launch(Coins(250), 6);
        Press(Pack + "pack02");                      // food, opened for a while by an ad
        Press(Buy + "btnPlayWithAds");
        Press("Canvas/GameMode/btnBack");
        Press(Home + "btnMix");
        Assert.False(Find(Pack + "pack03/Toggle").activeSelf);
        Tap(Pack + "pack01/Toggle");
        Tap(Pack + "pack02/Toggle");
        Press(Home + "btnMix");                      // none on: nothing
        Assert.False(Find("Canvas/GameMode").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("pack02_toggle", 1));
        Press(Home + "btnMixCancel");
        Press(Home + "btnMix");                      // reopened with every toggle saved off
        Tap(Pack + "pack01/Toggle");

        Press(Pack + "pack03");                      // locked in mix: bought with coins into the mix
        Assert.Equal("Animals", Text(Mix + "packName"));
        Press(Mix + "btnBuy", 0.5f);
        TapOpenPack();
        Assert.True(Get<UnityEngine.UI.Toggle>(Pack + "pack03/Toggle").isOn);
        Assert.Equal("50", Text(Home + "coins_object/CoinsText"));
        Press("Canvas/Home/PackScroll/Content/Page1/pack04");
        Press(Mix + "btnBuy");                       // too few coins now: the shop
        Assert.True(Find("Canvas/PopupShop").activeSelf);
        Tap(Shop + "btnClose");
        Tap(Mix + "btnClose");

        Press(Home + "btnMix");
        Assert.Equal("MIX", Text("Canvas/GameMode/TitlePack"));
        UnityEngine.Random.InitState(7);             // a repeatable grid
        Press("Canvas/GameMode/btnHard", 6);
        var objects = Resources.Load<GameObject>("pack01/pack01").GetComponent<PackBundle>()._assets;
        var animals = Resources.Load<GameObject>("pack03/pack03").GetComponent<PackBundle>()._assets;
        DoodleObject[] doodles = Find("Doodles Container").GetComponentsInChildren<DoodleObject>();
        Assert.Equal(30, doodles.Length);
        Assert.Contains(doodles, d => objects.Contains(d._myCategory));
        Assert.Contains(doodles, d => animals.Contains(d._myCategory));
        foreach (DoodleObject d in doodles)
        {
            Assert.True(objects.Contains(d._myCategory) || animals.Contains(d._myCategory), d.gameObject.name + " is not in the two packs on");
            Assert.False(d.gameObject.name.EndsWith("*"), d.gameObject.name + " is marked *");
        }
    }

    /// <summary>The host in a process of its own (InAppHandler's store is static), with saved coins:
    /// its whole output, then what each show printed.</summary>
    static string[] RunHost(int coins, params string[] commands)
    {
        string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Engine.Reset(prefs);
        Coins(coins)();
        PlayerPrefs.Save();
        string output = RunHost(prefs, string.Join("\n", commands) + "\n");
        File.Delete(prefs);
        Assert.DoesNotContain("! no active", output);
        string[] shows = output.Split("> show");
        for (int i = 1; i < shows.Length; i++) shows[i] = shows[i].Split("\n> ")[0];
        shows[0] = output;
        return shows;
    }

    [Fact]
    public void ALockedPackPlaysWithCoinsOrGoesToTheStore()
    {
        string[] shows = RunHost(300, "wait 6", "tap " + Pack + "pack02", "wait 1", "show",
            "tap " + Buy + "btnBuy", "tap " + Buy + "btnBuyAll", "wait 1", "tap " + Buy + "btnBack", "wait 1", "show",
            "tap " + Pack + "pack02", "wait 1", "tap " + Buy + "btnPlayCoins", "wait 3", "show",
            "tap " + Open + "/bg/pack", "wait 1.2", "show", "tap " + Pack + "pack03", "wait 1", "tap " + Buy + "btnPlayCoins", "wait 1", "show");
        Assert.Contains(Buy + "title \"FOOD\"", shows[1]);
        Assert.Contains(Buy + "btnBuyAll [button]", shows[1]);
        Assert.Contains("[Store] purchase declined: food", shows[0]);
        Assert.Contains("[Store] purchase declined: 4packs", shows[0]); // buy all: the packs left
        Assert.Contains(Pack + "pack02/lock", shows[2]);             // back home, nothing bought
        Assert.Contains(Pack + "pack03/lock", shows[2]);
        Assert.Contains(Open + "/bg/packTitle \"FOOD\"", shows[3]);  // waits for the tap
        Assert.DoesNotContain("Canvas/PopupBuy", shows[3]);
        Assert.Contains(Pack + "pack02/unlock", shows[4]);
        Assert.DoesNotContain(Open, shows[4]);
        Assert.Contains(Home + "coins_object/CoinsText \"100\"", shows[4]);
        Assert.Contains(Shop + "coins/value \"100\"", shows[5]);     // too few coins for pack03: the shop
    }

    [Fact]
    public void TheShopGivesCoinsForAnAdOnceAndSendsPurchasesToTheStore()
    {
        Launch(null, 6);
        Press(Store);
        Assert.False(Find(Shop + "btnRestore").activeSelf);
        Press(Shop + "btnAds");
        Assert.Equal("200", Text(Shop + "coins/value"));
        Assert.Equal("200", Text(Home + "coins_object/CoinsText"));
        Assert.Equal(0.4f, Alpha(Shop + "btnAds"));
        Tap(Shop + "btnAds");
        Tap(Shop + "btnNoAds");
        Press(Shop + "btnCoins01");
        Assert.True(Logged("[Store] purchase declined: noads") && Logged("[Store] purchase declined: coins01"));
        Assert.Equal("200", Text(Shop + "coins/value"));
        Assert.True(Find(Shop + "btnNoAds").activeSelf);
        Press(Shop + "btnClose");
        Press(Store);
        Assert.Equal(0.4f, Alpha(Shop + "btnAds"));
    }

    [Fact]
    public void AnAdOpensAPackForSixtySecondsThenItLocksAgain()
    {
        Launch(null, 6);
        Press(Pack + "pack02");
        long asked = DateTime.Now.Ticks;
        Press(Buy + "btnPlayWithAds");
        Assert.True(Logged("Game_Mode {Tipo de Acesso=Ads}"));
        Assert.InRange(long.Parse(PlayerPrefs.GetString("food_expDate")), asked + 60 * TimeSpan.TicksPerSecond, DateTime.Now.AddSeconds(60).Ticks);
        Press("Canvas/GameMode/btnBack");
        Assert.False(Locked("pack02"));
        Assert.Matches(@"^(1m 0s|[1-5]?\ds)$", Text(Pack + "pack02/NextPackTimer/Timer"));
        Assert.Equal(0, PlayerPrefs.GetInt("food"));

        // No ad loaded: the button is grey and tapping it shows the error; the pack stays locked.
        AdController.rewardBasedVideo = new RewardBasedVideoAd();
        try
        {
            Press(Pack + "pack03");
            Assert.Equal(0.4f, Alpha(Buy + "btnPlayWithAds"));
            Press(Buy + "btnPlayWithAds");
            Assert.True(Find("Canvas/PopupError").activeSelf);
            Assert.False(PlayerPrefs.HasKey("animals_expDate"));
        }
        finally { AdController.rewardBasedVideo = RewardBasedVideoAd.Instance; }

        // The access run out: locked again, and a tap asks again.
        Launch(() => PlayerPrefs.SetString("food_expDate", DateTime.Now.AddSeconds(-1).Ticks.ToString()), 6);
        Assert.True(Locked("pack02"));
        Press(Pack + "pack02");
        Assert.True(Find("Canvas/PopupBuy").activeSelf);
    }

    /// <summary>The shop's ad as last watched on the day given, written as the game writes it.</summary>
    static float AdAlphaWhenLastWatched(DateTime day)
    {
        Launch(() =>
        {
            PlayerPrefs.SetString("AppPrefsVersion", Application.version);
            PlayerPrefs.SetString("ad-shop-stats", GameController.OnEncrypt(1));
            PlayerPrefs.SetString("ad-shop-LastDay", GameController.OnEncrypt(day.Day));
            PlayerPrefs.SetString("ad-shop-LastMonth", GameController.OnEncrypt(day.Month));
        }, 6);
        Press(Store);
        return Alpha(Shop + "btnAds");
    }

    [Fact]
    public void TheShopAdComesBackTheNextDayAndTheNextMonth()
    {
        Assert.Equal(0.4f, AdAlphaWhenLastWatched(DateTime.Now));
        Assert.Equal(1f, AdAlphaWhenLastWatched(DateTime.Now.AddDays(-1)));
        Assert.Equal(1f, AdAlphaWhenLastWatched(DateTime.Now.AddMonths(-1)));   // same day number, a month before
        Press(Shop + "btnAds");
        Assert.Equal("200", Text(Shop + "coins/value"));
        Assert.Equal(0.4f, Alpha(Shop + "btnAds"));
    }

    [Fact]
    public void PaidPackPurchasesOpenThePackOrAllPacks()
    {
        Launch(null, 6);
        Press(Pack + "pack02");
        Press(Buy + "btnBuy");
        Assert.True(Locked("pack02"));
        Pay("food");
        Assert.False(Find("Canvas/PopupBuy").activeSelf);
        Assert.Equal("FOOD", Text(Open + "/bg/packTitle"));
        TapOpenPack();
        Assert.False(Locked("pack02"));

        Press(Pack + "pack03");                      // buy all: the three packs left
        Press(Buy + "btnBuyAll");
        Assert.True(Logged("[Store] purchase declined: 3packs"));
        Pay("3packs");
        for (int i = 1; i < Scene.packIds.Length; i++)
        {
            Assert.Equal(1, PlayerPrefs.GetInt(Scene.packIds[i]));
            Assert.False(Find(Pack + Scene.packNames[i] + "/lock").activeSelf);
        }
    }

    static int Interstitials() { return Engine.log.FindAll(l => l.Contains("[Ads] interstitial shown")).Count; }

    /// <summary>Three two-player rounds of the free pack, then home.</summary>
    static void PlayThreeRounds()
    {
        Press(Pack + "pack01");
        Press("Canvas/GameMode/btnMulti");
        for (int i = 0; i < 3; i++)
        {
            if (i > 0) Press("Canvas/EndGameMulti/btnReplay");
            Tap("Canvas/GameMulti/Lobby/btnP1");
            Press("Canvas/GameMulti/Lobby/btnP2", 70);
        }
        Press("Canvas/EndGameMulti/btnBack");
    }

    [Fact]
    public void PaidShopPurchasesHideNoAdsAddCoinsAndStopInterstitials()
    {
        Launch(null, 6);
        PlayThreeRounds();
        Assert.Equal(1, Interstitials());            // one every third round

        Press(Store);
        Press(Shop + "btnNoAds");
        Pay("noads");
        Assert.False(Find(Shop + "btnNoAds").activeSelf);
        Press(Shop + "btnCoins02");
        Pay("coins02");
        Assert.Equal("1420", Text(Shop + "coins/value"));   // 1200 + 10 %
        Assert.Equal("1420", Text(Home + "coins_object/CoinsText"));
        Press(Shop + "btnClose");
        PlayThreeRounds();
        Assert.Equal(1, Interstitials());
    }
}
