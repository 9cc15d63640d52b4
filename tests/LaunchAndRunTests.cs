using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 1 and 2, from the start: the launch, and a Normal run from the menu.</summary>
	public class LaunchAndRunTests
	{
		/// <summary>A fresh install goes from the loading screen straight into a first run; the next
		/// launch shows the loading tip, then the main menu with the locked modes.</summary>
		[Fact]
		public void TheLoadingScreenGivesWayToTheMainMenu()
		{
			using (Play play = new Play())
			{
				string first = play.Run("wait 0.5; screen; wait 4; quit");
				Assert.Contains("[Screen] LoadingTip: ", first);
				Assert.Contains("start_game", first);

				string second = play.Run("wait 4; screen");
				Assert.DoesNotContain("start_game", second);
				Assert.Contains("[Screen] HardModeProgress: 0/20", second);
				Assert.Contains("[Screen] TimeAttackLine2: or unlock now for <color=#E64033>500</color> diamonds", second);
			}
		}

		/// <summary>Jumps climb lines and score, a diamond is picked up, a miss falls and the stats
		/// show; the best score and the diamonds are kept for the next launch; replay starts again.</summary>
		[Fact]
		public void ANormalRunScoresFallsShowsTheStatsAndKeepsTheBest()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; "
					+ "swipe left; wait 0.5; swipe right; wait 0.5; screen; swipe left; wait 0.5; swipe left; wait 0.5; swipe left; wait 3; screen; "
					+ "click NormalStatsController.restartGame; wait 3");
				Assert.Contains("[Screen] ScoreCounter: 2", run);
				Assert.Contains("end_game.normal {time=1649, diamonds=1, deathCause=fall, continue_game=no, levelIndex=0, score=3", run);
				Assert.Contains("[Screen] StatsScore: 3", run);
				Assert.Contains("[Screen] StatsBestScore: 3", run);
				Assert.Contains("[Screen] StatsDiamonds: 1", run);
				Assert.Contains("start_game", run.Substring(run.IndexOf("click NormalStatsController.restartGame")));
				Assert.Contains("\"highscore_1\": 3", play.Prefs());
				Assert.Contains("\"diamonds\": 1", play.Prefs());

				// The menu's hard-mode progress is the best Normal score.
				Assert.Contains("[Screen] HardModeProgress: 3/20", play.Run("wait 4; screen"));
			}
		}
	}
}
