/*
 * A shop button that sells one coin pack through an in-app purchase. When enabled, it shows the
 * coin amount with its bonus, listens for clicks and fills in the localized price from the
 * catalogue entry matching prodId, retrying when InAppHandler raises eventsInit. A successful
 * purchase replays a coin effect, can set the no-ads flag and adds the coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBtnBuy : SimpleButton
{
	public PopupShop popShop;
	SimplePopup _myParent;
	public int _costInCoins;
	public int _bonusPercent;
	public Text _coinTextValue;
	public Text _priceText;
	public Text _bonusText;
	public PackInfo _info;
	public string prodId;
	public GameObject coinFeedbackCreator;
    public bool removeAds = true;

	private int getCoins
	{
		get{
			// Base cost plus the bonus percentage, rounded. Example: 1000 with 25% gives 1250.
			return Mathf.RoundToInt(_costInCoins + _costInCoins * (_bonusPercent/100f));
		}
	}

    private void Awake()
    {
        InAppHandler.eventsInit += setInfo;
    }

    private void OnDestroy()
    {
        InAppHandler.eventsInit -= setInfo;
    }

	protected override void onCallEnable()
	{
		base.onCallEnable();

        // The format pads to four digits with a group separator, so 50 shows as "0,050".
        _coinTextValue.text = getCoins.ToString("0,000 ");

		string _bonus = string.Empty;

		_bonus = _costInCoins.ToString("0,000") + " + " + _bonusPercent.ToString() + "% + " + LanguageManager.GetWord("txt_shop_subText");

		_bonusText.text = _bonusPercent != 0 ? _bonus : string.Empty;

		// Added on each enable and removed in OnDisable, which keeps a single listener.
		onClick.AddListener(onClickThis);
        setInfo();
    }

    void setInfo()
    {
        // Skips the lookup once the entry has been found, and available marks that.
        if (!_info.available)
        {
            foreach (PackInfo p in GameController.instance.listPackInfo)
                if (p.id == prodId)
                {
                    _info = p;
                    _info.available = true;
                    break;
                }

            if (!string.IsNullOrEmpty(_info.priceLocalized))
                _priceText.text = _info.priceLocalized;
            else
                _priceText.text = LanguageManager.GetWord("txt_missing_price");
        }
    }

	public void onClickThis()
	{
		AnalyticsController.sendEvent("Shop-Click_Buy_" + prodId);
        InAppHandler.onPurchase(prodId, onPurchaseSuccess);
    }

	void onPurchaseSuccess(object id)
	{
		// The effect is switched off first, so SetActive(true) toggles it again at the position of
		// the button's third child.
		if (coinFeedbackCreator != null)
		{
            if (coinFeedbackCreator.activeInHierarchy)
            {
                coinFeedbackCreator.SetActive(false);
            }

            coinFeedbackCreator.transform.position = transform.GetChild(2).position;
			coinFeedbackCreator.SetActive(true);
		}

        // Sets the same hasBuyAnything flag that PopupShop reads, then refreshes that shop's
        // no-ads button.
        if (removeAds)
        {
            PlayerPrefs.SetInt("hasBuyAnything", 1);
            if (popShop != null)
            {
                popShop.UpdateNoAdsState();
            }
        }

        AnalyticsController.sendEvent("Shop-Buy_" + prodId + "_succeed");
        CoinController.AddCoins(getCoins);
    }

    private void OnDisable()
    {
        if (coinFeedbackCreator != null && coinFeedbackCreator.activeInHierarchy)
        {
            coinFeedbackCreator.SetActive(false);
        }

        onClick.RemoveListener(onClickThis);
    }
}
