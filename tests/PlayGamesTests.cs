using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 15, Play Games, from the start.</summary>
	public class PlayGamesTests
	{
		/// <summary>From the menu, a Normal run that scores 3 and falls; the stats show.</summary>
		internal const string Run3 = "wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; swipe left; wait 0.5; swipe right; wait 0.5; "
			+ "swipe left; wait 0.5; swipe left; wait 0.5; swipe left; wait 3; ";

		/// <summary>Signed in at start; the run's score is posted and its achievements reported; the
		/// leaderboards and achievements show (the runs achievement holds one step a run: the
		/// first launch's run and this one); settings sign out and in again.</summary>
		[Fact]
		public void SignedInRunsPostScoresAndReportAchievements()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run(Run3 + "click GameOverController.showLeaderboardsByMode; click NormalStatsController.backToMenu; wait 2; "
					+ "click SettingsController.open; wait 1; click SettingsViewController.onLeaderboardsButtonClick; "
					+ "click SettingsViewController.onAchievementsButtonClick; click SettingsViewController.onGameCenterClick; wait 0.5; "
					+ "click SettingsViewController.onGameCenterClick");
				string[] parts = run.Split("[Host] click ");
				Assert.Contains("[PlayGames] signed in", parts[0]);
				Assert.Contains("[PlayGames] achievement achievement_first_run progress 100%", parts[1]);
				Assert.Contains("[PlayGames] score 3 posted to leaderboard leaderboard_normal", parts[1]);
				Assert.Contains("[PlayGames] leaderboard leaderboard_normal: best 3", parts[2]);
				Assert.Contains("[PlayGames]   leaderboard_normal: best 3", parts[5]);
				Assert.Contains("[PlayGames]   achievement_first_run: 100%", parts[6]);
				Assert.Contains("[PlayGames]   achievement_play_10_runs: 2 steps", parts[6]);
				Assert.Contains("[PlayGames] signed out", parts[7]);
				Assert.Contains("[PlayGames] signed in", parts[8]);
			}
		}

		/// <summary>Declined before: no sign-in at start and nothing posted while signed out; signing
		/// in from settings posts the best score made meanwhile.</summary>
		[Fact]
		public void DeclinedSignInIsNotAskedAtStartAndTheBestIsPostedOnSignIn()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string prefs = Path.Combine(play.data, "prefs.json");
				JsonNode json = JsonNode.Parse(File.ReadAllText(prefs));
				json["ints"][Prefs.DONT_ASK_FOR_LOGIN] = 1;
				File.WriteAllText(prefs, json.ToJsonString());

				string run = play.Run(Run3 + "click NormalStatsController.backToMenu; wait 2; click SettingsController.open; wait 1; "
					+ "click SettingsViewController.onGameCenterClick");
				int signIn = run.IndexOf("onGameCenterClick");
				Assert.DoesNotContain("[PlayGames] signed in", run.Substring(0, signIn));
				Assert.DoesNotContain("[PlayGames] score", run.Substring(0, signIn));
				Assert.Contains("[PlayGames] signed in", run.Substring(signIn));
				Assert.Contains("[PlayGames] score 3 posted to leaderboard leaderboard_normal", run.Substring(signIn));
			}
		}
	}
}
