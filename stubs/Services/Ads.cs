// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads that load at once and, when shown, open, reward (video) and close in one go.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    /// <summary>What both kinds of ad share: loading, and showing (open, watch, close).</summary>
    public class Ad
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        internal string adUnitId;
        internal string kind;
        internal bool loaded;

        internal void Loaded()
        {
            loaded = true;
            Debug.Log("[Ads] " + kind + " loaded (" + adUnitId + ")");
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        internal void FailedToLoad(string message)
        {
            if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = message });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[Ads] " + kind + " not loaded, nothing shown");
                return;
            }
            loaded = false;
            Debug.Log("[Ads] " + kind + " shown (" + adUnitId + ")");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            Watched();
            Debug.Log("[Ads] " + kind + " closed");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        internal virtual void Watched() { }
    }

    public class RewardBasedVideoAd : Ad
    {
        static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public RewardBasedVideoAd()
        {
            kind = "rewarded video";
        }

        public void LoadAd(AdRequest request, string unitId)
        {
            adUnitId = unitId;
            Loaded();
        }

        internal override void Watched()
        {
            if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
            Debug.Log("[Ads] rewarded video watched to the end");
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
        }
    }

    public class InterstitialAd : Ad
    {
        bool destroyed;

        public InterstitialAd(string unitId)
        {
            kind = "interstitial";
            adUnitId = unitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                Debug.Log("[Ads] interstitial destroyed, not loaded");
                FailedToLoad("ad destroyed");
                return;
            }
            Loaded();
        }

        public void Destroy()
        {
            loaded = false;
            destroyed = true;
            Debug.Log("[Ads] interstitial destroyed");
        }
    }
}
