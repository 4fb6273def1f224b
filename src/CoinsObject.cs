/*
 * Shows CoinController.MY_COINS in coinsTxt. Awake registers either an instant setter or a count
 * animation as the CoinController text event, and OnDestroy unregisters both because either one
 * may have been registered.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsObject : MonoBehaviour {
    public Text coinsTxt;
    public bool animateCoinsText;
    private Coroutine coinsRoutine;
    
    void Awake() {
        if (animateCoinsText){
            CoinController.registerTextEvent(animateText);
        }else{
            CoinController.registerTextEvent(onSetCoins);
        }
    }

    void OnDestroy() {
        CoinController.unregisterTextEvent(animateText);
        CoinController.unregisterTextEvent(onSetCoins);
    }
    
    public void onSetCoins() {
        coinsTxt.text = CoinController.MY_COINS.ToString();
    }

    /// <summary>
    /// The method returns early while the object is inactive, because a coroutine can't be started
    /// there. Any running count is stopped first, so only one coroutine writes to the text.
    /// </summary>
    public void animateText() {
        if (!isActiveAndEnabled)
            return;
        if (coinsRoutine != null){
            StopCoroutine(coinsRoutine);
        }
        coinsRoutine = StartCoroutine(CoinController.animateNumber(coinsTxt, 0.5f));
    }
    
    void OnEnable() {
        onSetCoins();
    }

    public void OnClickStore(){
        GameController.instance._popupShop.OnShow();
    }
}
