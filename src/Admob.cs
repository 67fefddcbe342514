/*
 * Wraps the Fyber SDK for a Unity scene: it starts the SDK, requests interstitial and rewarded
 * video ads, and shows whichever one is cached. SDK callbacks store or clear one cached Ad per
 * format, so the request methods only ask when nothing is cached and the show methods start the
 * cached ad and then drop it. When a rewarded video closes, its result message raises
 * OnRewardCompleted or OnRewardClosed. A flag lets only one of those fire per playback. Start must
 * run before any request method because it creates both requesters.
 */
using UnityEngine;
using System;
using FyberPlugin;

public class Admob : MonoBehaviour {
	public EventHandler<System.EventArgs> OnRewardCompleted;
	public EventHandler<System.EventArgs> OnRewardClosed;
	private InterstitialRequester interstitialRequester;
	private Ad interstitialAd;
	private RewardedVideoRequester rewardedVideoRequester;
	private Ad rewardedVideoAd;
	/// <summary>
	/// Set to false when a rewarded video starts and to true after the first close result, so at
	/// most one reward event is raised per playback.
	/// </summary>
	bool isRewardCompleted = false;

	void Start() {
        User.SetGdprConsent (false);
		
        Debug.Log("Fyber Init");
        // Handlers are subscribed before the SDK starts and before any request is made.
        OnEnable();
		Fyber.With ("YOUR APPID")
			.WithSecurityToken ("YOUR API KEY")
			.Start ();
		interstitialRequester = InterstitialRequester.Create ();
		rewardedVideoRequester = RewardedVideoRequester.Create().NotifyUserOnCompletion(false);
	}

	private void OnEnable () {
        // Start calls this again, so the earlier subscription goes first.
        OnDisable ();
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.AdStarted += OnAdStarted;
        FyberCallback.AdFinished += OnAdFinished;
	}

    private void OnDisable()
    {        
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;
    }

    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        Debug.Log("Fyber Msg " + message);
    }

    private void OnAdAvailable(Ad ad)
	{
        Debug.Log("Fyber OnAdAvailable " + ad.AdFormat);
		switch (ad.AdFormat)
		{
		case AdFormat.INTERSTITIAL:
			// A newly available ad replaces the cached one of its format; other formats are
			// ignored.
			interstitialAd = ad;
			break;
		case AdFormat.REWARDED_VIDEO:
			rewardedVideoAd = ad;
			break;
		}
	}

	private void OnAdNotAvailable(AdFormat adFormat)
	{
        Debug.Log("Fyber OnAdNotAvailable " + adFormat);
        switch (adFormat) {
		case AdFormat.INTERSTITIAL:
			interstitialAd = null;
			break;
		case AdFormat.REWARDED_VIDEO:
			rewardedVideoAd = null;
			break;
		}
	}

	private void OnRequestFail(RequestError error)
	{
		Debug.Log("OnRequestError: " + error.Description);
	}

	public void RequestBanner () {
	}

	public void bannerVisisble (bool status) {
	}

	public void RequestInterstitial () {
        Debug.Log("Fyber RequestInterstitial");

        if (interstitialAd == null)
        {
            interstitialRequester.Request();
        }
	}

	public void showInterstitialAd () {
        Debug.Log("Fyber InterstitialState " + interstitialAd);

		if (interstitialAd != null) {            
            interstitialAd.Start();
			// Cleared right after Start so the same ad is not started twice; the next call falls
			// through to a new request.
			interstitialAd = null;
		} else {
			RequestInterstitial ();
		}
	}

	public void RequestRewardVideo () {
        if (rewardedVideoAd == null)
        {
            rewardedVideoRequester.Request();
        }
    }

    /// <summary>
    /// Does nothing when no video is cached, so callers can check isRewardVideoAvailable first.
    /// </summary>
    public void showRewardVideo()
    {        
        if (rewardedVideoAd != null)
        {
            rewardedVideoAd.Start();
            rewardedVideoAd = null;
           
        }
    }

    public bool isRewardVideoAvailable() {
		return (rewardedVideoAd != null);
	}
        
    private void OnAdStarted(Ad ad)
    {
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO) {
            // The cache is cleared here as well as in showRewardVideo, so a started video is never
            // reported as available.
            rewardedVideoAd = null;
            isRewardCompleted = false;
        }
    }

    private void OnAdFinished(AdResult result)
	{
		if (result.AdFormat == AdFormat.REWARDED_VIDEO)
		{
			Debug.Log("Rewarded video closed with result: " + result.Status + " and message: " + result.Message);

			// Only "CLOSE_FINISHED" and "CLOSE_ABORTED" raise an event and set the flag. "ERROR"
			// and any other message leave both untouched.
			switch (result.Message)
			{
			case ("CLOSE_FINISHED"):
				if (!isRewardCompleted)
					OnRewardCompleted (null, null);
				isRewardCompleted = true;
                    break;
			case ("CLOSE_ABORTED"):
				if (!isRewardCompleted)
					OnRewardClosed (null, null);
				isRewardCompleted = true;	
				break;
		    case ("ERROR"):
                
                    break;
                    
            }
             
		}
	}

}
