// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads that load at once and, when shown, open, reward (video) and close in one go.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public List<string> testDevices = new List<string>();

        public class Builder
        {
            List<string> testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                AdRequest request = new AdRequest();
                request.testDevices.AddRange(testDevices);
                return request;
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

    public class RewardBasedVideoAd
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

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public string adUnitId;
        bool loaded;

        public void LoadAd(AdRequest request, string unitId)
        {
            adUnitId = unitId;
            loaded = true;
            Debug.Log("[Ads] rewarded video loaded (" + unitId + ")");
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[Ads] rewarded video not loaded, nothing shown");
                return;
            }
            loaded = false;
            Debug.Log("[Ads] rewarded video shown (" + adUnitId + ")");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
            Debug.Log("[Ads] rewarded video watched to the end");
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
            Debug.Log("[Ads] rewarded video closed");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public string adUnitId;
        bool loaded;
        bool destroyed;

        public InterstitialAd(string unitId)
        {
            adUnitId = unitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                Debug.Log("[Ads] interstitial destroyed, not loaded");
                if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "ad destroyed" });
                return;
            }
            loaded = true;
            Debug.Log("[Ads] interstitial loaded (" + adUnitId + ")");
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[Ads] interstitial not loaded, nothing shown");
                return;
            }
            loaded = false;
            Debug.Log("[Ads] interstitial shown (" + adUnitId + ")");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            Debug.Log("[Ads] interstitial closed");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
            destroyed = true;
            Debug.Log("[Ads] interstitial destroyed");
        }
    }
}
