/*
 * Drives the mode-selection screen for a chosen pack. OnInit records the pack in the static
 * SELECTED_PACK, which the result screens read, and marks it as played for the all-packs
 * achievement. It also sets the icon and the expiry timer, and sets up text-to-speech either for
 * the pack's fixed language or for the selected game language. Update refreshes the timer about
 * once per second. The language buttons cycle through the loaded languages and speak the new name,
 * and each mode button swaps screens and starts the game with the current pack.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameMode : MonoBehaviour 
{
	string currPack;
	public Text titlePackText;
	public Text languagesTxt;

	static public string SELECTED_PACK;
	public Image _icon;
	public Sprite _mix;

	public GameObject feedbackTimer;
	public Text timerTxt;
	bool updateTime = false;
	float updateTimeCd = 0;
	Packs currentPack;

	public GameObject _languageObj;

	public TutorialGameMode tutorial;
	
	public void OnInit(string packName, string packTitle, Sprite spt = null, Packs p = null)
	{
		currPack = packName;
		titlePackText.text = packTitle.ToUpper();
		
		AppRate.OnSetPlayTimesToShow(10);


		SELECTED_PACK = currPack;
		// A played flag is stored per pack. The achievement below needs flags for all six of
		// pack01..pack06.
		PlayerPrefs.SetInt("currPlay_"+currPack,1);

		var play01 = PlayerPrefs.GetInt("currPlay_"+"pack01",0)==1?true:false;
		var play02 = PlayerPrefs.GetInt("currPlay_"+"pack02",0)==1?true:false;
		var play03 = PlayerPrefs.GetInt("currPlay_"+"pack03",0)==1?true:false;
		var play04 = PlayerPrefs.GetInt("currPlay_"+"pack04",0)==1?true:false;
		var play05 = PlayerPrefs.GetInt("currPlay_"+"pack05",0)==1?true:false;
		var play06 = PlayerPrefs.GetInt("currPlay_"+"pack06",0)==1?true:false;

		if(play01 && play02 && play03 && play04 && play05 && play06)
		{
			GameCenterController.onReportAchievement("ACHIEVEMENT_ID_ALL_PACKS");
		}

		languagesTxt.text = LanguageManager.GetWord(GameController.instance.Global.gameLanguage,"txt_language_names");

		updateTime = false;
		currentPack = null;
		feedbackTimer.SetActive(false);

		// The timer runs only when a Packs object is passed, and its label is visible only for
		// packs that were not bought.
		if(p != null)
		{
			currentPack = p;
			updateTime = true;
			feedbackTimer.SetActive(!p._isBought);
			timerTxt.text = FreePack.PrintDeltaTime(p.expire);
		}

		if(spt != null)
		{
			_icon.sprite = spt;
		}
		else
		{
			_icon.sprite = _mix;

		}
		AnalyticsController.sendEvent("Game_Mode",new AParameter("Tipo de Acesso",GameController.instance.accessType.ToString()));

		tutorial.OnShow();

		_languageObj.SetActive(true);

		if(p!=null)
		{
			// A pack with a fixed speech language hides the language selector and uses that
			// language. Otherwise speech follows the global game language.
			if(p.languageToUse != string.Empty)
			{
				_languageObj.SetActive(false);
				EasyTTSUtil.Initialize(p.languageToUse);
			}
			else
			{
				EasyTTSUtil.Initialize(GameController.instance.Global.speechLang[GameController.instance.Global.gameLanguage]);
			}
		}
		else
		{
			EasyTTSUtil.Initialize(GameController.instance.Global.speechLang[GameController.instance.Global.gameLanguage]);
		}
	}

	void Update(){
		// Subtracting one second, instead of resetting to zero, keeps the leftover time, so
		// refreshes average one per second.
		if(updateTime && (updateTimeCd >= 1f))
		{
			UpdateTime();
			updateTimeCd--;
		}

		updateTimeCd += Time.deltaTime;
	}

	void UpdateTime()
	{
		timerTxt.text = FreePack.PrintDeltaTime(currentPack.expire);
	}

	public void OnClickChangeLanguages(bool next = true)
	{
		int lang = GameController.instance.Global.gameLanguage;

		// Indexes wrap around. With 3 languages, going next from 2 gives 0, and going back from 0
		// gives 2.
		if(next)
		{
			lang++;
			if(lang >= LanguageManager.loadedLanguages.Count)
			{
				lang=0;
			}
		}
		else
		{
			lang--;
			if(lang < 0)
			{
				lang=LanguageManager.loadedLanguages.Count-1;
			}
		}

		GameController.instance.Global.gameLanguage = lang;
		languagesTxt.text = LanguageManager.GetWord(lang,"txt_language_names");
		// The choice is saved at once so it persists across sessions.
		PlayerPrefs.SetInt("gameLang",lang);
		PlayerPrefs.Save();

		EasyTTSUtil.Initialize(GameController.instance.Global.speechLang[GameController.instance.Global.gameLanguage]);
		// This cancels any pending announcement, so quick repeated clicks speak only the last
		// language.
		StopAllCoroutines();
		StartCoroutine(playLangSelected());

	}

	IEnumerator playLangSelected()
	{
		EasyTTSUtil.StopSpeech();
		// Speech is stopped first, then the new name is spoken after 0.3 s.
		yield return new WaitForSeconds(0.3f);
		EasyTTSUtil.SpeechAdd( LanguageManager.GetWord(GameController.instance.Global.gameLanguage,"txt_language_names"),1f, 0.4f, 1f);
	}
	
	public void OnClickEasy()
	{
		AnalyticsController.sendEvent("Game_Mode_OnClickEasy");

		GameController.instance.onAddScreen(gameObject,GameController.instance.gameSingleEasy);
		// The screen switch comes before onInit, and each mode receives the pack chosen in OnInit.
		GameController.instance.gameSingleEasy.GetComponent<DoodleGame>().onInit(currPack);

	}
	
	public void OnClickHard()
	{
		AnalyticsController.sendEvent("Game_Mode_OnClickHard");
		
		GameController.instance.onAddScreen(gameObject,GameController.instance.gameSingleHard);
		GameController.instance.gameSingleHard.GetComponent<DoodleGame>().onInit(currPack);
	}
	
	public void OnClickMultiplayer()
	{
		AnalyticsController.sendEvent("Game_Mode_OnClickMultiplayer");
		
		GameController.instance.onAddScreen(gameObject,GameController.instance.gameMultiplayer);
		GameController.instance.gameMultiplayer.GetComponent<DoodleGame>().onInit(currPack);
	}
	
	public void onBack()
	{
		GameController.instance.onAddScreen(gameObject,GameController.instance.homeScreen);
	}
}
