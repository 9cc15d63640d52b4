using Xunit;

namespace Game.Tests
{
	/// <summary>Job 7, pause and the back key.</summary>
	public class PauseAndBackTests
	{
		/// <summary>Back during a run pauses it (the missions preview shows, jumps are ignored) until
		/// resumed; so does the app going to the background, and coming back leaves it paused. Back
		/// on the stats goes to the menu; back closes the skills screen and the settings popup; back
		/// on the menu asks to exit, and yes quits. A popup over another hands back the back key when
		/// it closes: back closes rate us over a new best's stats, then takes the stats to the menu.</summary>
		[Fact]
		public void BackPausesClosesAndAsksToExit()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; swipe left; wait 0.5; back; wait 1; screen; "
					+ "swipe right; wait 0.5; click GameOverController.hidePause; wait 0.5; swipe right; wait 0.5; pause; wait 1; resume; wait 1; screen; "
					+ "click GameOverController.hidePause; wait 0.5; swipe right; wait 2; screen; back; wait 3; "
					+ "click MainMenuController.onSkillsClick; wait 1; back; wait 1; screen; "
					+ "click SettingsController.open; wait 1; back; wait 1; click SoundButton.onClick; back; wait 0.5; dialog yes; wait 1");

				string[] screens = run.Split("[Screen] DiamondsText");
				Assert.Contains("[Screen] ScoreCounter: 1", screens[1]);
				Assert.Contains("[Screen] Description: Play Normal runs", screens[1]);
				Assert.Contains("[Screen] ScoreCounter: 2", screens[2]);
				Assert.Contains("[Screen] Description: Play Normal runs", screens[2]);
				Assert.Contains("[Screen] StatsScore: 2", screens[3]);
				Assert.Contains("[Screen] HardModeProgress: 2/20", screens[4]);
				Assert.DoesNotContain("SkillCost", screens[4]);
				string menu = screens[4].Substring(screens[4].IndexOf("[Host] click SettingsController.open"));
				Assert.Contains("[Host] nothing to click: SoundButton.onClick", menu);
				Assert.True(menu.IndexOf("[Host] nothing to click: SoundButton.onClick") < menu.IndexOf("[Dialog] Exit Game: Do you want to exit the game? (yes/no)"));
				Assert.Single(System.Text.RegularExpressions.Regex.Matches(run, @"\[Dialog\] Exit Game"));
				Assert.Contains("[Dialog] answered yes\n[Application] Quit", menu);
			}

			using (Play play = new Play())
			{
				play.Run("wait 4; quit", "5");
				string run = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; " + Jumps.Of("LLRR")
					+ "wait 3; click NormalStatsController.restartGame; wait 3; " + Jumps.Of("LRRRLLRRRLLLR")
					+ "wait 1; click GameOverController.hideContinueShowStats; wait 2; back; wait 1; back; wait 3; screen", "5");
				Assert.Contains("[Analytics] open_rate_us", run);
				Assert.Contains("\"rate_us_game_delay_count\": 5", play.Prefs());
				Assert.DoesNotContain("[Dialog] Exit Game", run);
				Assert.Contains("[Screen] HardModeProgress: 12/20", run);
			}
		}
	}
}
