using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popups: each an inactive full-screen object under the canvas (a dimmed backdrop) with a
/// "bg" panel holding the content, and a BackbleObject so Android's back key closes it.
/// </summary>
public static partial class Scene
{
    public static void BuildPopups()
    {
        BuildRate();
        BuildPrize();
        BuildDaily();
        BuildShop();
        BuildBuy();
        BuildMixLock();
        BuildError();
        BuildParentGate();
        BuildOpenPacks();
    }

    /// <summary>Moves the popups to the end of the canvas, so they draw over the screens built
    /// after them (call once every screen is built).</summary>
    public static void RaisePopups()
    {
        SimplePopup[] all = { popupBuy, popupMixLock, popShop, popDaily, popPrize, popRate, parentGate, openPacks, popError };
        foreach (SimplePopup p in all) p.transform.SetAsLastSibling();
    }

    /// <summary>The popup's root (inactive, full screen, dimmed) and its "bg" panel.</summary>
    static GameObject PopupRoot(string name, out GameObject bg, float w = 900, float h = 1100)
    {
        GameObject root = Screen(name);
        root.AddComponent<Image>().sprite = Sprite("popup_dim");
        bg = Obj("bg", root, 0, 0, w, h);
        bg.AddComponent<Image>().sprite = Sprite("popup_bg");
        return root;
    }

    /// <summary>The back key runs target.method while the popup is open.</summary>
    static BackbleObject Backble(GameObject root, Object target, string method)
    {
        BackbleObject b = root.AddComponent<BackbleObject>();
        b.useDisable = true;
        b.OnReturn.AddPersistentCall(target, method);
        return b;
    }

    static SimpleButton CloseButton(GameObject bg, float x, float y, Object target, string method, string labelKey = "txt_close")
    {
        SimpleButton b = Button("btnClose", bg, x, y, target, method, labelKey);
        b.soundBack = true;
        return b;
    }

    /// <summary>A coin counter (icon and value) that follows CoinController.</summary>
    static CoinsObject CoinCounter(GameObject parent, float x, float y)
    {
        GameObject go = Obj("coins", parent, x, y, 260, 90);
        go.AddComponent<Image>().sprite = Sprite("coins_bar");
        Img("icon", go, "coin", -90, 0, 80, 80);
        CoinsObject c = go.AddComponent<CoinsObject>();
        c.coinsTxt = Label("value", go, "0", 40, 0);
        return c;
    }

    static void BuildRate()
    {
        GameObject bg;
        GameObject root = PopupRoot("PopupRate", out bg, 900, 900);
        AppRate rate = root.AddComponent<AppRate>();
        Label("title", bg, "txt_rate_title", 0, 300, true);
        Button("btnRate", bg, 0, 100, rate, "OnClickRate", "txt_rate_now");
        Toggle never = Toggle("toggleNever", bg, -180, -80, false);
        Label("Label", never.gameObject, "txt_never_again", 260, 0, true);
        SimpleButton notNow = Button<SimpleButton>("btnNotNow", bg, 0, -260, rate, "OnClickNo", "txt_not_now", never);
        notNow.soundBack = true;
        // No BackbleObject: AppRate's own Update answers Escape with btnNotNow (never toggle kept).
        popRate = rate;
    }

    static void BuildPrize()
    {
        GameObject bg;
        GameObject root = PopupRoot("PopupPrize", out bg, 800, 800);
        PopupPrize prize = root.AddComponent<PopupPrize>();
        prize._title = Label("title", bg, "txt_prize", 0, 250, true);
        Img("coin", bg, "coin_big", 0, 60, 200, 200);
        prize._coinsEarned = Label("coinsEarned", bg, "+ 0", 0, -100);
        Button("btnClose", bg, 0, -270, prize, "OnClose", "txt_ok");
        Backble(root, prize, "OnClose");
        popPrize = popOldBuyReward = prize;
    }

    static void BuildDaily()
    {
        GameObject bg;
        GameObject root = PopupRoot("PopupDailyReward", out bg, 1000, 1300);
        PopupCoinCalendar cal = root.AddComponent<PopupCoinCalendar>();
        Label("title", bg, "txt_daily_reward", 0, 550, true);
        GameObject days = Obj("days", bg, 0, 50, 960, 800);
        cal.dayChecks = new Transform[7];
        for (int i = 0; i < cal.dayChecks.Length; i++)
        {
            // Four on the top row, three below.
            float x = i < 4 ? -345 + i * 230 : -230 + (i - 4) * 230;
            float y = i < 4 ? 200 : -200;
            GameObject day = Obj("day" + (i + 1), days, x, y, 210, 360);
            day.AddComponent<Image>().sprite = Sprite("daily_day");
            Label("day", day, "txt_day", 0, 140, true);                        // child 0
            Label("value", day, "", 0, -110);                                  // child 1: the coins
            Img("coin", day, "coin", 0, 20, 120, 120);                         // child 2
            Img("locked", day, "daily_locked", 0, 20, 150, 150);              // child 3: not reached yet
            Img("collected", day, "daily_check", 0, 20, 150, 150).gameObject.SetActive(false); // child 4
            Label("number", day, (i + 1).ToString(), 0, 95);                   // child 5
            cal.dayChecks[i] = day.transform;
        }
        Button("btnCollect", bg, 0, -500, cal, "OnClose", "txt_ok");
        Backble(root, cal, "OnClose");
        popDaily = cal;
    }

