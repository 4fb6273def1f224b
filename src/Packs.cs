/*
 * Drives one pack entry on the home screen. On enable it finds its Toggle, lock and unlock
 * children and reads the bought state stored under prodId and the expiry stored under
 * prodId_expDate, both from PlayerPrefs. It then shows the lock, unlock and countdown to match. A
 * click either starts the game mode with an access type or opens a buy popup, and onUnlock records
 * a purchase. Update refreshes the countdown text about once a second while the pack is neither
 * bought nor locked.
 */
using Prime31;
using UnityEngine;
using UnityEngine.UI;

public class Packs : MonoBehaviour {

    public bool _isLocked;
    public bool _isFree;
    public bool _isBought;
    public string prodId;
    [HideInInspector]
    public string TitleId;
    public PackInfo _info;
    int _state;
    public Texture2D packAtlas;
    bool updateTime = false;
    float updateTimeCd = 0;

    /// <summary>
    /// The expiry is stored as a string, since PlayerPrefs has no long type. A missing key reads as
    /// 0, and text that isn't a number makes long.Parse throw.
    /// </summary>
    public long expire
    {
        get
        {
            return long.Parse(PlayerPrefs.GetString(prodId + "_expDate", "0"));
        }
        set
        {
            PlayerPrefs.SetString(prodId + "_expDate", value.ToString());
        }
    }

    private GameObject _lock;
    private GameObject _unlock;
    [HideInInspector]
    public Toggle _myToggle;
    
    public GameObject nextPackTimer;
    public GameObject _freeSign;
    public Text _hoursToNextFreePack;
    public Text _PackTitle;
    public int _priceCoins = 200;
    [HideInInspector]
    public int imgsIndex;
    [HideInInspector]
    public string languageToUse;
    public string getName{
        get{
            return LanguageManager.GetWord("txt_pack_" + prodId);
        }
    }
    private int myIndex = -1;

    // Use this for initialization
    void Start () {
        // The info lookup runs half a second after Start. CancelInvoke in OnDisable drops it if
        // the object is disabled first, and OnClickPack tries again when _info.productId is empty.
        Invoke("onSetInfo", 0.5f);

	}

    void Update()
    {
        // updateTimeCd adds up frame time and drops by one at each refresh, so the text updates
        // about once a second. After a long frame it catches up one step per frame.
        if (updateTime && updateTimeCd >= 1)
        {
            UpdateTime();
            updateTimeCd--;
        }
        updateTimeCd += Time.deltaTime;
    }

    void OnDisable() {
        CancelInvoke();
    }

    void OnEnable() {
        UpdatePacks();
    }

    void UpdateTime()
    {
        _hoursToNextFreePack.text = FreePack.PrintDeltaTime(expire);
    }

    /// <summary>
    /// Free packs are always unlocked and count as bought. Otherwise, any stored value above 0
    /// under prodId means bought. A pack that isn't bought is locked once FreePack.ticks is past
    /// expire, and expire reads 0 when nothing is stored.
    /// </summary>
    public bool UpdateIsLockedState()
    {

        if (_isFree)
        {
            _isLocked = false;
            _isBought = true;
            return false;
        } 
        _state = PlayerPrefs.GetInt(prodId, 0);
        _isBought = _state > 0;
        var coolDownVilancy = FreePack.ticks > expire;
        _isLocked = !_isBought && coolDownVilancy;
        return _isLocked;
    }

