// Stand-in for the Unity Ads package and its service: a shown ad finishes once initialised and fails before.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; internal set; }

		public static bool isSupported
		{
			get { return true; }
		}

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("Unity Ads shows zone " + zoneId);
			options.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