    static void BuildShop()
    {
        GameObject bg;
        GameObject root = PopupRoot("PopupShop", out bg, 1000, 1700);
        PopupShop shop = root.AddComponent<PopupShop>();
        Label("title", bg, "txt_shop", 0, 760, true);
        CoinsObject counter = CoinCounter(bg, 300, 760);

        // The coins flying to the counter after a purchase.
        GameObject feedback = Obj("coinFeedback", bg, 0, 0, 100, 100, false);
        SpriteParticleTarget particles = feedback.AddComponent<SpriteParticleTarget>();
        particles._qttParticles = 10;
        particles._spt = Sprite("coin");
        particles.target = counter.transform;

        int[] cost = { 500, 1200, 2500, 6000, 13000 };
        int[] bonus = { 0, 10, 20, 30, 50 };
        for (int i = 0; i < cost.Length; i++)
        {
            // ShopBtnBuy adds its own click listener: no wired call.
            ShopBtnBuy b = Button<ShopBtnBuy>("btnCoins0" + (i + 1), bg, 0, 560 - i * 190, null, null);
            ((RectTransform)b.transform).sizeDelta = new Vector2(900, 170);
            b._coinTextValue = Label("coinValue", b.gameObject, "0", -200, 20);  // child 0
            b._priceText = Label("price", b.gameObject, "", 300, 0);             // child 1
            Img("coinIcon", b.gameObject, "coin_pile" + i, -380, 0, 120, 120);  // child 2: where the coins fly from
            b._bonusText = Label("bonus", b.gameObject, "", -200, -50);          // child 3
            b.prodId = "coins0" + (i + 1);
            b._costInCoins = cost[i];
            b._bonusPercent = bonus[i];
            b.popShop = shop;
            b.removeAds = true;
            b.coinFeedbackCreator = feedback;
        }

        SimpleButton ads = Button("btnAds", bg, -230, -430, shop, "onClickAds", "txt_watch_video");
        shop.btnAds = ads.gameObject.AddComponent<CanvasGroup>();
        shop.valueBonusWatchAds = 100;
        Label("bonus", ads.gameObject, "+100", 0, -45);

        SimpleButton noAds = Button("btnNoAds", bg, 230, -430, shop, "OnClickNoAdsBuy", "txt_no_ads");
        shop.btnNoAds = noAds.gameObject.AddComponent<CanvasGroup>();
        shop._noAdsPriceText = Label("price", noAds.gameObject, "", 0, -45);

        shop.restoreButton = Button("btnRestore", bg, -230, -600, shop, "OnClickRestore", "txt_restore").gameObject;
        CloseButton(bg, 230, -600, shop, "OnClose");
        feedback.transform.SetAsLastSibling(); // drawn over the buttons
        Backble(root, shop, "OnClose");
        popShop = shop;
    }

    static void BuildBuy()
    {
        GameObject bg;
        GameObject root = PopupRoot("PopupBuy", out bg, 1000, 1500);
        PopupBuy buy = root.AddComponent<PopupBuy>();
        buy.txtTitle = Label("title", bg, "", 0, 650);
        buy.coinsObj = CoinCounter(bg, 300, 650);
        buy._packImg = Img("packImg", bg, null, 0, 330, 500, 500);
        buy._packSpt = Sprites("pack_store_", 12);
        buy.packInvalid = Img("packInvalid", bg, "pack_invalid", 0, 330, 500, 500).gameObject;
        buy.packInvalid.SetActive(false);
        buy.coinPurchaseSeconds = 60;
        buy.AdsPurchaseSeconds = 60;

        SimpleButton coins = Button("btnPlayCoins", bg, -230, 0, buy, "onClickBuyByCoin", "txt_play_coins");
        buy._btnPlayCoins = coins.gameObject.AddComponent<CanvasGroup>();
        Img("coin", coins.gameObject, "coin", -60, -45, 50, 50);
        buy.txtPriceCoins = Label("price", coins.gameObject, "0", 30, -45);

        SimpleButton ads = Button("btnPlayWithAds", bg, 230, 0, buy, "onClickSeeAd", "txt_play_ad");
        buy.btnPlayWithAds = ads.gameObject.AddComponent<CanvasGroup>();

        SimpleButton buyOne = Button("btnBuy", bg, -230, -200, buy, "onClickBuy", "txt_buy");
        buy.txtPrice = Label("price", buyOne.gameObject, "", 0, -45);
        SimpleButton buyAll = Button("btnBuyAll", bg, 230, -200, buy, "onClickBuyAll", "txt_buy_all");
        buy.txtPriceAll = Label("price", buyAll.gameObject, "", 0, -45);
        buy._btnBuyAll = buyAll.gameObject;

        SimpleButton back = Button("btnBack", bg, 0, -620, buy, "onClickBack", "txt_back");
        back.soundBack = true;

        GameObject tutorial = Obj("tutorial", bg, -230, 130, 400, 200, false);
        tutorial.AddComponent<Image>().sprite = Sprite("tutorial_hand");
        Label("Text", tutorial, "txt_tutorial_buy", 0, 80, true);
        buy.tutorial = tutorial.AddComponent<TutorialBuy>();

        // Covers the panel while a coin purchase opens the pack.
        buy.bgBlock = Obj("bgBlock", bg, 0, 0, 1000, 1500, false);
        buy.bgBlock.AddComponent<Image>().sprite = Sprite("block");
        Backble(root, buy, "onClickBack");
        popupBuy = buy;
    }

