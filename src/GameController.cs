/*
 * Boots the app and moves between its top-level screens. Awake registers the static instance,
 * reads the text-to-speech flag, and picks a language from the device. It then starts the loading
 * coroutine and the analytics, coin, ad and Game Center services. Loading ends when store
 * initialization reports back or after a 5-second timeout, whichever comes first, and then
 * switches to the home screen through onAddScreen, which keeps _currentActive pointing at the
 * visible screen. Store products become pack lists and PlayerPrefs unlock flags, and focus changes
 * mute the music and can show a daily reward after an hour away.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

using UnityEngine.Purchasing;

public class GameController : MonoBehaviour {


	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened controller.
	/// </summary>
	public static GameController instance;

	public Global_Values Global;

	public GameObject loadingScreen, homeScreen, optionScreen, gameMode;
	public GameObject gameSingleEasy, gameSingleHard, gameMultiplayer;

	public SimplePopup _popRate, _popPrizePush, _popOldBuyReward, _popupDailyReward, _popupShop, _popupError;
	/// <summary>
	/// onAddScreen hides this before showing the next screen, and the store callbacks compare it to
	/// loadingScreen to tell whether loading has already ended.
	/// </summary>
	public GameObject _currentActive;

	public ParentGate pGate;

	public static bool IS_MUTE = false;
	//list os items in screen
	public static List<SimplePopup> _PopUpList = new List<SimplePopup>();

	//packs
	[HideInInspector]
	public List<Packs> packsInUse = new List<Packs>();


	//iap
	public List<PackInfo> listPackInfo, listAllPacksInfo;
	private GameObject dummyLoading;

	//idiomas
	public GameObject MenuTTS;
	public GameAccessType accessType;
	/// <summary>
	/// Index in the Global.speechLang order, set by onSetUpLanguage.
	/// </summary>
	public static int currDeviceLanguage = 0;
	//ttsAcess
	public static bool CAN_USE_TTS;

	//BGM control
	bool muteStatus;

	//daily rewards
	bool canReset;

	DateTime leaveDateTime;


	void Awake ()
	{
		instance = this;

		//tts status
		CAN_USE_TTS = PlayerPrefs.GetInt ("CAN_USE_TTS", 1) == 0 ? false : true;

		GameObject.Find ("Version_Text").GetComponent<Text> ().text = Application.version;

		//adicionar todos os idiomas
		Global.speechLang = new List<string> (new string[] { "pt-BR", "en-US", "es-ES", "fr-FR", "de-DE", "it-IT" });
		LanguageManager.Init ();

		//definir lingua atual baseado no SO
		currDeviceLanguage = onSetUpLanguage ();

		StartCoroutine (startLoading ());

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		//start analytics
		AnalyticsController.Init ();
		CoinController.Init ();
		//start ads
		AdController.Init ();

		//GC Start
		StartCoroutine (GameCenterController.onStartGameCenter ());
	}


	public void OnApplicationFocus(bool  hasFocus) {

		//musiquinha
		if (!hasFocus) {
			// Remembers whether the player had muted, so regaining focus does not unmute the
			// music.
			if (IS_MUTE) {
				muteStatus = true;
			}
			else {
				muteStatus = false;
			}
			BGM.instance.SetMuteState (true);
			leaveDateTime = DateTime.Now;
			canReset = true;
		} else {
			if (!muteStatus) {
				BGM.instance.SetMuteState (false);
			}

			// Example: regaining focus 65 minutes after losing it gives 1.08 hours, so the reward
			// popup and home screen appear if no round is running; canReset limits this to once
			// per focus loss.
			if (DateTime.Now.Subtract(leaveDateTime).TotalHours >= 1 && !DoodleGame.IS_PLAYING && canReset && _currentActive != null){
				AppRate.onSetAskForReview (5, 5, 24);
				_popupDailyReward.OnShow ();
				onAddScreen (_currentActive, homeScreen);
				canReset = false;
				Debug.Log ("activate " + leaveDateTime.DayOfYear);
			}
		}
	}

	IEnumerator startLoading(){

		if(!loadingScreen.activeSelf){
			loadingScreen.SetActive(true);
		}
		yield return new WaitForEndOfFrame();
		// The timeout coroutine runs on a throwaway object so the store callbacks can cancel it by
		// destroying that object, which stops its coroutines.
		dummyLoading = new GameObject ();
		dummyLoading.name = "DummyObjGC";
		dummyLoading.AddComponent<DummyMono> ();
		dummyLoading.GetComponent<DummyMono> ().StartCoroutine (CallBackTimeout ());
		// Whichever comes first, a store callback or the 5-second timeout, moves to the home
		// screen; after that the callbacks see _currentActive changed, or the timer object is
		// gone.
		InAppHandler.onStartIAP (onInitStoreSuccess, onInitStoreFail);

		yield break;
	}

	IEnumerator CallBackTimeout(){

		yield return new WaitForSeconds (5);

		onFinishSetup ();
	}

	public void onAddScreen(GameObject curr, GameObject target){

		if(curr != null){
		curr.SetActive(false);
		}

		if(!target.activeSelf){
			target.SetActive(true);
		}

		_currentActive = target;
	}

	void onInitStoreSuccess(){
	
		// Pack lists are rebuilt on every successful init, even after the timeout has already left
		// the loading screen.
		OnGetPacksRequestCallbackSucess ();
		if (_currentActive != loadingScreen) {
			return;
		}

		if (dummyLoading != null) {
			Destroy (dummyLoading);
		}
		onFinishSetup ();

	}

	void onInitStoreFail(){
		if (_currentActive != loadingScreen) {
			return;
		}
		if (dummyLoading != null) {
			Destroy (dummyLoading);
		}
		onFinishSetup ();
	}

	void onFinishSetup(){
		onAddScreen(_currentActive, homeScreen);

	}

	//iap
	public void OnGetPacksRequestCallbackSucess()
	{

		Debug.Log("OnGetPacksRequestCallbackSucess");

		// Both lists start empty on each call, so repeated callbacks replace their contents
		// instead of appending.
		listPackInfo = new List<PackInfo>();
		listAllPacksInfo = new List<PackInfo>();

		int coins = 0;
		foreach (Product currentItem in InAppHandler._listPackInfos) {
			//pega o storeID
		
			PackInfo info = new PackInfo();
			ProductDefinition def = currentItem.definition;
			ProductMetadata med = currentItem.metadata;
			info.id = def.id;
			info.productId = def.storeSpecificId;
			info.description = med.localizedDescription;
			info.price = med.localizedPrice.ToString ();
			info.priceLocalized = med.localizedPriceString;
			info.priceCurrencyCode = med.isoCurrencyCode;
			info.title = med.localizedTitle;
			info.type = def.type;

			// A receipt for any bundle product unlocks every home pack by setting each pack's name
			// key to 1.
			if (info.id == "2packs" || info.id == "3packs" || info.id == "4packs" || info.id == "5packs") {
				info.available = true;
				listAllPacksInfo.Add (info);

				if (currentItem.hasReceipt) {
					Debug.Log ("todos pacotes comprados");
					HomePacks allPacks = GameObject.Find ("HomePacks").GetComponent<HomePacks> ();

					for (int j = 0; j < allPacks._HomePackOrder.Count; j++) {
						PlayerPrefs.SetInt (allPacks._HomePackOrder [j].name, 1);
					}
					PlayerPrefs.SetInt ("hasBuyAnything", 1);
				}
			} else if (info.id == "noads") {
				listPackInfo.Add (info);

				if (currentItem.hasReceipt) {
					PlayerPrefs.SetInt ("hasBuyAnything", 1);
				}
			} else if (info.id == "objects" || info.id == "food" || info.id == "animals" || info.id == "fun" ||
			           info.id == "countries" || info.id == "science") {
				// Category products are kept out of the shop lists; each owned one only adds to
				// the count used for the one-time compensation below.
				if (currentItem.hasReceipt) {
					coins++;
					PlayerPrefs.SetInt ("hasBuyAnything", 1);

				}
			} else {
				listPackInfo.Add (info);


			}

		}

		// Example: three owned category products show 6000 coins in the popup; storing the encoded
		// value 1 under buyReward keeps the popup from showing again.
		if (coins > 0 && OnDecrypt(AppPrefs.GetString("buyReward", string.Empty)) == 0) {
			_popOldBuyReward.OnShow(new object[] { coins*2000, LanguageManager.GetWord("txt_warningOldPacks") });
			AppPrefs.SetString("buyReward", OnEncrypt(1));
		}
	}

	public void restoreSucess(object p_id) {

		// Each category id grants 2000 coins only once; its PlayerPrefs flag blocks a second grant
		// on later restores.
		if (p_id.ToString () == "objects" || p_id.ToString () == "food" || p_id.ToString () == "animals" ||
		    p_id.ToString () == "fun" ||
		    p_id.ToString () == "countries" || p_id.ToString () == "science") {
			if (PlayerPrefs.GetInt (p_id.ToString (), 0) == 0) {
				CoinController.AddCoins (2000);
				PlayerPrefs.SetInt (p_id.ToString (), 1);
			}
		}

		if (p_id.ToString () == "2packs" || p_id.ToString () == "3packs" || p_id.ToString () == "4packs" ||
		    p_id.ToString () == "5packs") {

			HomePacks allPacks = GameObject.Find ("HomePacks").GetComponent<HomePacks> ();

			for (int j = 0; j < allPacks._HomePackOrder.Count; j++) {
				PlayerPrefs.SetInt (allPacks._HomePackOrder [j].name, 1);

				if (homeScreen.activeSelf) {
					HomeScreen.Instance.OnUnlockAllPacks ();
				}

			}


		}

		PlayerPrefs.SetInt("hasBuyAnything", 1);
	}

	int onSetUpLanguage(){

		SystemLanguage tempDevice = Application.systemLanguage;
		int currentLang = 0;
		// Indices follow the Global.speechLang order set in Awake; unlisted languages fall back to
		// 1, English.
		switch (tempDevice) {
		case SystemLanguage.Portuguese:
			currentLang = 0;
			break;
		case SystemLanguage.English:
			currentLang = 1;
			break;
		case SystemLanguage.Spanish:
			currentLang = 2;
			break;
		case SystemLanguage.French:
			currentLang = 3;
			break;
		case SystemLanguage.German:
			currentLang = 4;
			break;
		case SystemLanguage.Italian:
			currentLang = 5;
			break;
		default:
			currentLang = 1;
			break;
		}

		LanguageManager.SetLanguage(currentLang);
		return currentLang;
	}


	/// <summary>
	/// Stores an int as Base64 of 8 bytes: the value XORed with a fixed constant, followed by a
	/// hash of those 4 bytes, so OnDecrypt can detect changes.
	/// </summary>
	public static string OnEncrypt(int data){
		int A = data ^ 109237840;
		List<byte> bytes = new List<byte>(BitConverter.GetBytes(A));
		bytes.AddRange(BitConverter.GetBytes(UtilsEldabex.SafeHashCode(bytes.ToArray())));
		string B = Convert.ToBase64String(bytes.ToArray());
		return B;
	}

	/// <summary>
	/// Returns 0 when the text is not Base64, is too short, or fails the hash check, so 0 also
	/// stands for unset or altered data.
	/// </summary>
	public static int OnDecrypt(string data){
		try {
			byte[] bytes = Convert.FromBase64String(data);
			int A = BitConverter.ToInt32(bytes, 0);
			int hash = BitConverter.ToInt32(bytes, 4);
			if(hash == UtilsEldabex.SafeHashCode(BitConverter.GetBytes(A))){
				return A ^ 109237840;
			}
		} catch {
		}
		return 0;
	}
		
}
