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

	/// <summary>
	/// What both kinds of ad share: a load that needs an ad unit id, and a show that plays the ad once to its end.
	/// </summary>
	public class AdStandIn
	{
		bool loaded;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		protected void Load(string adUnitId)
		{
			loaded = !string.IsNullOrEmpty(adUnitId);
			if(!loaded && OnAdFailedToLoad != null)
			{
				AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs();
				args.Message = "No ad unit id";
				OnAdFailedToLoad(this, args);
			}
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
			Debug.Log(GetType().Name + " played");
			Played();
			if(OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
		}

		protected virtual void Played()
		{
		}
	}

	public class RewardBasedVideoAd : AdStandIn
	{
		internal static RewardBasedVideoAd instance;

		public event EventHandler<Reward> OnAdRewarded;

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
			Load(adUnitId);
		}

		protected override void Played()
		{
			if(OnAdRewarded != null)
			{
				OnAdRewarded(this, new Reward());
			}
		}
	}

	public class InterstitialAd : AdStandIn
	{
		readonly string adUnitId;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Load(adUnitId);
		}
	}
}
