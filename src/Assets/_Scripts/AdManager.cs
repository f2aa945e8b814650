using UnityEngine;
using System;
using Heyzap;

public static class AdManager  {

    public delegate void AdManagerDelegate();
    public static event AdManagerDelegate RewardedVideoSeenComplete;

    private static string heyzapPublisherId = "YOUR_HEYZAP_PUBLISHER_ID";

    // Used for Interstitial Ads
    private static HZInterstitialAd.AdDisplayListener interstialListener = delegate(string adState, string adTag) {
        if (adState.Equals("show")) {
            // Do something when the ad has been called to show.
        }
        if (adState.Equals("hide")) {
            // Do something when the ad has been hidden.
        }
        if (adState.Equals("click")) {
            // Do something when the ad has been clicked and our app is about to be taken to the ad's destination.
        }
        if (adState.Equals("failed")) {
            // Do something when the ad was attempted to be shown but was unavailable.
            Debug.Log("ad failed state= " + adState);
        }
        if (adState.Equals("available")) {
            Debug.Log("ad fetched= " + adState);
            if (Controller.canPlayStartingAd)
            {
                ShowInterstial();
                Controller.canPlayStartingAd = false;
            }
        }
        if (adState.Equals("fetched_failed")) {
            Debug.Log("ad fetch failed state= " + adState);
            // From here, you can either call another ad to be fetched or try again later.
        }
        if (adState.Equals("audio_starting")) {
            // If possible, pause game or stop audio
        }
        if (adState.Equals("audio_finished")) {
            // If possible, resume game or continue audio
        }
    };

    // Used for Incentivized Ads
    private static HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
    {
       if (adState.Equals("show"))
       {
           // Do something when the ad has been called to show.
       }
       if (adState.Equals("hide"))
       {
           // Do something when the ad has been hidden.
       }
       if (adState.Equals("click"))
       {
           // Do something when the ad has been clicked and our app is about to be taken to the ad's destination.
       }
       if (adState.Equals("failed"))
       {
           // Do something when the ad was attempted to be shown but was unavailable.
           Debug.Log("heyzap failed to load");
       }
       if (adState.Equals("available"))
       {
           // This is a great place to hide a "loading" screen or prepare to show your ad.
       }
       if (adState.Equals("fetched_failed"))
       {
           // From here, you can either call another ad to be fetched or try again later.
           Debug.Log("heyzap fetching failed");
       }
       if (adState.Equals("incentivized_result_complete"))
       {
           if(RewardedVideoSeenComplete != null)
           RewardedVideoSeenComplete();


           // Access granted. User has watched the advertisement.
       }
       if (adState.Equals("incentivized_result_incomplete"))
       {
           // Access denied, and the user should not be placated. They didn't watch the whole thing!
       }
    };

	////// For initial setup //////
	public static void Init(){
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            HeyzapAds.start(heyzapPublisherId, HeyzapAds.FLAG_NO_OPTIONS);
            HZIncentivizedAd.setDisplayListener(listener);
            HZInterstitialAd.setDisplayListener(interstialListener);
            CacheInterstial();
            CacheRewardedVideo();
        }
	}

    public static void RegisterRewardVideoCompletion(AdManagerDelegate del)
    {
        UnRegisterRewardVideoCompletion();
        RewardedVideoSeenComplete = del;
    }

    public static void UnRegisterRewardVideoCompletion()
    {
        if (RewardedVideoSeenComplete != null)
        {
            RewardedVideoSeenComplete = null;
        }
    }

    public static bool IsRewardedVideoAvailable()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            bool isReady = HZIncentivizedAd.isAvailable("default");
            if (!isReady)
            {
                CacheRewardedVideo();
            }
            return isReady;
        }
        return true;
    }

    public static bool ShowRewardedVideo()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (IsRewardedVideoAvailable())
            {
                HZIncentivizedAd.show("default");
                CacheRewardedVideo();
                return true;
            }
            return false;
        }
        return true;
    }

////// For caching ad content in the background //////
	public static void CacheRewardedVideo(){
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!HZIncentivizedAd.isAvailable("default"))
            {
                HZIncentivizedAd.fetch("default");
            }
        }
	}

	private static void CacheInterstial(){
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if(!Controller.isProVersion)
            HZInterstitialAd.fetch("default");
        }

     }

////// For showing ads //////
	public static void ShowInterstial(){
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if(!Controller.isProVersion)
            {
                Debug.Log("Ad Show Interstial");
                HZInterstitialAd.show("default");
                CacheInterstial();
            }
        }
	}
}
