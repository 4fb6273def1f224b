/*
 * Shows the locked-pack popup for one pack and offers four ways to get it: an in-app purchase of
 * that pack, an in-app purchase of a bundle sized to the packs still unbought, spending coins, or
 * watching a video ad. onShow must run first, because it stores the selected pack and product id
 * and resolves allPacksInfo, which the click handlers and purchase callbacks read later. Store
 * results come back through onPurchaseSuccess, which opens either the single pack or all packs.
 * Successful routes close through OnClose, which reactivates the home screen before hiding the
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Delegates;

/// <summary>
/// controla o popup de compra com somente 1 pacote
/// </summary>
public class PopupBuy : SimplePopup
{
    string productID;
    Packs _selectedPack;
    public Text txtTitle;
    public Text txtPriceCoins;
    public Text txtPrice;
    public Text txtPriceAll;
    public GameObject packInvalid;
    public CanvasGroup btnPlayWithAds;
    public CoinsObject coinsObj;
    public int coinPurchaseSeconds = 60;
    public int AdsPurchaseSeconds = 60;
    PackInfo allPacksInfo;
    public Image _packImg;
    public List<Sprite> _packSpt = new List<Sprite>();
	public CanvasGroup _btnPlayCoins;
    public TutorialBuy tutorial;
    public GameObject _btnBuyAll;
    public GameObject bgBlock;

    private void Awake()
    {

    }

    public void onShow(Packs pack)
    {
        base.OnShow();

        AnalyticsController.sendEvent("Home_pack_locked_info", new AParameter("pacote", pack.prodId), new AParameter("AdsLoaded", AdController.canShowVideo? "yes": "false"));

        gameObject.SetActive(true);
        this.productID = pack.prodId;
        _selectedPack = pack;

        // Counts the packs still unbought: listPackInfo size minus one, then minus each bought
        // home pack. Example: 6 entries and 2 bought packs give total 3, which selects the bundle
        // whose id is "3packs".
        int total = GameController.instance.listPackInfo.Count-1;
        foreach (Packs p in HomeScreen.Instance._packs)
        {
            if (p._isBought) total--;
        }

        // With at most one pack left, the buy-all button is hidden. If no bundle id matches,
        // allPacksInfo keeps whatever it held before.
        if (total <= 1)
            _btnBuyAll.SetActive(false);

        foreach (PackInfo p in GameController.instance.listAllPacksInfo)
            if (p.id == total + "packs")
                allPacksInfo = p;

        txtTitle.text = pack.getName.ToUpper();
        txtPriceCoins.text = pack._priceCoins.ToString();

        if (!string.IsNullOrEmpty(pack._info.priceLocalized))
            txtPrice.text = pack._info.priceLocalized;
        else
            txtPrice.text = LanguageManager.GetWord("txt_missing_price");

        if (!string.IsNullOrEmpty(allPacksInfo.priceLocalized))
            txtPriceAll.text = allPacksInfo.priceLocalized;
        else
            txtPriceAll.text = LanguageManager.GetWord("txt_missing_price");

		// A dimmed coin button is only visual, because onClickBuyByCoin rechecks the balance and
		// opens the store when coins are short.
		if(!CoinController.hasEnoughCoins(pack._priceCoins)){
			_btnPlayCoins.alpha = 0.6f;
		} else {
			_btnPlayCoins.alpha = 1;
		}

        // onClickSeeAd reads this alpha: any value other than 1 makes it show the error popup
        // instead of playing an ad.
        if (!AdController.canShowVideo)
        {
            btnPlayWithAds.alpha = 0.4f;
        }
        else
        {
            btnPlayWithAds.alpha = 1;
        }

		// Treats each parent as holding six packs. Example: parent sibling index 1 and child index
		// 2 give sprite 1*6+2 = 8.
		_packImg.sprite = _packSpt[(pack.transform.parent.GetSiblingIndex()*6) + pack.transform.GetSiblingIndex()];

        // Cleared here because the coin path raises bgBlock while its delayed calls are pending.
        bgBlock.SetActive(false);
        tutorial.OnShow();
    }

    public void onClickBuy()
    {
        callbackSuccessParentGate();
    }

    public void onClickBuyByCoin()
    {
		if(CoinController.hasEnoughCoins(_selectedPack._priceCoins)){
			AnalyticsController.sendEvent("Home_pack_locked_info_play_via_coins", new AParameter("pacote", _selectedPack.prodId));
            bgBlock.SetActive(true);
            CoinController.RemoveCoins(_selectedPack._priceCoins);
            // Coins are removed immediately, while opening the pack and closing the popup both
            // wait one second behind the raised bgBlock.
            Invoke("openSelectedPack", 1f);            
            Invoke("OnClose", 1f);            
		} else {
            coinsObj.OnClickStore();
		}
    }

    public void openSelectedPack()
    {
		HomeScreen.Instance.openPacks(new List<Packs> () { _selectedPack });
    }

    public void onClickBuyAll()
    {
        callbackSuccessParentGateAll();
    }

    public void onClickSeeAd()
    {
        if (btnPlayWithAds.alpha != 1)
        {
            GameController.instance._popupError.OnShow();
            return;
        }

        AnalyticsController.sendEvent("Home_pack_locked_info-watch_ADs");
        AdController.callbackFinishVideo = callbackEndAd;
        AdController.OnShowVideoAd();
        // Dims the button as soon as the video starts, so a second tap reaches the error branch
        // above.
        btnPlayWithAds.alpha = 0.4f;
    }

    void callbackEndAd()
    {
        AnalyticsController.sendEvent("Home_pack_locked_info_play_via_ADs", new AParameter("pacote", _selectedPack.prodId));
        // Grants timed access by setting expire from AdsPurchaseSeconds through
        // FreePack.CalcFutureTicks before entering the game with ad access.
        _selectedPack.expire = FreePack.CalcFutureTicks(AdsPurchaseSeconds);
        OnClose();
        _selectedPack.OnGoToGame(GameAccessType.Ads);
    }

    public override void onClickBack()
    {
        AnalyticsController.sendEvent("Home_pack_locked_info_click_back");
        OnClose();
    }

    void callbackSuccessParentGate()
    {
        AnalyticsController.sendEvent("Home_pack_locked_info_ask_for_buy", new AParameter("pack", _selectedPack.prodId));
        InAppHandler.onPurchase(this.productID, onPurchaseSuccess);
    }

    void callbackSuccessParentGateAll()
    {
        AnalyticsController.sendEvent("Home_pack_locked_info_ask_for_buyAll", new AParameter("pack", _selectedPack.prodId));
        // Buys the bundle chosen in onShow, using its id, such as "3packs", as the product id.
        InAppHandler.onPurchase(allPacksInfo.id, onPurchaseSuccess);
    }

    void onPurchaseSuccess(object id)
    {
        string packIdString = id.ToString();

        // Strips the Android product prefix so that the id can be compared with the bare bundle
        // names below.
        string prodNoBase = packIdString.Replace(InAppHandler._prodBaseAndroid, string.Empty);
        AnalyticsController.sendEvent("Home_pack_locked_info_purchase_success", new AParameter("pack", prodNoBase));

        // Any id other than the four bundle names counts as a single-pack purchase and opens only
        // the selected pack.
        if (prodNoBase != "2packs" && prodNoBase != "3packs" && prodNoBase != "4packs" && prodNoBase != "5packs")
        {
            HomeScreen.Instance.openPacks(new List<Packs>() { _selectedPack });
        }
        else
        {
            HomeScreen.Instance.OnUnlockAllPacks();
        }

        OnClose();
    }

    public override void OnClose()
    {
        // Brings the home screen back if it was hidden, before the popup itself is hidden.
        if (!HomeScreen.Instance.gameObject.activeSelf)
        {
            HomeScreen.Instance.gameObject.SetActive(true);
        }

        base.OnClose();
    }
}
