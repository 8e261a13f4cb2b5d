// Stand-in for the Google Mobile Ads plugin and its ad service: an ad with a unit id loads at once, a shown rewarded
// video plays to its end. The plugin's EventArgs classes are the ones in src/GoogleMobileAds/Api.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class CustomNativeTemplateAd
	{
	}

	public class RewardBasedVideoAd
	{
		internal static RewardBasedVideoAd instance;
		bool loaded;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new RewardBasedVideoAd();
				}
				return instance;
			}
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			loaded = InterstitialAd.Load(this, adUnitId, OnAdFailedToLoad);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if(!loaded)
			{
				return;
			}
			loaded = false;
			Debug.Log("Rewarded video played");
			if(OnAdRewarded != null)
			{
				OnAdRewarded(this, new Reward());
			}
			if(OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		internal static bool Load(object ad, string adUnitId, EventHandler<AdFailedToLoadEventArgs> failed)
		{
			if(!string.IsNullOrEmpty(adUnitId))
			{
				return true;
			}
			if(failed != null)
			{
				AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs();
				args.Message = "No ad unit id";
				failed(ad, args);
			}
			return false;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = Load(this, adUnitId, OnAdFailedToLoad);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if(!loaded)
			{
				return;
			}
			loaded = false;
			Debug.Log("Interstitial video played");
			if(OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
		}
	}
}
