/*
 * Shows a locked pack with its coin price and lets the player unlock it with coins. OnShow expects
 * the pack as its first parameter and a value whose text parses as a bool as its second. When that
 * flag is false, buying also starts the game. When it is true, the pack is only unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupMixLock : SimplePopup
{
    public Text PackName;
    public Text Cost;
    public Image packImage;
    Packs _selectedPack;
    bool isMix;

    public override void OnShow(params object[] parm)
    {
        base.OnShow(parm);
        _selectedPack = parm[0] as Packs;
        PackName.text = _selectedPack.getName;
        Cost.text = _selectedPack._priceCoins.ToString();
        packImage.sprite = HomePacks.instance._HomePackOrder[_selectedPack.imgsIndex].packImageStore;
        // bool.Parse throws if the text of the second parameter is not a boolean.
        isMix = bool.Parse(parm[1].ToString());
    }

    public void onClickBuy()
    {
        if (CoinController.hasEnoughCoins(_selectedPack._priceCoins))
        {
            AnalyticsController.sendEvent("Home_pack_locked_info_play_via_coins", new AParameter("pacote", _selectedPack.TitleId));
            CoinController.RemoveCoins(_selectedPack._priceCoins);
            HomeScreen.Instance.openPacks(new List<Packs>() { _selectedPack });
            // Makes the unlocked pack look active and shows its toggle with the saved state, where
            // a missing key counts as on.
            _selectedPack.GetComponent<CanvasGroup>().alpha = 1;
            _selectedPack._myToggle.gameObject.SetActive(true);
            _selectedPack._myToggle.isOn = PlayerPrefs.GetInt(_selectedPack.gameObject.name + "_toggle", 1) == 0 ? false : true;
            if (!isMix)
                _selectedPack.OnGoToGame(GameAccessType.Coin);
            OnClose();
        }
        else
        {
            // With too few coins the shop opens instead, and this popup stays open.
            GameController.instance._popupShop.OnShow();
        }
    }

    void onPurchaseSuccess(object id)
    {
        string packIdString = id.ToString();

        string prodNoBase = packIdString.Replace(InAppHandler._prodBaseAndroid, string.Empty);
        AnalyticsController.sendEvent("Home_MixPackLocked_purchase_success", new AParameter("pack", prodNoBase));

        HomeScreen.Instance.openPacks(new List<Packs>() { _selectedPack });

        OnClose();
    }
}
