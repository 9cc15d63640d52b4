using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 23, the interstitial between runs.</summary>
	public class InterstitialAdsTests
	{
		/// <summary>With an interstitial ready (as the ad stand-in always has), the replay from the
		/// stats shows one before the next run, and so does going back to the menu.</summary>
		[Fact]
		public void AnInterstitialShowsOnReplayAndOnBackToMenu()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; " + Jumps.Of("LRR") + "wait 2; "
					+ "click NormalStatsController.restartGame; wait 3; " + Jumps.Of("LRR") + "wait 2; click NormalStatsController.backToMenu; wait 3; screen");

				string[] parts = run.Split("[Host] click NormalStatsController.");
				Assert.DoesNotContain("[Ads] interstitial", parts[0]);
				string ad = "[Analytics] ad_placement {placement_id=game_over}\n[Ads] interstitial game_over: shown\n";
				Assert.Single(Regex.Matches(parts[1], Regex.Escape(ad)));
				Assert.True(parts[1].IndexOf(ad) < parts[1].IndexOf("start_game"));
				Assert.Single(Regex.Matches(parts[2], Regex.Escape(ad)));
				Assert.Contains("[Screen] HardModeProgress: ", parts[2]);
			}
		}
	}
}
