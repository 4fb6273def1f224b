/*
 * A SimpleButton that spends coins: onCallMethod charges _currentCost through CoinController and
 * starts a cooldown, which Update counts down while draining _myOverlay. When the cooldown ends,
 * or CoinController raises its game event, onVerifyStatus shows the overlay full or empty
 * depending on whether the current cost is affordable. OnReset runs on enable and restores the
 * base cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCoinsBtns : SimpleButton {
    public int _costInCoins;
    public float _delayTime;
    public Text _textCost;
    public Image _myOverlay;

    private float _currDelayTime;
    private bool _endDelay;

    public bool _incrementalPrice;
	public bool _useDelay = true;
	[Range(1, 10)]
	public int _incrementalMultiplier = 1;
    private int _currentCost;

    void Awake() {
        CoinController.registerGameEvent(onVerifyStatus);
    }

    void OnDestroy() {
        CoinController.unregisterGameEvent(onVerifyStatus);
    }

	/// <summary>
	/// With _useDelay off, Update does nothing, so the 9999 value set by onCallMethod never runs
	/// down and blocks the button until onResetDelay.
	/// </summary>
	void Update () {
		if(!_useDelay)
			return;
        if (_currDelayTime > 0) {
            _currDelayTime -= Time.deltaTime;
            _myOverlay.fillAmount = _currDelayTime / _delayTime;
        } else if (!_endDelay) {
            _endDelay = true;
            _currDelayTime = 0f;
            onVerifyStatus();
        }
	}

    protected override void onCallEnable() {
        base.onCallEnable();
        OnReset();
    }

    protected override void onCallMethod() {
        if (!CoinController.hasEnoughCoins(_currentCost) || _currDelayTime > 0 || DoodleGame.GAME_OVER || DoodleGame.GAME_PAUSED)
            return;
		_currDelayTime = _useDelay? _delayTime : 9999f;
        base.onCallMethod();
        CoinController.RemoveCoins(_currentCost);

        if (_incrementalPrice) {
            // For example, with _costInCoins 10 and a multiplier of 2, successive uses cost 10,
            // then 30, then 50.
            _currentCost += _costInCoins * _incrementalMultiplier;
            _textCost.text = _currentCost.ToString();
        }
    }

    private void onVerifyStatus() {

            if (CoinController.hasEnoughCoins(_currentCost)) {
                _myOverlay.fillAmount = 0;
            }else {
                _myOverlay.fillAmount = 1;
                _currDelayTime = 0;
                return;
            }
            // While a cooldown is still running, the overlay stays full and _endDelay is cleared,
            // so Update calls this method again when the cooldown expires.
            if (_currDelayTime != 0) {
                _myOverlay.fillAmount = 1;
                _endDelay = false;
            }

    }

    public void OnReset() {
        _currentCost = _costInCoins;
        _textCost.text = _currentCost.ToString();
        onResetDelay();
    }

    public void onResetDelay() {
        _currDelayTime = 0f;
        onVerifyStatus();
    }
}
