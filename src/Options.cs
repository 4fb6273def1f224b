/*
 * Handles the options screen buttons: most send an analytics event, then forward to rating, the
 * store, purchase restore, the TTS menu, achievements or language switching. Leaving the screen
 * closes the TTS menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour {
	public MenuTTS menuTTS;
	public Color screenColor;
	public GameObject btnRecover;

	public void OnEnable ()
	{
		btnRecover.SetActive(false);
	}

	public void onBack()
	{
		GameController.instance.onAddScreen (gameObject, GameController.instance.homeScreen);
	}
		
	public void OnClickRate()
	{
		AnalyticsController.sendEvent("Options_open_Rate");
		// Same one-time rule as the home screen: the reward callback is attached only while the
		// decrypted RateStatus is 0 and no callback is set.
		int rateStatus = GameController.OnDecrypt(AppPrefs.GetString("RateStatus", string.Empty));

		if (AppRate.callbackClickRate == null && rateStatus == 0)
		{
			AppRate.callbackClickRate = new Delegates.Simple(onClickedRate);

		}
		AppRate.OnOpenURL();
	}
		
	void onClickedRate()
	{
		GameController.instance._popPrizePush.OnShow(GameController.instance.Global.coinsToEarnRate, string.Empty);
		AppPrefs.SetString("RateStatus", GameController.OnEncrypt(1));
	}

	public void OnClickMoreGames()
	{
		AnalyticsController.sendEvent("Options_ClickMoreGames");

		NativeAppStore.OpenMoreGames();
	}

	public void OnClickRestore()
	{
		AnalyticsController.sendEvent("Options_restorePkgs");
		InAppHandler.OnRestoreTransactions( new Delegates.OneParam(GameController.instance.restoreSucess));
	}
		
	public void OnClickTTS()
	{
		AnalyticsController.sendEvent("Options_select_TTS");
		menuTTS.OnShow ();
	}

	public void OnShowAchieves()
	{
		AnalyticsController.sendEvent("options_show_achievements");
		GameCenterController.onShowAchievements();
	}

	public void OnClearIAP()
	{
		InAppHandler.SetResetIAP();
	}

	void OnDisable()
	{
		menuTTS.OnClose();
	}

	/// <summary>
	/// Steps to the next loaded language and wraps to 0 past the end. With three languages and
	/// current index 2, the new index 3 wraps to 0, and the label shows that language's name
	/// uppercased.
	/// </summary>
	public void OnChangeLanguage(Text label)
	{
		int newLanguage = LanguageManager.currentLanguageIndex + 1;

		LanguageManager.SetLanguage(newLanguage < LanguageManager.loadedLanguages.Count ? newLanguage : 0);
		label.text = "Mudar idioma " + LanguageManager.loadedLanguages[newLanguage < LanguageManager.loadedLanguages.Count ? newLanguage : 0].ToUpper();
	}
}
