/*
 * Initializes the ads SDK once in Start and shows rewarded videos, granting diamonds only for a
 * fully watched ad. Start checks, in order, for a missing game ID, an unsupported platform and an
 * SDK that is already initialized before calling Initialize. RequestShowRewardedAd only raises the
 * ShowVideoAd message. ShowRewardedAd shows the ad for zoneId and sends the outcome to
 * HandleShowResult, which logs each result to analytics.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{

	[SerializeField]
	string gameId;
	[SerializeField]
	bool enableTestMode;
	public string zoneId;

	// Use this for initialization
	void Start ()
	{
		if(string.IsNullOrEmpty(this.gameId))
		{
			Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
		}
		else if (!Advertisement.isSupported)
		{
			Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
		}
		else if (Advertisement.isInitialized)
		{
			Debug.Log("Unity Ads is already initialized.");
		}
		else
		{
			Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.",
			                        this.gameId,
			                        this.enableTestMode ? "enabled" : "disabled"));
			Advertisement.Initialize(this.gameId,this.enableTestMode);
		}
	}


	public void RequestShowRewardedAd()
	{
		MessageManager.instance.ShowMessage ("ShowVideoAd" , this.gameObject);
	}

	public void ShowRewardedAd()
	{
		ShowOptions options = new ShowOptions();
		// The outcome arrives later through this callback, not as a return value of Show.
		options.resultCallback = HandleShowResult;

		Advertisement.Show(this.zoneId, options);
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				// The reward is 10 Diamond_Currency. It is given and announced before the
				// analytics call, so a logging error cannot block it.
				GameInventory.instance.GiveItem("Diamond_Currency", 10);
				GameManager.instance.CheckDiamonds();
				MessageManager.instance.ShowMessage ("VideoReward" , this.gameObject);
				// log event
				try
				{
					if (GoogleAnalyticsV4.instance)
					{
						GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
						.SetEventCategory("Rewarded Video")
						.SetEventAction("Finished"));
					}
				}
				catch(System.Exception exception)
				{
					print ("GoogleAnalyticsV4 error: "+exception);
				}
				break;
			// Skipped and failed ads give nothing and are only logged.
			case ShowResult.Skipped:
				try
				{
					if (GoogleAnalyticsV4.instance)
					{
						GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
						                                    .SetEventCategory("Rewarded Video")
						                                    .SetEventAction("Skipped"));
					}
				}
				catch(System.Exception exception)
				{
					print ("GoogleAnalyticsV4 error: "+exception);
				}
				break;
			case ShowResult.Failed:
				try
				{
					if (GoogleAnalyticsV4.instance)
					{
						GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
						                                    .SetEventCategory("Rewarded Video")
						                                    .SetEventAction("Failed"));
					}
				}
				catch(System.Exception exception)
				{
					print ("GoogleAnalyticsV4 error: "+exception);
				}
				break;
		}
	}
}
