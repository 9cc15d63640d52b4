using Xunit;

namespace Game.Tests
{
	/// <summary>Job 4, the hard run.</summary>
	public class HardModeTests
	{
		/// <summary>Unlocked with a dev build's diamonds: from its first line the run is the last
		/// level (a diamond there is worth 3); its score is the hard mode's own best, which a lower
		/// replay keeps and the Normal best does not share.</summary>
		[Fact]
		public void AHardRunIsTheLastLevelFromItsFirstLineWithItsOwnBest()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				play.Run("wait 3; click DiamondsController.onClick; click MainMenuController.onUnlockHardModeClick; wait 1; "
					+ "click MainMenuController.onUnlockModeSkipClick; wait 1; quit", devBuild: true);
				string run = play.Run("wait 3; click MainMenuController.onStartHardcoreGameClick; wait 1.5; " + Jumps.Of("RRRR") + "wait 2; screen; "
					+ "click NormalStatsController.restartGame; wait 3; " + Jumps.Of("LL") + "wait 2; screen");

				string[] screens = run.Split("[Screen] DiamondsText");
				Assert.Contains("end_game.hard {time=899, diamonds=3, deathCause=fall, continue_game=no, score=3", screens[0]);
				Assert.Contains("[Screen] Text: +3", screens[1]);
				Assert.Contains("[Screen] StatsCollected: 3", screens[1]);
				Assert.Contains("[Screen] StatsScore: 3", screens[1]);
				Assert.Contains("[Screen] StatsBestScore: 3", screens[1]);
				Assert.Contains("[PlayGames] score 3 posted to leaderboard leaderboard_hard", screens[0]);
				Assert.Contains("[Screen] StatsScore: 1", screens[2]);
				Assert.Contains("[Screen] StatsBestScore: 3", screens[2]);
				Assert.Contains("\"highscore_3\": 3", play.Prefs());
				Assert.DoesNotContain("\"highscore_1\"", play.Prefs());
			}
		}
	}
}
