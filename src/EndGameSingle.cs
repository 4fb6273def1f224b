/*
 * Runs the single-player results screen. onShow stores the game type before activating the object,
 * and activation runs OnEnable, which updates the easy or hard best score, clears the labels and
 * starts animationRoutine. That coroutine credits coins, then on a timer compares the score with
 * the best for the selected pack, reports leaderboards, and counts up the score, earned coins and
 * total. It then decides whether to offer the rewarded-video button. The replay, back and video
 * handlers share the onReplay event and AdController.callbackFinishVideo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class EndGameSingle : MonoBehaviour 
{
	public Text currScore;
	public Text bestScore;
	public Text bestScoreType;
	public Text TotalCoins;
	public Text _earnedCoins;

	public Text _newRecord;

	[HideInInspector]
	public UnityEvent onReplay;

	GameType _type;

	int coinsEarned;
	
	public GameObject videoBtn;
	public GameObject videoAdBtn;
	public GameObject replayBtn;

	public GameObject bestFeedback;


	public GameObject coinFeedbackCreator;

	public Image _coinEarned;
	
	public void onShow(GameType p_type)
	{
		BGM.instance.SetState(BGM.State.Home);

		// _type must be set before SetActive(true), because OnEnable reads it to pick the
		// best-score key.
		_type = p_type;

		
		replayBtn.SetActive(GameController.instance.accessType !=  GameAccessType.Ads);

		gameObject.SetActive(true);
		videoBtn.SetActive(false);
		
		AdController.OnSetInterstitialPlayTimes(3);
		AdController.OnPreLoadBanners();

		coinFeedbackCreator.SetActive(false);
	}

	void OnEnable()
	{
		// Easy uses its own key; every other type, including Game, uses the hard key.
		string bestKey = _type==GameType.Easy? "bestSingleScoreEasy":"bestSingleScoreHard";
		
		int best = PlayerPrefs.GetInt(bestKey,0);
		bestFeedback.SetActive(false);
		_newRecord.gameObject.SetActive(false);
		
		// Only a strictly higher score replaces the stored best. For GameType.Game it is also sent
		// to the general leaderboard.
		if(ScoreManager.currScore>best)
		{
			best=ScoreManager.currScore;
			PlayerPrefs.SetInt(bestKey,best);

			if(_type == GameType.Game)
			{

				GameCenterController.onReportScore(ScoreManager.currScore, "LEADERBOARD_ID_GAME", "LEADERBOARD_ID_GAME");
			}
		}
		
		// Labels are cleared so values from the previous result don't show while the timed reveal
		// runs.
		currScore.text = string.Empty;
		bestScore.text = string.Empty;
		bestScoreType.text = string.Empty;
		TotalCoins.text = string.Empty;
		_earnedCoins.text = string.Empty;

		SoundManager.PlaySound("FS_Comemoracao_Simples", true);

		StartCoroutine(animationRoutine());

	}



	IEnumerator animationRoutine()
	{
		// Achievement checks run in parallel with the reveal timeline.
		StartCoroutine(checkAchieves());
		


		// Coins are credited at the start, before any waiting. For example, a score of 250 with a
		// 0.1 multiplier credits 25.
		coinsEarned = Mathf.RoundToInt(ScoreManager.currScore*GameController.instance.Global.CoinsMultiplier);
		CoinController.AddCoins(coinsEarned);


		yield return new WaitForSeconds(0.5f);

		// The per-pack best is keyed by GameMode.SELECTED_PACK plus "_typeBest", so it depends on
		// GameMode.OnInit having set the pack.
		int _gameTypeBest = PlayerPrefs.GetInt (GameMode.SELECTED_PACK + "_typeBest",0);
		bestScoreType.text = _gameTypeBest.ToString();
		

		yield return new WaitForSeconds(1f);



		if(ScoreManager.currScore>_gameTypeBest){
			_gameTypeBest=ScoreManager.currScore;
			PlayerPrefs.SetInt(GameMode.SELECTED_PACK + "_typeBest",_gameTypeBest);

			string _aki = string.Empty;
			// Each known pack maps to its own leaderboard id. Any other pack name leaves _aki
			// empty, and that empty string is still reported.
			switch (GameMode.SELECTED_PACK) {
			case "pack01":
				_aki = "LEADERBOARD_ID_PACK01";
				break;
			case "pack02":
				_aki = "LEADERBOARD_ID_PACK02";
				break;

			case "pack03":
				_aki = "LEADERBOARD_ID_PACK03";
				break;
			case "pack04":
				_aki = "LEADERBOARD_ID_PACK04";
				break;

			case "pack05":
				_aki = "LEADERBOARD_ID_PACK05";
				break;
			case "pack06":
				_aki = "LEADERBOARD_ID_PACK06";
				break;

			case "pack07":
			_aki = "LEADERBOARD_ID_PACK07";
				break;
			case "pack08":
			_aki = "LEADERBOARD_ID_PACK08";
				break;

			case "pack09":
			_aki = "LEADERBOARD_ID_PACK09";
				break;
			case "pack10":
			_aki = "LEADERBOARD_ID_PACK10";
				break;

			case "pack11":
			_aki = "LEADERBOARD_ID_PACK11";
				break;
			case "pack12":
			_aki = "LEADERBOARD_ID_PACK12";
				break;

			case "pack13":
				_aki = "LEADERBOARD_ID_PACK13";
				break;
			}
			GameCenterController.onReportScore(ScoreManager.currScore, _aki, _aki);

			bestFeedback.SetActive(true);
			// The record badge starts at scale zero and grows in over 0.5 s.
			bestFeedback.transform.localScale=Vector3.zero;
			
			_newRecord.gameObject.SetActive(true);
			NightTweenParams ntp = new NightTweenParams();
			ntp.Ease(NightTween.EaseType.ElasticEaseIn);
			ntp.Property(NTPropType.transformLocalScale,Vector3.one);
			NightTween.Create(bestFeedback,0.5f,ntp);
		}

		// Both best-score writes are flushed to disk here.
		PlayerPrefs.Save();
		
		
		StartCoroutine(ScoreManager.onAddNumericScore(ScoreManager.currScore, currScore, 1f));
		SoundManager.PlaySound("FS_Pontuacao_Total_Loop", true, true);
		
		// Timeline from here: coin effect on after 0.7 s, score sound stopped 0.3 s later, earned
		// coins counted 0.7 s after that, and the total counted after one more second.
		yield return new WaitForSeconds(0.7f);
		coinFeedbackCreator.SetActive(true);

		yield return new WaitForSeconds(0.3f);

		SoundManager.StopSound("FS_Pontuacao_Total_Loop");

		yield return new WaitForSeconds(0.7f);


		StartCoroutine(ScoreManager.onAddNumericScore(coinsEarned, _earnedCoins, 1f));
		
		yield return new WaitForSeconds(1f);
		SoundManager.PlaySound("FS_Moedas_Ganhas_Loop",true);

		// MY_COINS already includes this round's coins, credited at the start of the routine.
		StartCoroutine(ScoreManager.onAddNumericScore(CoinController.MY_COINS, TotalCoins, 1f));

		// The rewarded-video offer is made only for GameType.Game.
		if(_type == GameType.Game)
		{


			AnalyticsController.sendEvent("EndGameSinglePlayer",new AParameter("Ad Carregada",AdController.canShowVideo?"true":"false"));
			if(!AdController.canShowVideo)
			{
				videoBtn.SetActive(false);
			}
			else
			{
				videoBtn.SetActive(MinScoreToShowAD());

			}
		}

		// The coin effect is turned off in the same frame the routine ends.
		coinFeedbackCreator.SetActive(false);

	}
	public bool MinScoreToShowAD()
	{
		// This always returns true, so the video button depends only on ad availability.
		bool resp = true;
		return resp;

	}

	/// <summary>
	/// Thresholds are checked from highest to lowest, 0.2 s apart, and every one met is reported.
	/// For example, 12000 reports the 10000 and 5000 achievements.
	/// </summary>
	IEnumerator checkAchieves()
	{
		if(ScoreManager.currScore >= 20000)
		{
			GameCenterController.onReportAchievement("ACHIEVEMENT_ID_SCORE_20000");
		}
		
		yield return new WaitForSeconds(0.2f);
		
		if(ScoreManager.currScore >= 10000)
		{
			GameCenterController.onReportAchievement("ACHIEVEMENT_ID_SCORE_10000");
		}
		
		yield return new WaitForSeconds(0.2f);
		
		if(ScoreManager.currScore >= 5000)
		{
			GameCenterController.onReportAchievement("ACHIEVEMENT_ID_SCORE_5000");
		}
		
	}

	public void OnClickReplay()
	{
		// If any pack in use is now locked, the player goes home instead of replaying. Listeners
		// are cleared on every path, so subscribers must register again.
		Packs[] packs = GameController.instance.packsInUse.ToArray();
		
		for(int i=0;i<packs.Length;i++)
		{
			if(packs[i].UpdateIsLockedState())
			{
				AnalyticsController.sendEvent("EndGameSinglePlayer_play_again_expired");
				
				GameController.instance.onAddScreen(gameObject,GameController.instance.homeScreen);
				onReplay.RemoveAllListeners();
				return;
			}
		}
		AnalyticsController.sendEvent("EndGameSinglePlayer_play_again");

		onReplay.Invoke();
		onReplay.RemoveAllListeners();
	}

	public void OnClickReplayAds()
	{
		AnalyticsController.sendEvent("EndGameSinglePlayer_play_again_watchAds");
		AdController.callbackFinishVideo = new Delegates.Simple(callbackVideoSuccessPlayAgain);
		AdController.OnShowVideoAd();
	}

	void OnDisable()
	{
		SoundManager.StopSound ("FS_Comemoracao_Simples");
		SoundManager.StopSound ("FS_Pontuacao_Total_Loop");
		SoundManager.StopSound("FS_Pontuacao_Total_Loop");
		SoundManager.StopSound ("FS_Moedas_Ganhas_Loop");
	}

	public void OnBack()
	{
		coinFeedbackCreator.SetActive(false);

		AnalyticsController.sendEvent("EndGameSinglePlayer_leave");

		GameController.instance.onAddScreen(gameObject,GameController.instance.homeScreen);
		onReplay.RemoveAllListeners();
	}

	public void OnWatchVideo()
	{
		AnalyticsController.sendEvent("EndGameSinglePlayer_OnWatchVideo");

		videoBtn.SetActive(false);
		AdController.callbackFinishVideo = new Delegates.Simple(callbackVideoSuccess);
		AdController.OnShowVideoAd();
		
	}	
	
	void callbackVideoSuccess()
	{
		AnalyticsController.sendEvent("EndGameSinglePlayer_OnWatchVideo_End");

		// The total from before the reward is captured so the counter can animate from it.
		int lastCoinTotal = CoinController.MY_COINS;


		CoinController.AddCoins(coinsEarned);

		// After the reward, the earned-coin label shows double the round's amount.
		StartCoroutine(ScoreManager.onAddNumericScore(2*coinsEarned, _earnedCoins, 1f));

		StartCoroutine(ScoreManager.onAddNumericScore(lastCoinTotal,coinsEarned , TotalCoins, 1f));

		// A sound failure is ignored so the reward callback completes.
		try{
			SoundManager.PlaySound("FS_Moedas_Ganhas_Loop",true,1);
		}
		catch
		{}
	}

	void callbackVideoSuccessPlayAgain()
	{
		AnalyticsController.sendEvent("EndGameSinglePlayer_play_again_watchAds_End");

		StartCoroutine (timeoutReplayViaAd());
	}

	IEnumerator timeoutReplayViaAd()
	{
		// Replay fires 0.5 s after the ad-finished callback, and listeners are then cleared.
		yield return new WaitForSeconds (0.5f);
		onReplay.Invoke();
		onReplay.RemoveAllListeners();
	}
}
