/*
 * Runs the coin shop popup, which offers one rewarded video per day for bonus coins and a no-ads
 * purchase priced from the store catalogue. Each show sets the ad button from a daily counter
 * stored in AppPrefs, fills in the no-ads price and hides the no-ads button once the
 * hasBuyAnything flag is set. The price is also filled when InAppHandler raises eventsInit, which
 * covers a catalogue that arrives after the shop is opened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupShop : SimplePopup
{
	public CanvasGroup btnAds;
	public CanvasGroup btnNoAds;
	public int valueBonusWatchAds;
	public GameObject restoreButton;
    PackInfo NoAdsPInfo = new PackInfo();
    string _noadsProdId = "noads";
    bool _noadsIsBought;
	int _state;
    public Text _noAdsPriceText;

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the handler does not outlive this
        // object.
        InAppHandler.eventsInit += onSetNoAds;
    }

    private void OnDestroy()
    {
        InAppHandler.eventsInit -= onSetNoAds;
    }

	public override void OnShow()
	{
		base.OnShow();

        //Adiciona analytics para contar uma visita a loja
        AnalyticsController.sendEvent("Shop-Opened");

        if (!AdController.canShowVideo){
			btnAds.gameObject.SetActive(false);
		} else {
			btnAds.gameObject.SetActive(true);
		}

		int currDay = DateTime.Now.Day;
		int currMonth = DateTime.Now.Month;

		int lastDay = GameController.OnDecrypt(AppPrefs.GetString("ad-shop-LastDay", string.Empty));
		int lastMonth = GameController.OnDecrypt(AppPrefs.GetString("ad-shop-LastMonth", string.Empty));
		// Clears the daily counter on a later day of the same month or in any other month.
		// Example: last video on the 10th and today the 11th: the key is deleted and the button is
		// active again.
		if (lastMonth == currMonth)
		{
			if (currDay > lastDay)
			{
				AppPrefs.DeleteKey("ad-shop-stats");
			}
		}
		else
		{
			AppPrefs.DeleteKey("ad-shop-stats");
		}

		int counter = AppPrefs.HasKey("ad-shop-stats") ? GameController.OnDecrypt(AppPrefs.GetString("ad-shop-stats", string.Empty)) : 0;

		if(counter>0){
			btnAds.alpha = 0.4f;
		} else {
			btnAds.alpha = 1;
		}

        onSetNoAds();

		UpdateNoAdsState();

        restoreButton.SetActive(false);
    }

    void onSetNoAds()
    {
        // Searches only until the product has been found once, and available records that it was
        // found.
        if (!NoAdsPInfo.available)
        {
            foreach (PackInfo p in GameController.instance.listPackInfo)
                if (p.id == _noadsProdId)
                {
                    NoAdsPInfo = p;
                    NoAdsPInfo.available = true;
                    break;
                }

            if (!string.IsNullOrEmpty(NoAdsPInfo.priceLocalized))
                _noAdsPriceText.text = NoAdsPInfo.priceLocalized;
            else
                _noAdsPriceText.text = LanguageManager.GetWord("txt_missing_price");
        }
    }

	public void OnClickNoAdsBuy()
	{
        InAppHandler.onPurchase(_noadsProdId, NoAdsPurchaseSuccess);
    }

    public void UpdateNoAdsState()
    {
		// hasBuyAnything is also set by coin pack buttons with removeAds, so any of those
		// purchases hides the no-ads button as well.
		_state = PlayerPrefs.GetInt("hasBuyAnything", 0);

		_noadsIsBought = (_state > 0);

		if (_noadsIsBought){
			btnNoAds.gameObject.SetActive(false);
		} else {
			btnNoAds.gameObject.SetActive(true);
		}
    }

    public void NoAdsPurchaseSuccess(object obj = null)
	{
		Debug.Log("Has bought no ads!");
		PlayerPrefs.SetInt("hasBuyAnything", 1);
		UpdateNoAdsState();
	}

	public void OnClickRestore()
	{
        AnalyticsController.sendEvent("Options_restorePkgs");
	}

    public void RestoreSuccess(object obj)
    {
        GameController.instance.restoreSucess(obj);
        UpdateNoAdsState();
        GameController.instance._popupError.OnShow();
        // Depends on the error popup having a "bg" child with a "Text" child, whose text is
        // replaced by a thank-you message.
        GameController.instance._popupError.transform.Find("bg").transform.Find("Text").GetComponent<Text>().text = LanguageManager.GetWord("txt_prize_thank");
    }

	public void onClickAds()
	{
		// A dimmed button means today's video was already used or one is in progress.
		if(btnAds.alpha != 1){
			return;
		}

		AnalyticsController.sendEvent("Shop-watch_ADs");
		AdController.callbackFinishVideo = callbackEndAd;
		AdController.OnShowVideoAd();
		btnAds.alpha = 0.4f;
	}

    public void callbackEndAd()
	{
		AnalyticsController.sendEvent("Shop-watch_ADs_end");
		CoinController.AddCoins(valueBonusWatchAds);

		// Marks today's video as used. OnShow compares these stored day and month values the next
		// time it opens.
		AppPrefs.SetString("ad-shop-stats", GameController.OnEncrypt(1));

		int currDay = DateTime.Now.Day;
		int currMonth = DateTime.Now.Month;

		AppPrefs.SetString("ad-shop-LastDay", GameController.OnEncrypt(currDay));
		AppPrefs.SetString("ad-shop-LastMonth", GameController.OnEncrypt(currMonth));

        try
        {
            SoundManager.PlaySound("FS_Moedas_Ganhas_Loop", true, 1f, -1, null);
        }
        catch (Exception)
        {

        }
    }
}
