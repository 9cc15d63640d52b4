using Xunit;

namespace Game.Tests
{
	/// <summary>Job 20, from the start: what the player does reaches the analytics stand-in.</summary>
	public class AnalyticsTests
	{
		/// <summary>The free gift doubled by a video, a skill upgrade and a character bought with the
		/// diamonds, then a run: each is an event with its parameters.</summary>
		[Fact]
		public void GiftsSinksUnlocksAndRunsReachAnalytics()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 3; click MainMenuController.onGiftOpenClick; wait 2; click GiftRewardController.onClickDoubleAds; wait 0.5; "
					+ "click MainMenuController.onGiftRewardSkipClick; wait 1.5; click LocalNotificationsDialog.onNoClick; wait 1; "
					+ "click MainMenuController.onSkillsClick; wait 1; click ZoomSkill.onUpgradeClick; wait 1; back; wait 1; "
					+ "click MainMenuController.onCharacterCustomizationClick; wait 1; click CustomizeCharacterController.focusOnItem ItemSelector(Clone)@3; wait 0.5; "
					+ "click CustomizeCharacterController.buttonClick; wait 1; back; wait 1; "
					+ "click MainMenuController.onStartNormalGameClick; wait 1.5; swipe right; wait 0.5; swipe right; wait 0.5; swipe right; wait 0.5; swipe right; wait 3");
				Assert.Contains("[Analytics] open_gift {type=free}", run);
				Assert.Contains("[Analytics] ad_placement {placement_id=double_gift}", run);
				Assert.Contains("[Analytics] double_reward {type=gift}", run);
				Assert.Contains("[Analytics] upgrade_skill {skill=zoom, level=1}\n[Analytics] diamond_sink {amount=100, sink=UpgradeSkill}", run);
				Assert.Contains("[Analytics] unlock_character\n[Analytics] diamond_sink {amount=100, sink=UnlockCharacter}", run);
				Assert.Contains("[Analytics] start_game {character=Dice, trail=Dust, game_mode=normal, control_method=swipe, shield=none}", run);
				Assert.Contains("[Analytics] end_game.normal {time=1649, diamonds=0, deathCause=fall, continue_game=no, levelIndex=0, score=3, pickup_zoom=0}", run);
			}
		}

		/// <summary>end_game names the mode; a Hard run has no level index and counts the pickups of the
		/// skills that have a chance; a time attack run's score is its line, without pickups. A dev build
		/// sends no event.</summary>
		[Fact]
		public void EndGameCarriesTheParametersOfItsModeAndSkills()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string dev = play.Run("wait 3; click DiamondsController.onClick; click DiamondsController.onClick; wait 1; "
					+ "click MainMenuController.onUnlockHardModeClick; wait 3; click MainMenuController.onUnlockModeSkipClick; wait 1", devBuild: true);
				Assert.Contains("achievement_unlock_hard_mode", dev);
				Assert.DoesNotContain("game_mode_unlock", dev);

				string run = play.Run("wait 3; click MainMenuController.onUnlockTimeAttackClick; wait 3; click MainMenuController.onUnlockModeSkipClick; wait 1; "
					+ "click MainMenuController.onSkillsClick; wait 1; click BombSkill.onUpgradeClick; wait 0.5; click MagnetSkill.onUpgradeClick; wait 0.5; back; wait 1; "
					+ "click MainMenuController.onStartHardcoreGameClick; wait 1.5; swipe right; wait 0.5; swipe right; wait 3; click NormalStatsController.backToMenu; wait 3; "
					+ "click MainMenuController.onStartTimeAttackGameClick; wait 1.5; swipe right; wait 0.5; swipe right; wait 0.5; swipe right; wait 0.5; swipe right; wait 3");
				Assert.Contains("[Analytics] game_mode_unlock.time_attack {method=diamonds}\n[Analytics] diamond_sink {amount=500, sink=UnlockTimeAttackMode}", run);
				Assert.Contains("[Analytics] end_game.hard {time=550, diamonds=0, deathCause=fall, continue_game=no, score=1, pickup_zoom=0, "
					+ "pickup_bomb=0, use_bomb=0, pickup_magnet=0, use_magnet=0}", run);
				Assert.Contains("[Analytics] end_game.time_attack {time=550, diamonds=0, deathCause=fall, continue_game=no, score=2}", run);
			}
		}
	}
}
