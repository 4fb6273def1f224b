using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AppRate : SimplePopup
{
	//==========================================================================================
	// DEBUG
	//==========================================================================================

	private static bool _isDebug = false;

	//==========================================================================================
	// Referencias
	//==========================================================================================
	private static string androidPage                       = "https://play.google.com/store/apps/details?id=br.com.norvaro.findstuff";
	private static string iosPage                           = "https://itunes.apple.com/us/app/find-stuff-have-fun-learn/id1127489295?l=pt&ls=1&mt=8";

	//==========================================================================================
	// Referencias post Rating
	//==========================================================================================

	public static bool AppRateActive                        = false;


	
	//==========================================================================================
	// PRIVATE properties
	//==========================================================================================
	static int _launchCount                                 = 0;
	static int _totalPlays                                  = 0;
	static bool initializedRate                             = false;
	static int _hoursBetweenPrompts;

	public static Delegates.Simple callbackClickRate;
	//==========================================================================================
	// OnShowAskReviewImmediately
	//==========================================================================================
	public static void OnShowAskReviewImmediately()
	{
		if (_isDebug) Debug.Log("OnShowAskReviewImmediately");

		if (HomeScreen.Instance != null)
		{	 
			AppRateActive = true;
			GameController.instance._popRate.OnShow();
		}
	}

	//==========================================================================================
	// onSetAskForReview
	//==========================================================================================
	public static void onSetAskForReview(int p_launchCount, int p_hoursToFirstPrompt, int p_hoursBetweenPrompts)
	{
		if (initializedRate == true) { return; }
		if (PlayerPrefs.GetInt("NeverShowAgain", 0) == 1){ return; }

		if (_isDebug) Debug.Log("onSetAskForReview");

		_launchCount = PlayerPrefs.GetInt("launchCount", 0);
		_launchCount += 1;
		PlayerPrefs.SetInt("launchCount", _launchCount);
		
		_hoursBetweenPrompts = p_hoursBetweenPrompts;
		
		if (_launchCount == 1)
		{
			DateTime hoursToPrompt = DateTime.Now;
			hoursToPrompt = hoursToPrompt.AddHours(p_hoursToFirstPrompt);
			string promptTicks = hoursToPrompt.Ticks.ToString("0");
			PlayerPrefs.SetString("hoursToPrompt", promptTicks);	
		}
		
		string hoursToPromptString = PlayerPrefs.GetString("hoursToPrompt", string.Empty);
		
		initializedRate = true;

		if (_launchCount == p_launchCount) 
		{
			if (_isDebug) Debug.Log("total Launch = " + _launchCount);
			OnShowAskReviewImmediately();
		}
		else
		{
			long savedPromptTicks = 0;
			if (hoursToPromptString != string.Empty && Int64.TryParse(hoursToPromptString, out savedPromptTicks) == true)
			if (PlayerPrefs.GetInt("hoursPromptedShow", 0) == 0)
			{
				DateTime hoursPrompted = new DateTime(savedPromptTicks);
				if (DateTime.Now >= hoursPrompted)
				{
					if (_isDebug) Debug.Log("Se passaram "+p_hoursToFirstPrompt+" horas desde o primeiro launch");
					PlayerPrefs.SetInt("hoursPromptedShow",1);
					OnShowAskReviewImmediately();
				}
			}
		}
	}

	//==========================================================================================
	// OnSetPlayTimesToShow
	//==========================================================================================
	public static void OnSetPlayTimesToShow(int totalPlaysTime = 0)
	{
		if (totalPlaysTime == 0) 										{ return; }
		if (PlayerPrefs.GetInt("NeverShowAgain", 0) == 1)				{ return; }

		_totalPlays += 1;

		if (_totalPlays == totalPlaysTime) 
		{
			if (_isDebug) Debug.Log("total plays = " + _totalPlays);
			OnShowAskReviewImmediately();
			_totalPlays = 0;
		}
	}

	//==========================================================================================
	// onSetToRateLater
	//==========================================================================================
	public static void OnSetToRateLater()
	{
		if (_isDebug) Debug.Log("OnSetToRateLater");
		DateTime hoursToPrompt = DateTime.Now;
		hoursToPrompt     = hoursToPrompt.AddHours(_hoursBetweenPrompts);
		string promptTicks = hoursToPrompt.Ticks.ToString("0");
		PlayerPrefs.SetString("hoursToPrompt", promptTicks);	
		PlayerPrefs.SetInt("hoursPromptedShow", 0);
	}


	//==========================================================================================
	void Update()
	{
		if (this.gameObject.activeInHierarchy && Input.GetKeyUp(KeyCode.Escape))
		{
			this.transform.Find("bg").Find("btnNotNow").GetComponent<SimpleButton>().onClick.Invoke();
		}
	}

	//==========================================================================================
	// OnClickRate
	//==========================================================================================
	public void OnClickRate()
	{
		PlayerPrefs.SetInt("NeverShowAgain",1);
		OnOpenURL();

		#if UNITY_ANDROID
		AnalyticsController.sendEvent("Rate_Yes");
		#endif

		OnClose();
	}

	//==========================================================================================
	// OnClickNo
	//==========================================================================================
	public void OnClickNo(Toggle toggleState)
	{
		AppRateActive = false;

		if (!toggleState.isOn)
		{
			OnClickRateLater();
		}
		else
		{
			if (_isDebug) Debug.Log("OnClickNo");
			AnalyticsController.sendEvent("Rate_NeverShowAgain");
			PlayerPrefs.SetInt("NeverShowAgain",1);
			OnClose();
		}
	}


	//==========================================================================================
	// OnClickRateLater
	//==========================================================================================
	public void OnClickRateLater()
	{
		AnalyticsController.sendEvent("Rate_Later");
		OnClose();
		OnSetToRateLater();
	}

	//==========================================================================================
	// OnOpenURL
	//==========================================================================================
	public static void OnOpenURL()
	{

		string link = string.Empty;
		link = androidPage;
#if UNITY_IPHONE
		link = iosPage;
#endif
		if (callbackClickRate != null) { callbackClickRate(); callbackClickRate = null; }

		NativeAppStore.OpenAppInStore();
	}
	
}