    /// <summary>
    /// CancelInvoke first drops a pending onSetInfo. Child lookups run only while their fields are
    /// null, and a newly found Toggle starts off and hidden.
    /// </summary>
    void UpdatePacks() {
        CancelInvoke();
        if (_myToggle == null) {
            _myToggle = transform.Find ("Toggle").GetComponent<Toggle> ();
            _myToggle.isOn = false;
            if (_myToggle.gameObject.activeSelf) {
                _myToggle.gameObject.SetActive (false);
            }
        }
        // The sibling index is captured on the first enable and compared with
        // FreePack.getDayFreePackID in OnClickPack.
        if (myIndex == -1)
        {
            myIndex = transform.GetSiblingIndex();
        }

        if (_lock == null) {
            _lock = transform.Find ("lock").gameObject;
        }
        if (_unlock == null) {
            _unlock = transform.Find ("unlock").gameObject;
        }

        UpdateIsLockedState();

        // Only a pack that is neither bought nor locked, which means it is open through an
        // unexpired timer, shows and refreshes the countdown.
        updateTime = (!_isBought && !_isLocked);
        if (updateTime)
        {
            updateTimeCd = 0;
            UpdateTime();
        }

        if (_freeSign != null) {
            _freeSign.SetActive(false);
        }
        if (_lock != null) {
            _lock.SetActive(_isLocked);
        }
        if (_unlock != null) {
            _unlock.SetActive(!_isLocked);
        }
        if (_isFree) {
            if (nextPackTimer != null) {
                nextPackTimer.SetActive(false);
            }
        } else {
            if (nextPackTimer != null) {
                nextPackTimer.SetActive(!_isLocked && !_isBought);
            }
        }
    }
    
    public void onSetInfo() {
        foreach (PackInfo item in GameController.instance.listPackInfo) {
            if (item.id == prodId) {
                _info = item;
                _info.available = true;
                break;
            }
        }
    }
    
    /// <summary>
    /// Access type: a bought pack gets Purchased and its stored state is set to 2. The pack whose
    /// index matches the day's free pack ID gets FreeOfDay, and any other unlocked pack gets Coin.
    /// </summary>
    public void OnClickPack() {
        if (!_isLocked) {
            GameAccessType type = GameAccessType.Purchased;
			if(_isBought){
				PlayerPrefs.SetInt (prodId,2);
                type = GameAccessType.Purchased;
            } else if (myIndex == FreePack.getDayFreePackID()) { 
                type = GameAccessType.FreeOfDay;
            }else {
                type = GameAccessType.Coin;
            }

            OnGoToGame(type);
		} else {
			// A locked pack opens the single buy popup when HomeScreen's mixState is 0, and the
			// mix popup otherwise.
			if (HomeScreen.Instance.mixState == 0) {
				onShowPopupBuy ();
			} else {
				onShowMixPopBuy (true);
			}
		}
		if (_info.productId == string.Empty) {
			onSetInfo();
		}
	}
	
	public void OnGoToGame(GameAccessType type = GameAccessType.Purchased){
        GameController.instance.accessType = type;
        AnalyticsController.sendEvent("Home_Play", new AParameter[] { new AParameter ("pacote", TitleId) });
        GameController.instance.onAddScreen(GameController.instance.homeScreen, GameController.instance.gameMode);
		// The pack image is taken from HomePacks at imgsIndex, so imgsIndex must be a valid index
		// into _HomePackOrder.
		Sprite s = HomePacks.instance._HomePackOrder[imgsIndex].packImage;
        GameController.instance.gameMode.GetComponent<GameMode>().OnInit(gameObject.name, getName, s, this);
	}
	
	public void onShowPopupBuy(){
        HomeScreen.Instance.gameObject.SetActive(false);
        HomeScreen.Instance._popupBuy.onShow(this);
	}
    
    public void onShowMixPopBuy(bool isMix) {
		HomeScreen.Instance._popMixBuy.OnShow(new object[] { this, isMix });
	}

    /// <summary>
    /// This stores 1 under prodId, and a later click on a bought pack stores 2. Both count as
    /// bought, because UpdateIsLockedState only checks for a value above 0.
    /// </summary>
    public void onUnlock() {
        _isLocked = false;
        _isBought = true;
        PlayerPrefs.SetInt(prodId, 1);
        if (_lock != null)
            _lock.SetActive(false);
        if (_unlock != null)
            _unlock.SetActive(true);
        if (nextPackTimer != null && nextPackTimer.activeSelf)
            nextPackTimer.SetActive(false);
    }
}
