/*
 * Drives the home menu. At start it records where its animated widgets rest, collects every pack
 * component from the pack container's grandchildren and hooks the one-time rating reward. Its main
 * job is mix mode, a small state machine in mixState that OnClickMix advances and onCancelMix
 * resets: 0 is idle, 1 means the selection is shown with nothing ticked, and 2 means the selection
 * is shown with at least one pack ticked. Each pack's toggle choice persists in PlayerPrefs under
 * the pack name plus "_toggle". The other handlers forward clicks to analytics, screen switching,
 * the leaderboard, pack unlocking and mute.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

public class HomeScreen : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the most recently awoken home screen, so other components can reach it
    /// without a reference.
    /// </summary>
    public static HomeScreen Instance;
    public PopupBuy _popupBuy;
    public PopupMixLock _popMixBuy;
    /// <summary>
    /// These buttons hide while the mix selection is open, and onCancelMix shows them again.
    /// </summary>
    public List<BtnTween> _btnsToLeave;
    public Text languagesTxt;

    public Image _btnMixImg;
    public Image _myLogo;

    /// <summary>
    /// Index 0 is the idle mix button sprite and index 1 is the sprite shown while the selection is
    /// open.
    /// </summary>
    public List<Sprite> _mixImg;
    /// <summary>
    /// Indexed by the current language index, so it needs one sprite per loaded language.
    /// </summary>
    public List<Sprite> _logoImg;
    public OpenPacks openPack;
    public Color screenColor;

    private GameObject _coinObj, _topBack, _downBack, _playImg, _textMix, _btnMix, _btnMixCancel;

    /// <summary>
    /// Start captures these resting positions and the button size; both the tweened and the instant
    /// paths of onCancelMix return the widgets to them.
    /// </summary>
    private Vector2 _coinStartPos, _topBackStartPos, _DownBackStartPos, _playImgStartPos, _textMixStartPos, _btnMixStartPos, _btnMixSizeDelta;

    private Vector2 _btnMixCancelStartPos;

    public TutorialHome tutorial;

    public SimpleToggle btnMute;

    [HideInInspector]public int mixState = 0;

    /// <summary>
    /// Filled in Start, so the loops that run earlier see an empty list.
    /// </summary>
    public List<Packs> _packs = new List<Packs>();
    public GameObject _pacotesContainer;

    void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        // A saved language choice wins; with none saved, the language manager's current index is
        // used.
        GameController.instance.Global.gameLanguage = PlayerPrefs.GetInt("gameLang", LanguageManager.currentLanguageIndex);

        _coinObj = transform.Find("coins_object").gameObject;
        _coinStartPos = _coinObj.GetComponent<RectTransform>().anchoredPosition;

        _downBack = transform.Find("DownMenuBack").gameObject;
        _DownBackStartPos = _downBack.GetComponent<RectTransform>().anchoredPosition;

        _textMix = transform.Find("TextMix").gameObject;
        _textMixStartPos = _textMix.GetComponent<RectTransform>().anchoredPosition;

        _btnMix = transform.Find("btnMix").gameObject;
        _btnMixStartPos = _btnMix.GetComponent<RectTransform>().anchoredPosition;
        _btnMixSizeDelta = _btnMix.GetComponent<RectTransform>().sizeDelta;

        _btnMixCancel = transform.Find("btnMixCancel").gameObject;
        _btnMixCancelStartPos = _btnMixCancel.GetComponent<RectTransform>().anchoredPosition;

        // The play icon is taken to be the second child of the mix button.
        _playImg = _btnMix.transform.GetChild(1).gameObject;
        _playImgStartPos = _playImg.GetComponent<RectTransform>().anchoredPosition;

        // RateStatus is stored encrypted. A decrypted 0 means the reward has not been paid, so the
        // callback is attached only then, and only if no callback is already set.
        int rateStatus = GameController.OnDecrypt(AppPrefs.GetString("RateStatus", string.Empty));

        if (AppRate.callbackClickRate == null && rateStatus == 0)
        {
            AppRate.callbackClickRate = new Delegates.Simple(onClickedRate);

        }

        AppRate.onSetAskForReview(5, 5, 24);

        GameController.instance._popupDailyReward.OnShow();

        var pckgCont = _pacotesContainer;

        // Packs sit two levels deep: each child of the container is a group, and the group's
        // children carry the Packs component. A child without one adds null.
        for (int i = 0; i < pckgCont.transform.childCount; i++)
        {
            for (int c = 0; c < pckgCont.transform.GetChild(i).childCount; c++)
            {
                Packs p = pckgCont.transform.GetChild(i).GetChild(c).GetComponent<Packs>();
                _packs.Add(p);
            }
        }

        tutorial.OnShow();
    }

    /// <summary>
    /// Pays the configured coin reward through the prize popup and stores RateStatus as 1. After
    /// that, neither Start nor the options screen attaches the callback again.
    /// </summary>
    void onClickedRate()
    {
        GameController.instance._popPrizePush.OnShow(GameController.instance.Global.coinsToEarnRate, string.Empty);
        AppPrefs.SetString("RateStatus", GameController.OnEncrypt(1));
    }

    /// <summary>
    /// Runs on every return to the home screen, and in Unity the first time before Start. That is
    /// why onCancelMix(false) snaps the widgets back and relies on its null checks.
    /// </summary>
    void OnEnable()
    {
        if (BGM.instance != null)
        {
            BGM.instance.SetState(BGM.State.Home);
        }
        AnalyticsController.sendEvent("Home_screen");
        _myLogo.sprite = _logoImg[LanguageManager.currentLanguageIndex];
        onCancelMix(false);
        tutorial.gameObject.SetActive(false);
        // The toggle means sound on, so it is the inverse of the mute flag; onClickMute applies
        // the inverse back.
        btnMute.isOn = !GameController.IS_MUTE;

        AdController.OnPreLoadBanners();
    }

    public void OnClickInfo()
    {
        AnalyticsController.sendEvent("Home_OnClickOpts");
        GameController.instance.onAddScreen(gameObject, GameController.instance.optionScreen);
    }

    public void OnUnlockAllPacks()
    {
        for (int i = 0; i < _packs.Count; i++)
        {
            if (!_packs[i]._isBought)
                _packs[i].onUnlock();
        }
    }

    public void OnClickMoreGames()
    {
        AnalyticsController.sendEvent("Home_ClickMoreGames");
        NativeAppStore.OpenMoreGames();
    }

    /// <summary>
    /// Unlocks only the unbought packs but animates every pack passed in, one after another. The
    /// coroutine runs on the popup's component, so it lives as long as that object.
    /// </summary>
    public void openPacks(List<Packs> p_packs)
    {
        openPack.OnShow();

        List<Packs> p_toAnimate = new List<Packs>();

        for (int i = 0; i < p_packs.Count; i++)
        {
            if (!p_packs[i]._isBought)
                p_packs[i].onUnlock();
            p_toAnimate.Add(p_packs[i]);
        }
        openPack.StartCoroutine(openPack.Animate(p_toAnimate.ToArray()));
    }

    public void clickShowLead()
    {
        AnalyticsController.sendEvent("Home_show_Leaderboards");
        GameCenterController.onShowLeaderboard();
    }

    /// <summary>
    /// Reports whether any visible toggle is ticked and saves each visible toggle as 1 or 0. Hidden
    /// toggles are neither counted nor saved. With no packs it returns false.
    /// </summary>
    public bool onCheckMixToggle()
    {
        var hasSelectedMix = false;

        if (_packs.Count > 0)
        {
            for (int i = 0; i < _packs.Count; i++)
            {
                if (!_packs[i]._myToggle.gameObject.activeSelf)
                    continue;
                if (_packs[i]._myToggle.isOn)
                {
                    hasSelectedMix = true;
                }

                PlayerPrefs.SetInt(_packs[i].name + "_toggle", _packs[i]._myToggle.isOn ? 1 : 0);
            }
        }

        return hasSelectedMix;
    }

    /// <summary>
    /// A click in state 0 opens the selection. State 1 is promoted to 2 and re-entered. State 2
    /// starts the mix game only if some toggle is ticked; otherwise the click does nothing and the
    /// state stays 2.
    /// </summary>
    public void OnClickMix()
    {
        if (mixState == 0)
        {
            //Show Toogle Boxes
            var hasSelectedMix = false;

            if (_packs.Count > 0)
            {
                for (int i = 0; i < _packs.Count; i++)
                {
                    // Locked packs get no toggle and cannot join a mix.
                    if (_packs[i]._isLocked)
                        continue;

                    // Only toggles that were hidden are restored from PlayerPrefs, ticked by
                    // default when nothing is saved. Toggles already visible keep the player's
                    // current choice.
                    if (!_packs[i]._myToggle.gameObject.activeSelf)
                    {
                        _packs[i]._myToggle.gameObject.SetActive(true);
                        _packs[i]._myToggle.isOn = PlayerPrefs.GetInt(_packs[i].name + "_toggle", 1) == 0 ? false : true;                       
                    }

                    if (_packs[i]._myToggle.isOn)
                    {
                        hasSelectedMix = true;
                    }
                }
            }

            if (_btnsToLeave.Count > 0)
            {
                foreach (BtnTween _b in _btnsToLeave)
                {
                    _b.onHide(0f);
                }
            }
            // Moves the widgets into the mix layout: the coins rise 200 units above their rest
            // position, the mix text goes to y 375 and the lower panel to y -95.
            NightTweenParams p = new NightTweenParams().Delay(0.1f).Ease(NightTween.EaseType.BackEaseIn).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(_coinStartPos.x, _coinStartPos.y + 200f));
            NightTween.Create(_coinObj, 0.5f, p);

            p = new NightTweenParams().Delay(0.5f).Ease(NightTween.EaseType.BackEaseOut).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(_textMixStartPos.x, 375f));
            NightTween.Create(_textMix, 0.5f, p);

            p = new NightTweenParams().Delay(0.1f).Ease(NightTween.EaseType.BackEaseOut).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(_DownBackStartPos.x, -95f));
            NightTween.Create(_downBack, 0.5f, p);


            // The mix button stays non-interactable until its second tween ends, so a click
            // mid-animation cannot advance the state. It narrows to width 185 over 0.2 s, then
            // slides to x 100.
            _btnMix.GetComponent<SimpleButton>().turnOffInterectable();
            p = new NightTweenParams().Ease(NightTween.EaseType.QuadEaseOut).Property(NTPropType.rectTransformSizeDelta, new Vector2(185, _btnMixSizeDelta.y));
            NightTween.Create(_btnMix, 0.2f, p);
            p = new NightTweenParams().Delay(0.2f).Ease(NightTween.EaseType.BackEaseOut).OnFinish(_btnMix.GetComponent<SimpleButton>().turnOnInterectable).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(100, _btnMixStartPos.y));
            NightTween.Create(_btnMix, 0.5f, p);

            p = new NightTweenParams().Delay(0.2f).Ease(NightTween.EaseType.BackEaseOut).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(-100, _btnMixCancelStartPos.y));
            NightTween.Create(_btnMixCancel, 0.5f, p);
            // Registers the cancel button with the back-handling component while the selection is
            // open; onCancelMix calls OnHide on it.
            _btnMixCancel.GetComponent<BackbleObject>().OnAddToReturn();

            p = new NightTweenParams().Delay(0f).Ease(NightTween.EaseType.BackEaseOut).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(-35f, _playImgStartPos.y));
            NightTween.Create(_playImg, 0.5f, p);

            _btnMixImg.sprite = _mixImg[1];
            // Example: with two unlocked packs whose saved toggles are 0 and 1, hasSelectedMix is
            // true and the state becomes 2, so the next click can start the game.
            if(hasSelectedMix)
                mixState = 2;
            else
                mixState = 1;
        }
        else if (mixState == 1)
        {
            // Promoting to 2 and recursing sends this click into the start branch, which checks
            // the toggles again without re-running the opening animation.
            mixState = 2;
            OnClickMix();
        }
        else if(mixState == 2)
        {
            if(!onCheckMixToggle())
                return;

            //Start Mix Game
            PlayerPrefs.Save();
            GameController.instance.accessType = GameAccessType.Mix;
            AnalyticsController.sendEvent("Home_Play_Mix");
            GameController.instance.onAddScreen(GameController.instance.homeScreen, GameController.instance.gameMode);
            GameController.instance.gameMode.GetComponent<GameMode>().OnInit("allPacks", "Mix");
            // Restores the idle layout with animation, so the home screen is ready when the player
            // returns.
            onCancelMix(true);
        }
    }

    /// <summary>
    /// Hides the pack toggles, returns the widgets to their start positions (tweened or instant),
    /// then sets the idle sprite and mixState 0.
    /// </summary>
    public void onCancelMix(bool animate = true)
    {

        if (_packs.Count > 0)
        {
            for (int i = 0; i < _packs.Count; i++)
            {
                // When animating, locked packs are made fully opaque and skipped. On the instant
                // path they fall through and have their toggle hidden like the rest.
                if(_packs[i]._isLocked && animate)
                {
                    _packs[i].GetComponent<CanvasGroup>().alpha = 1;
                    continue;
                }

                if (_packs[i]._myToggle.gameObject.activeSelf)
                {
                    _packs[i]._myToggle.gameObject.SetActive(false);
                }
            }
        }

        if (animate)
        {
            if (_btnsToLeave.Count > 0)
            {
                foreach (BtnTween _b in _btnsToLeave)
                {
                    _b.onShow(0.3f);
                }
            }

            // These tweens mirror OnClickMix. The mix button again blocks input until its size
            // tween, delayed 0.5 s to follow the position tween, has finished.
            NightTweenParams p = new NightTweenParams().Delay(0.5f).Ease(NightTween.EaseType.BackEaseOut).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(_coinStartPos.x, _coinStartPos.y));
            NightTween.Create(_coinObj, 0.5f, p);

            p = new NightTweenParams().Delay(0.1f).Ease(NightTween.EaseType.BackEaseIn).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(_textMixStartPos.x, _textMixStartPos.y));
            NightTween.Create(_textMix, 0.5f, p);

            p = new NightTweenParams().Ease(NightTween.EaseType.BackEaseIn).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(_DownBackStartPos.x, _DownBackStartPos.y));
            NightTween.Create(_downBack, 0.5f, p);

            _btnMix.GetComponent<SimpleButton>().turnOffInterectable();
            p = new NightTweenParams().Ease(NightTween.EaseType.BackEaseIn).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(_btnMixStartPos.x, _btnMixStartPos.y));
            NightTween.Create(_btnMix, 0.5f, p);
            p = new NightTweenParams().Delay(0.5f).Ease(NightTween.EaseType.QuadEaseOut).OnFinish(_btnMix.GetComponent<SimpleButton>().turnOnInterectable).Property(NTPropType.rectTransformSizeDelta, new Vector2(_btnMixSizeDelta.x, _btnMixSizeDelta.y));
            NightTween.Create(_btnMix, 0.3f, p);

            p = new NightTweenParams().Ease(NightTween.EaseType.BackEaseIn).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(_btnMixCancelStartPos.x, _btnMixCancelStartPos.y));
            NightTween.Create(_btnMixCancel, 0.5f, p);
            _btnMixCancel.GetComponent<BackbleObject>().OnHide();
            p = new NightTweenParams().Delay(0f).Ease(NightTween.EaseType.BackEaseIn).Property(NTPropType.rectTransformAnchoredPosition, new Vector2(_playImgStartPos.x, _playImgStartPos.y));
            NightTween.Create(_playImg, 0.5f, p);
        }
        else
        {
            // The null checks cover the first OnEnable, which runs before Start has cached these
            // references.
            if (_coinObj != null)
                _coinObj.GetComponent<RectTransform>().anchoredPosition = _coinStartPos;

            if (_textMix != null)
                _textMix.GetComponent<RectTransform>().anchoredPosition = _textMixStartPos;

            if (_downBack != null)
                _downBack.GetComponent<RectTransform>().anchoredPosition = _DownBackStartPos;

            if (_btnMix != null)
            {
                _btnMix.GetComponent<RectTransform>().anchoredPosition = _btnMixStartPos;
                _btnMix.GetComponent<RectTransform>().sizeDelta = _btnMixSizeDelta;
            }
            if (_btnMixCancel != null)
                _btnMixCancel.GetComponent<RectTransform>().anchoredPosition = _btnMixCancelStartPos;
        }
        _btnMixImg.sprite = _mixImg[0];
        mixState = 0;
    }

    public void BtnQuit()
    {
        Debug.Log("OnPressQuit");
        Application.Quit();
    }

	public void onClickMute()
	{
		// Sound is muted when the toggle is off.
		BGM.instance.SetMuteState(!btnMute.isOn);
	}	
}
