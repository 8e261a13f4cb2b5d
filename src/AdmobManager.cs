/*
 * Keeps one ad manager alive across scene loads. Start subscribes to the shared rewarded-video
 * object and makes the first request for each ad. GameManager checks RewardedVideoIsLoaded before
 * showing. A finished video adds five turns to the current grid and opens a message.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

/// <summary>
/// Kept across scenes. Holds a rewarded video and an interstitial loaded, and loads each again once it closes.
/// </summary>
public class AdmobManager : MonoBehaviour
{
	public string rewardedVideoAdUnitId;
	public string interstitialAdUnitId;
	
	private RewardBasedVideoAd rewardBasedVideo;
	private InterstitialAd interstitial;
	
	private static AdmobManager admob_instance;
	
	public static AdmobManager instance
	{
		get{return admob_instance;}
	}
	
	void Awake ()
	{
		// A duplicate is marked too, but is destroyed just below, so the first manager keeps its
		// loaded ads.
		DontDestroyOnLoad(gameObject);
		
		if(admob_instance != null)
		{
			if(admob_instance != this)
			{
				Destroy (this.gameObject);
			}
			return;
		}
		else
		{
			admob_instance = this;
		}
	}
	
	void Start ()
	{
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdFailedToLoad += HandleAdFailedToLoad;
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		
		RequestRewardedVideo();
		RequestInterstitial();
	}
	
	void RequestRewardedVideo()
	{
		rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedVideoAdUnitId);
	}
	
	void RequestInterstitial()
	{
		// A new interstitial is made for each request, so the handlers are attached to the fresh
		// object.
		interstitial = new InterstitialAd(interstitialAdUnitId);
		interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;
		interstitial.OnAdClosed += HandleInterstitialClosed;
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}
	
	public bool RewardedVideoIsLoaded()
	{
		return rewardBasedVideo.IsLoaded();
	}
	
	public void ShowRewardedVideoAd()
	{
		rewardBasedVideo.Show();
	}
	
	public void ShowVideoAd()
	{
		if(interstitial.IsLoaded())
		{
			interstitial.Show();
		}
	}
	
	void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("Ad failed to load: " + args.Message);
	}
	
	/// <summary>
	/// The rewarded video tile's reward: five more moves.
	/// </summary>
	void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		// This needs GridManager.instance, so it only works with the in-game scene loaded.
		GridManager.instance.AddTurns(5);
		MessageManager.instance.ShowMessage("RewardedVideoTileAdReward", gameObject);
	}
	
	void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		RequestRewardedVideo();
	}
	
	void HandleInterstitialClosed(object sender, EventArgs args)
	{
		RequestInterstitial();
	}
}
