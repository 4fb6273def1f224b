/*
 * Wraps the mobile ads SDK in static state: Init subscribes once to the shared rewarded-video
 * instance, the request methods load a rewarded video and an interstitial, and the show methods
 * display whichever is loaded. The same handlers serve both ad kinds and tell them apart by
 * comparing the sender with the rewarded-video instance. Opening an ad calls the game controller's
 * focus handler with false and closing calls it with true, then a closed interstitial is discarded
 * and both kinds are requested again.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdController : MonoBehaviour
{
    /// <summary>
    /// Set by callers before showing a rewarded video; it runs once when the reward arrives and is
    /// then cleared, so a later reward does not repeat it.
    /// </summary>
    public static Delegates.Simple callbackFinishVideo = null;

    public static InterstitialAd interstitial;

    public static RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// True from the rewarded video's load event until it closes; while true, OnRequestVideoAd
    /// skips loading another.
    /// </summary>
    private static bool videoWatchedLoaded;

    /// <summary>
    /// Guards onConfig so repeated Init calls do not add the handlers to the shared instance more
    /// than once.
    /// </summary>
    private static bool registeredCallbacks;

    private static int _totalPlays;


    /// <summary>
    /// Reads rewardBasedVideo, which only Init assigns, so Init has to run first.
    /// </summary>
    public static bool canShowVideo
    {
        get
        {
            return rewardBasedVideo.IsLoaded();
        }
    }

    public static bool canShowInterstitial
    {
        get
        {
            return interstitial.IsLoaded();
        }

    }


    private static void onConfig()
    {
        if (!registeredCallbacks)
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            rewardBasedVideo.OnAdLoaded += OnAdAvailable;
            rewardBasedVideo.OnAdStarted += OnAdStarted;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded; 
            rewardBasedVideo.OnAdClosed += OnAdFinished; 

            registeredCallbacks = true;
        }

    }

    public static void OnAdAvailable(object sender, EventArgs args)
    {
        // Interstitial loads reach this handler too; anything not sent by the rewarded-video
        // instance is treated as an interstitial.
        if (sender == RewardBasedVideoAd.Instance)
        {
            MonoBehaviour.print("RewardBasedVideoAd event received.");
            videoWatchedLoaded = true;
        }
        else
        {
            MonoBehaviour.print("Interstitial event received.");

        }

    }

    public static void OnAdNotAvailable(object sender, AdFailedToLoadEventArgs args)
    {
        if (sender == RewardBasedVideoAd.Instance)
        {
            print("RewardBasedVideoAd Failed to load: " + args.Message);
        }
        else
        {
            print("Interstitial Failed to load: " + args.Message);

        }

    }

    public static void Init()
    {
        Debug.Log("Inicializando ADs");

        onConfig();
    }

    public static void OnRequestVideoAd()
    {
        Debug.Log("OnRequestVideoAd");

        string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

        if (!videoWatchedLoaded)
        {
            rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
        }

    }

    public static void OnShowVideoAd()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            Debug.Log("show video");
            rewardBasedVideo.Show();
        }
    }

    public static void OnRequestInterstitialAd()
    {
        Debug.Log("OnRequestInterstitialAd");

        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // A fresh interstitial object is built and wired only when none exists, which happens at
        // first use and after OnAdFinished destroys a closed one.
        if (interstitial == null)
        {
            interstitial = new InterstitialAd(adUnitId);
            interstitial.OnAdLoaded += OnAdAvailable;
            interstitial.OnAdFailedToLoad += OnAdNotAvailable;
            interstitial.OnAdOpening += OnAdStarted;
            interstitial.OnAdClosed += OnAdFinished;
        }

        if (!interstitial.IsLoaded())
        {
            interstitial.LoadAd(CreateAdRequest());  
        }
    }

    public static AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
                .AddTestDevice(AdRequest.TestDeviceSimulator)
                .AddTestDevice("3861DC122837FB5F")
                .AddTestDevice("A725212B9D5F8FED")
                .AddTestDevice("5C463E2FF6A2CCE9")
                .Build();
    }

    public static void OnShowInterstitialAd()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }


    private static void OnAdStarted(object sender, EventArgs args)
    {
        // Reports lost focus while the ad covers the screen; OnAdFinished reports it back.
        GameController.instance.OnApplicationFocus(false);
        if (sender == RewardBasedVideoAd.Instance)
        {
            MonoBehaviour.print("RewardBasedVideoAd ad Started.");

        }
        else
        {
            MonoBehaviour.print("Interstitial ad Started.");

        }
       

    }

    public static void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
       
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "User rewarded with: " + amount.ToString() + " " + type);
        if (callbackFinishVideo != null)
        {
            callbackFinishVideo();
            callbackFinishVideo = null;
        }
    }

    private static void OnAdFinished(object sender, EventArgs args)
    {

        GameController.instance.OnApplicationFocus(true);
        if (sender == RewardBasedVideoAd.Instance)
        {
            MonoBehaviour.print("RewardBasedVideoAd close Ad.");
            videoWatchedLoaded = false;

        }
        else
        {
            // A shown interstitial is destroyed and released so the next OnRequestInterstitialAd
            // builds and loads a new one.
            interstitial.Destroy();
            interstitial = null;
            MonoBehaviour.print("Interstitial close Ad.");
        }

        // Preloads replacements at once; each request skips a kind that is already loaded.
        OnPreLoadBanners();
    }

    public static void OnPreLoadBanners()
    {
        OnRequestInterstitialAd();
        OnRequestVideoAd();
    }

    public static void OnSetInterstitialPlayTimes(int totalPlaysTime = 0)
    {

        // Players with the purchase flag at 1 or more never reach the counter below.
        if(PlayerPrefs.GetInt("hasBuyAnything", 0) >= 1) {
            return;
        }
        _totalPlays++;

        // With totalPlaysTime 3 the first two calls only count and the third tries to show; the
        // default 0 triggers on every call, and the counter resets even when nothing was loaded to
        // show.
        if(_totalPlays >= totalPlaysTime)
        {
            OnShowInterstitialAd();
            _totalPlays = 0;
        }
    }
}