    static void BuildMixLock()
    {
        GameObject bg;
        GameObject root = PopupRoot("PopupMixLock", out bg, 900, 1100);
        PopupMixLock mix = root.AddComponent<PopupMixLock>();
        mix.PackName = Label("packName", bg, "", 0, 450);
        mix.packImage = Img("packImage", bg, null, 0, 150, 450, 450);
        Img("coin", bg, "coin", -60, -150, 80, 80);
        mix.Cost = Label("cost", bg, "0", 40, -150);
        Button("btnBuy", bg, 0, -320, mix, "onClickBuy", "txt_buy");
        CloseButton(bg, 0, -470, mix, "OnClose");
        Backble(root, mix, "OnClose");
        popupMixLock = mix;
    }

    static void BuildError()
    {
        GameObject bg;
        GameObject root = PopupRoot("PopupError", out bg, 800, 600);
        SimplePopup error = root.AddComponent<SimplePopup>();
        Label("Text", bg, "txt_ad_not_loaded", 0, 100, true);
        Button("btnClose", bg, 0, -180, error, "OnClose", "txt_ok");
        Backble(root, error, "OnClose");
        popError = error;
    }

    static void BuildParentGate()
    {
        GameObject bg;
        GameObject root = PopupRoot("ParentGate", out bg, 900, 1400);
        ParentGate gate = root.AddComponent<ParentGate>();
        Label("title", bg, "txt_parent_gate", 0, 600, true);
        gate.sortedNumbersText = Label("sortedNumbers", bg, "", 0, 470);
        gate.resultText = Label("result", bg, "", 0, 370);
        GameObject container = Obj("containerButtons", bg, 0, -150, 700, 860);
        string[] digits = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" };
        for (int i = 0; i < digits.Length; i++)
        {
            // 1-9 in a 3x3 grid, 0 below the middle column.
            float x = i < 9 ? -230 + (i % 3) * 230 : 0;
            float y = i < 9 ? 320 - (i / 3) * 210 : -310;
            SimpleButton b = Button("btn" + digits[i], container, x, y, null, null);
            ((RectTransform)b.transform).sizeDelta = new Vector2(200, 180);
            Label("Text", b.gameObject, digits[i]);   // child 0; ParentGate writes the digit
            b.onClick.AddPersistentCall(gate, "onClickBtn", b.transform);
        }
        gate.containerButtons = container.transform;
        SimpleButton back = Button("btnBack", bg, 0, -630, gate, "onClickBack", "txt_back");
        back.soundBack = true;
        Backble(root, gate, "onClickBack");
        parentGate = gate;
    }

    static void BuildOpenPacks()
    {
        GameObject bg;
        GameObject root = PopupRoot("OpenPacks", out bg, 1080, 1920);
        OpenPacks open = root.AddComponent<OpenPacks>();
        open.packTitle = Label("packTitle", bg, "", 0, 650);
        // The opening clip: its event at the end (1 s) ends the pack's animation.
        open.animator = bg.AddComponent<Animator>();
        Animator.TriggerEvent end = new Animator.TriggerEvent { trigger = "clicked", seconds = 1f };
        end.action.AddPersistentCall(open, "EndAnimation");
        open.animator.events.Add(end);
        SimpleButton pack = Button("pack", bg, 0, 0, open, "Clicked", "txt_open_pack");
        ((RectTransform)pack.transform).sizeDelta = new Vector2(700, 900);
        Backble(root, open, "OnClose");
        openPacks = open;
    }
}
