using System;
using UnityEngine;

/// <summary>
/// Scene-persistent singleton over ironSource: rewarded videos for the placements below, and
/// interstitials between runs. Premium players (remove ads bought, PREMIUM pref) get no
/// interstitials.
/// </summary>
public class AdsManager : MonoBehaviour
{
	public static AdsManager i;

	public static string PLACEMENT_CONTINUE = "continue_game";
	public static string PLACEMENT_DOUBLE_REWARD = "double_reward";
	public static string PLACEMENT_DOUBLE_GIFT = "double_gift";
	public static string PLACEMENT_UPGRADE = "upgrade";
	public static string PLACEMENT_GAME_OVER = "game_over";

	public string appKey;

	public delegate void VideoStatusDelegate(bool isAvailable);

	/// <summary>
	/// Raised when a rewarded video becomes available or stops being available.
	/// </summary>
	public event VideoStatusDelegate videoStatus;

	/// <summary>
	/// The caller of the rewarded video being shown. It gets one answer: true once the video has
	/// rewarded, false if it closed without reward or failed to show.
	/// </summary>
	private Action<bool> rewardedAdCallback;

	void Awake()
	{
		if (!i)
		{
			i = this;
			DontDestroyOnLoad(gameObject);

			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += onRewardedVideoAvailabilityChanged;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += onRewardedVideoAdRewarded;
			IronSourceEvents.onRewardedVideoAdClosedEvent += onRewardedVideoAdClosed;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += onRewardedVideoAdShowFailed;
			IronSourceEvents.onInterstitialAdClosedEvent += onInterstitialAdClosed;

			IronSource.Agent.init(appKey, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL);
			IronSource.Agent.loadInterstitial();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public bool isPremium()
	{
		return Prefs.loadPremium();
	}

	public void removeAdsPurchased()
	{
		Prefs.savePremium(true);
	}

	public bool isRewardedAdReady()
	{
		return IronSource.Agent.isRewardedVideoAvailable();
	}

	public void showRewardedAdPlacement(Action<bool> callback, string placementName)
	{
		rewardedAdCallback = callback;
		AnalyticsManager.i.handleAdPlacementEvent(placementName);
		IronSource.Agent.showRewardedVideo(placementName);
	}

	/// <summary>
	/// An interstitial is loaded and the player is not premium.
	/// </summary>
	public bool isAdPlacementReady()
	{
		return !isPremium() && IronSource.Agent.isInterstitialReady();
	}

	public void showAdPlacement(string placementName)
	{
		AnalyticsManager.i.handleAdPlacementEvent(placementName);
		IronSource.Agent.showInterstitial(placementName);
	}

	private void onRewardedVideoAvailabilityChanged(bool isAvailable)
	{
		if (videoStatus != null)
		{
			videoStatus(isAvailable);
		}
	}

	private void onRewardedVideoAdRewarded(IronSourcePlacement placement)
	{
		finishRewardedAd(true);
	}

	/// <summary>
	/// After a reward the answer has already gone, and this does nothing.
	/// </summary>
	private void onRewardedVideoAdClosed()
	{
		finishRewardedAd(false);
	}

	private void onRewardedVideoAdShowFailed(IronSourceError error)
	{
		finishRewardedAd(false);
	}

	private void finishRewardedAd(bool success)
	{
		if (rewardedAdCallback != null)
		{
			Action<bool> callback = rewardedAdCallback;
			rewardedAdCallback = null;
			callback(success);
		}
	}

	/// <summary>
	/// Loads the next interstitial once the shown one has closed.
	/// </summary>
	private void onInterstitialAdClosed()
	{
		IronSource.Agent.loadInterstitial();
	}
}
