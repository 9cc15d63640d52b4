// Stand-in for the ironSource ads SDK: rewarded videos and interstitials are always available;
// showing one prints it and reports it at once, through IronSourceEvents, as watched to the end
// (a rewarded video is rewarded, then closed; an interstitial is closed).
using System;

public static class IronSourceAdUnits
{
	public const string REWARDED_VIDEO = "rewardedvideo";
	public const string INTERSTITIAL = "interstitial";
}

public class IronSourcePlacement
{
	string placementName;

	public IronSourcePlacement(string placementName)
	{
		this.placementName = placementName;
	}
}

public class IronSourceError
{
}

public static class IronSourceEvents
{
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	// Never raised: a video never fails to show here.
#pragma warning disable CS0067
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
#pragma warning restore CS0067
	public static event Action onInterstitialAdClosedEvent;

	internal static void rewardedVideoAvailabilityChanged(bool available)
	{
		if (onRewardedVideoAvailabilityChangedEvent != null)
		{
			onRewardedVideoAvailabilityChangedEvent(available);
		}
	}

	internal static void rewardedVideoWatched(string placementName)
	{
		if (onRewardedVideoAdRewardedEvent != null)
		{
			onRewardedVideoAdRewardedEvent(new IronSourcePlacement(placementName));
		}
		if (onRewardedVideoAdClosedEvent != null)
		{
			onRewardedVideoAdClosedEvent();
		}
	}

	internal static void interstitialClosed()
	{
		if (onInterstitialAdClosedEvent != null)
		{
			onInterstitialAdClosedEvent();
		}
	}
}

public class IronSource
{
	static IronSource agent = new IronSource();

	public static IronSource Agent
	{
		get { return agent; }
	}

	public void init(string appKey, params string[] adUnits)
	{
		System.Console.WriteLine("[Ads] init " + string.Join(", ", adUnits));
		IronSourceEvents.rewardedVideoAvailabilityChanged(true);
	}

	public void onApplicationPause(bool isPaused)
	{
	}

	public bool isRewardedVideoAvailable()
	{
		return true;
	}

	public void showRewardedVideo(string placementName)
	{
		System.Console.WriteLine("[Ads] rewarded video " + placementName + ": watched");
		IronSourceEvents.rewardedVideoWatched(placementName);
	}

	public void loadInterstitial()
	{
	}

	public bool isInterstitialReady()
	{
		return true;
	}

	public void showInterstitial(string placementName)
	{
		System.Console.WriteLine("[Ads] interstitial " + placementName + ": shown");
		IronSourceEvents.interstitialClosed();
	}
}
