using System;
using UnityEngine;

/// <summary>
/// Shows an interstitial between runs. GameOverController calls it on back to menu and on replay
/// when one is ready; it shows at most once every gamesBetweenAds runs and secondsBetweenAds
/// seconds. Both counters are kept on the device only (GAME_WITOUTH_ADS_COUNT, NEXT_AD).
/// </summary>
public class AdsController : MonoBehaviour
{
	public int gamesBetweenAds = 1;
	public int secondsBetweenAds = 0;

	public void showAdPlacement()
	{
		int gamesWithoutAds = Prefs.loadGamesWithoutAds() + 1;

		if (gamesWithoutAds >= gamesBetweenAds && DateTime.Now.Ticks >= Prefs.loadNextAdTime())
		{
			gamesWithoutAds = 0;
			Prefs.saveNextAdTime(DateTime.Now.AddSeconds(secondsBetweenAds).Ticks);
			AdsManager.i.showAdPlacement(AdsManager.PLACEMENT_GAME_OVER);
		}

		Prefs.saveGamesWithoutAds(gamesWithoutAds);
	}
}
