/*
 * One play test runs a single scripted launch that first fails to buy the hard mode, then buys it,
 * and then earns time attack with a boosted run; it splits the log at two clicks to check each
 * stage. The rule tests feed EndGameEvent and NewLineEvent objects straight into
 * HardModeAchievement and TimeAttackAchievement. They read the progress, the show-unlock flags in
 * Prefs and, after Launch, the state that a fresh instance loads.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 8: the hard and time attack modes unlock by playing or for diamonds.</summary>
	public class ModeUnlockTests
	{
		/// <summary>Without diamonds the unlock opens the quick-buy popup; with them it takes the cost
		/// and the menu plays the unlock; a run that climbs line 20 within 15 s (the power-up's boost)
		/// earns the other mode, whose unlock the menu plays on the way back.</summary>
		[Fact]
		public void ModesUnlockForDiamondsAndByPlaying()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 4; click MainMenuController.onUnlockHardModeClick; wait 0.5; screen; click QuickBuy.hide; wait 0.5; "
					+ "click MainMenuController.onSkillsClick; wait 0.5; click SkillBoostButton.onBoostClick; click SkillsController.onBoostForVideoClick; back; wait 0.5; "
					+ "click DiamondsController.onClick; click MainMenuController.onUnlockHardModeClick; wait 1.2; screen; click MainMenuController.onUnlockModeSkipClick; wait 0.5; "
					+ "click MainMenuController.onStartNormalGameClick; wait 1; click BoostButton.onClick; wait 4; swipe left; swipe left; wait 1; "
					+ "click GameOverController.hideContinueShowStats; wait 1; click NormalStatsController.backToMenu; wait 3; screen", devBuild: true);

				// The splits give three stages: the unlock with no diamonds, the paid hard mode
				// unlock, and the boosted run with the return to the menu.
				string[] parts = run.Split("[Host] click QuickBuy.hide");
				Assert.Contains("[Screen] Pack1Price:", parts[0]);
				Assert.Contains("[Screen] HardModeProgress: 0/20", parts[0]);
				parts = parts[1].Split("[Host] click MainMenuController.onUnlockModeSkipClick");
				Assert.Contains("[Screen] ModeUnlockText: Hard mode unlocked!", parts[0]);
				Assert.DoesNotContain("HardModeProgress", parts[0]);
				Assert.Contains("[Screen] TimeAttackLine2: or unlock now for <color=#4CD94C>500</color> diamonds", parts[0]);
				Assert.Contains("[Screen] ModeUnlockText: Time attack unlocked!", parts[1]);
				Assert.DoesNotContain("TimeAttackProgress", parts[1]);

				string prefs = play.Prefs();
				Assert.Contains("\"diamonds\": 500", prefs);
				Assert.Contains("\"unlock_hard_mode\": 1", prefs);
				Assert.Contains("\"unlock_time_attack\": 1", prefs);
				// unlock_time_attack_show is back at 0 because the menu played that unlock on the
				// way back.
				Assert.Contains("\"unlock_time_attack_show\": 0", prefs);
			}
		}
	}

	/// <summary>The achievements behind the unlocks: what counts as progress, and when the unlock is due.</summary>
	public class ModeUnlockAchievementTests : GameTest
	{
		/// <summary>
		/// An end-of-run event for a mode name, carrying only a score.
		/// </summary>
		static EndGameEvent End(string mode, int score)
		{
			return new EndGameEvent(mode, new Dictionary<string, object> { { "score", score } });
		}

		[Fact]
		public void HardModeProgressIsTheBestNormalScoreCappedAtTheTarget()
		{
			HardModeAchievement hard = new HardModeAchievement { targetScore = 20 };
			// Only Normal runs count, and progress keeps the best score: 12 stays over the later
			// 7, and the 19s from hard and time attack runs are ignored.
			hard.handleEvent(End("normal", 12));
			hard.handleEvent(End("normal", 7));
			hard.handleEvent(End("hard", 19));
			hard.handleEvent(End("time_attack", 19));
			Assert.Equal(12, hard.progress);
			Assert.False(Prefs.loadShowUnlockHardMode());

			// 35 is capped at targetScore 20. Reaching the target books the unlock to be shown but
			// does not finish the achievement; unlock() does that.
			hard.handleEvent(End("normal", 35));
			Assert.Equal(20, hard.progress);
			Assert.True(Prefs.loadShowUnlockHardMode());
			Assert.False(hard.isFinished);

			hard.unlock();
			Prefs.saveShowUnlockHardMode(false);
			// Once unlocked, a later score no longer raises the show flag.
			hard.handleEvent(End("normal", 50));
			Assert.False(Prefs.loadShowUnlockHardMode());

			Launch();
			hard = new HardModeAchievement { targetScore = 20 };
			Assert.True(hard.isFinished);
			Assert.Equal(20, hard.progress);
		}

		[Fact]
		public void TimeAttackProgressIsTheBestTimeAtTheTargetLine()
		{
			TimeAttackAchievement race = new TimeAttackAchievement { targetLine = 20, targetTime = 15 };
			race.handleEvent(new NewLineEvent(19, 3));
			race.handleEvent(new NewLineEvent(21, 4));
			Assert.Equal(0, race.progress);

			// Progress keeps the shortest time, so 18.5 stays over 19. The show flag waits for
			// targetTime 15, which exactly 15 meets.
			race.handleEvent(new NewLineEvent(20, 18.5f));
			race.handleEvent(new NewLineEvent(20, 19));
			Assert.Equal(18.5f, race.progress);
			Assert.False(Prefs.loadShowUnlockTimeAttack());

			race.handleEvent(new NewLineEvent(20, 15));
			Assert.Equal(15, race.progress);
			Assert.True(Prefs.loadShowUnlockTimeAttack());

			race.unlock();
			// The 9 s after unlocking leaves the reloaded progress at 15.
			race.handleEvent(new NewLineEvent(20, 9));
			Launch();
			race = new TimeAttackAchievement { targetLine = 20, targetTime = 15 };
			Assert.True(race.isFinished);
			Assert.Equal(15, race.progress);
		}
	}
}
