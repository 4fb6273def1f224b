/*
 * Runs the two-player results screen once a match ends. onInit is the entry point: it stores both
 * scores, starts the score and coin counters, credits the coins, sets the ad and replay buttons,
 * and picks victory or defeat Spine loops for each side. setBallSize then chains scale tweens on
 * the two balls. Update fades each ball with its scale, and the last tween step shows the winner's
 * trophy, the party effect, the coin burst and the sound. The replay, back and video handlers all
 * go through the shared onReplay event, or through AdController.callbackFinishVideo for rewarded
 * videos.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using Spine.Unity;
using Spine;

public class EndGameMulti : MonoBehaviour 
{
	public Text scoreA;
	public Text scoreB;
	public Text TotalCoins;
	public Text _earnedCoins;

	[HideInInspector]
	public UnityEvent onReplay;

	public Transform ballA;
	public Transform ballB;

	public Image ballAImg;
	public Image ballBImg;

	int coinsEarned;
	int pointsA;
	int pointsB;

	public GameObject videoBtn;
	public GameObject videoAdBtn;
	public GameObject replayBtn;
	public GameObject trophyA;
	public GameObject trophyB;
	public GameObject party;

	[SpineAnimation]
	public string Victory;
	[SpineAnimation]
	public string Defeat;

	public SkeletonGraphic skeletonAnimationP1;
	public SkeletonGraphic skeletonAnimationP2;

	public Spine.AnimationState spineAnimationStateP1;
	public Spine.AnimationState spineAnimationStateP2;

	public Skeleton skeletonP1;
	public Skeleton skeletonP2;


	public GameObject coinFeedbackCreatorA;
	public GameObject coinFeedbackCreatorB;

	public int minScoreToShowAd;
	bool[] trophyState =new bool[2];

	void Update()
	{
		// Alpha follows the ball's x scale, so a ball at scale 0 is fully transparent and fades in
		// as the tweens grow it.
		ballAImg.color = new Color(ballAImg.color.r,ballAImg.color.g,ballAImg.color.b,ballA.localScale.x);
		ballBImg.color = new Color(ballBImg.color.r,ballBImg.color.g,ballBImg.color.b,ballB.localScale.x);
	}

	public void onInit(int a, int b)
	{
		BGM.instance.SetState(BGM.State.Home);

		pointsA=a;
		pointsB=b;
		gameObject.SetActive(true);

			// Both counters get the same upper bound, max(a,b), and the same 1.8 s duration, so
			// they finish together.
			StartCoroutine(ScoreManager.onRandomNumericScore(0,Mathf.Max(a,b),a, scoreA, 1.8f));
			StartCoroutine(ScoreManager.onRandomNumericScore(0,Mathf.Max(a,b),b, scoreB, 1.8f));
			
		setBallSize();


		// Replay is hidden when the access type is Ads.
		replayBtn.SetActive(GameController.instance.accessType != GameAccessType.Ads);


		AnalyticsController.sendEvent("EndGameMultiplayer",new AParameter ("Ad Carregada",AdController.canShowVideo?"true":"false"));
		// The video button appears only when an ad is loaded and the combined score reaches
		// minScoreToShowAd.
		if(!AdController.canShowVideo)
		{
			videoBtn.SetActive(false);
		}
		else
		{	videoBtn.SetActive(pointsA+pointsB>=minScoreToShowAd);
		}
		
		AdController.OnSetInterstitialPlayTimes(3);
		AdController.OnPreLoadBanners();

		int maxPoints=(a>b)?a:b;

		// Coins are based on the higher score only. For example, 37 points with a multiplier of
		// 0.3 gives 11.1, which rounds to 11.
		coinsEarned = Mathf.RoundToInt(maxPoints*GameController.instance.Global.CoinsMultiplier);
		
		// Coins are credited before TotalCoins starts animating, so the counter targets the new
		// total.
		CoinController.AddCoins(coinsEarned);
		
		StartCoroutine(ScoreManager.onAddNumericScore(coinsEarned, _earnedCoins, 1f,"00"));
		StartCoroutine(ScoreManager.onAddNumericScore(CoinController.MY_COINS, TotalCoins, 1f,"0000"));


		// Animation states and skeletons are fetched again on each init, so the SetAnimation calls
		// below act on the current SkeletonGraphic instances.
		spineAnimationStateP1 = skeletonAnimationP1.AnimationState;
		skeletonP1 = skeletonAnimationP1.Skeleton;
		spineAnimationStateP2 = skeletonAnimationP2.AnimationState;
		skeletonP2 = skeletonAnimationP2.Skeleton;

		// Trophies and the party effect stay hidden here; the last step of the ball tween chain
		// turns on the winner's ones.
		trophyA.SetActive(false);
		trophyB.SetActive(false);
		party.SetActive(false);


		if(a>b)
		{
			trophyState[0]=true;
			trophyState[1]=false;

			spineAnimationStateP1.SetAnimation(0,Victory, true);
			spineAnimationStateP2.SetAnimation(0,Defeat, true);

			// The party effect is turned 180 degrees toward player A when A wins and set to 0 when
			// B wins. On a draw it keeps its last rotation, and since no trophyState is set it is
			// never shown.
			party.transform.localEulerAngles=Vector3.forward*180;
		}
		else if(b>a)
		{
			trophyState[0]=false;
			trophyState[1]=true;

			spineAnimationStateP2.SetAnimation(0,Victory, true);
			spineAnimationStateP1.SetAnimation(0,Defeat, true);

			party.transform.localEulerAngles=Vector3.forward*0;

		}

		else
		{
			trophyState[0]=false;
			trophyState[1]=false;

			// On a draw both sides loop the Defeat animation.
			spineAnimationStateP2.SetAnimation(0,Defeat, true);
			spineAnimationStateP1.SetAnimation(0,Defeat, true);
		}
	}

	public void OnClickReplay()
	{
		// If any pack in use reports itself locked, the player goes back home instead of
		// replaying. Listeners are cleared on either path, so callers must subscribe again before
		// every result screen.
		Packs[] packs = GameController.instance.packsInUse.ToArray();

		for(int i=0;i<packs.Length;i++)
		{
			if(packs[i].UpdateIsLockedState())
			{
				AnalyticsController.sendEvent("EndGameMultiplayer_play_again_expired");
				GameController.instance.onAddScreen(gameObject,GameController.instance.homeScreen);
				onReplay.RemoveAllListeners();
				return;
			}
		}

		onReplay.Invoke();
		onReplay.RemoveAllListeners();
	}

	public void OnClickReplayAds()
	{
		AnalyticsController.sendEvent("EndGameMultiplayer_play_again_watchAds");

		// The finished-video callback is stored on AdController before the ad is shown, so the ad
		// can invoke it when it completes.
		AdController.callbackFinishVideo = new Delegates.Simple(callbackVideoSuccessPlayAgain);
		AdController.OnShowVideoAd();
	}

	void callbackVideoSuccessPlayAgain()
	{
		AnalyticsController.sendEvent("EndGameMultiplayer_play_again_watchAds_End");

		StartCoroutine (timeoutReplayViaAd());
	}

	IEnumerator timeoutReplayViaAd()
	{
		// Replay fires 0.5 s after the ad callback, not immediately.
		yield return new WaitForSeconds (0.5f);
		onReplay.Invoke();
		onReplay.RemoveAllListeners();
	}
	
	public void OnBack()
	{
		AnalyticsController.sendEvent("EndGameMultiplayer_leave");

		GameController.instance.onAddScreen(gameObject,GameController.instance.homeScreen);
		onReplay.RemoveAllListeners();
	}

	void setBallSize()
	{
		ballA.localScale = Vector3.zero;
		ballB.localScale = Vector3.zero;

		GameObject[] balls = new GameObject[]{ballA.gameObject,ballB.gameObject};
		GameObject[] trophy = new GameObject[]{trophyA,trophyB};
		Text[] scores = new Text[]{scoreA,scoreB};

		// Each ball's final size is its share of the total points, clamped to 0.2..0.8. For
		// example, 30 to 10 gives 0.75 and 0.25, and 50 to 0 gives 0.8 and 0.2. With no points,
		// both stay at 0.5.
		int totalPoints = pointsA + pointsB;
		int[] points = new int[]{pointsA,pointsB};

		float[] normalized = new float[]{0.5f,0.5f};

		if(totalPoints>0)
		{	
			normalized[1] = Mathf.Clamp(((float)pointsB/(float)totalPoints),0.2f,0.8f);
			normalized[0] = Mathf.Clamp(((float)pointsA/(float)totalPoints),0.2f,0.8f);
		}

		for(int i=0; i < balls.Length;i++)
		{
			// index is copied per iteration so each nested callback captures its own ball.
			int index=i;

			// Four pulses (0.6 s to 0.3, then 0.4 s each to 0.28, 0.3 and 0.28) run before a 1.2 s
			// elastic tween to the share-based size.
			setBallSizeAnimation(balls[index],0.6f,0.3f,NightTween.EaseType.SineEaseInOut, delegate() 
			{
				setBallSizeAnimation(balls[index],0.4f,0.28f,NightTween.EaseType.SineEaseInOut, delegate() 
				{
					setBallSizeAnimation(balls[index],0.4f,0.3f,NightTween.EaseType.SineEaseInOut, delegate() 
					{
						setBallSizeAnimation(balls[index],0.4f,0.28f,NightTween.EaseType.SineEaseInOut, delegate() 
						{
							setBallSizeAnimation(balls[index],1.2f,normalized[index],NightTween.EaseType.ElasticEaseInOut);

							// Only the winner's index passes this check, so this block runs at
							// most once per match.
							if(trophyState[index])
							{
								trophy[index].SetActive(true);
								trophy[index].transform.localScale = Vector3.zero;
								party.SetActive(true);
								// The trophy grows from zero after a 1 s delay, and the end sound
								// is delayed by the same amount.
								NightTween.Create(trophy[index],0.8f,NightTweenParams.New.Delay(1f).Property(NTPropType.transformLocalScale,Vector3.one).Ease(NightTween.EaseType.ElasticEaseOut));
								Invoke("playEndSound",1f);
								if(pointsA > pointsB)
								{
									coinFeedbackCreatorA.GetComponent<SpriteParticleTarget>()._qttParticles=10;
									coinFeedbackCreatorA.SetActive(true);
								}
								else if(pointsB > pointsA)
								{
									coinFeedbackCreatorB.GetComponent<SpriteParticleTarget>()._qttParticles=10;
									coinFeedbackCreatorB.SetActive(true);
								}
								// Both coin emitters are switched off 2 s later by method-name
								// Invoke, so renaming that method breaks this call.
								Invoke("turnoffCoinCreator",2f);
							}
						});
					});
				});
			});
		}

	}
	void playEndSound()
	{
		SoundManager.PlaySound("FS_Comemoracao_PvP",true);
		SoundManager.PlaySound ("FS_Vinheta_Comemoracao", true, 0.6f);
	}
	/// <summary>
	/// Celebration sounds stop when the screen is hidden.
	/// </summary>
	void OnDisable()
	{
		SoundManager.StopSound("FS_Comemoracao_PvP");
		SoundManager.StopSound ("FS_Vinheta_Comemoracao");
	}

	void turnoffCoinCreator()
	{
		coinFeedbackCreatorA.SetActive(false);
		coinFeedbackCreatorB.SetActive(false);
	}

	public void setBallSizeAnimation(GameObject target, float time, float endSize, NightTween.EaseType ease,NightTweenParams.TweenCallback callback = null)
	{
		NightTweenParams ntp = NightTweenParams.New.Property(NTPropType.transformLocalScale,Vector3.one*endSize).Ease(ease);

		// A callback is attached only when one is given; the last ball step passes none.
		if(callback!=null)
		{
			ntp=ntp.OnFinish(callback);
		}

		NightTween.Create(target,time,ntp);

	}

	public void OnWatchVideo()
	{
		AnalyticsController.sendEvent("EndGameMultiplayer_OnWatchVideo");

		videoBtn.SetActive(false);
		AdController.callbackFinishVideo = new Delegates.Simple(callbackVideoSuccess);
		AdController.OnShowVideoAd();

	}	
	
	void callbackVideoSuccess()
	{

		AnalyticsController.sendEvent("EndGameMultiplayer_OnWatchVideo_End");

		int lastCoinTotal = CoinController.MY_COINS;


		CoinController.AddCoins(coinsEarned);

		// After the reward, the earned-coin label shows twice the match amount, and the same
		// amount is credited a second time.
		StartCoroutine(ScoreManager.onAddNumericScore(2*coinsEarned, _earnedCoins, 1f,"00"));


		// The total counter is given the total from before the reward together with the amount
		// just added.
		StartCoroutine(ScoreManager.onAddNumericScore(lastCoinTotal,coinsEarned , TotalCoins, 1f));

		// Errors from playing the sound are swallowed so the reward display still runs.
		try{
			SoundManager.PlaySound("FS_Moedas_Ganhas_Loop",true,1);
		}catch{}
		
	}

}
