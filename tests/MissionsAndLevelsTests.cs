/*
 * Two kinds of tests. MissionsAndLevelsTests plays the game through Play scripts and checks the
 * screen lines, analytics and saved prefs around a mission claim and level-ups.
 * LevelAndMissionRuleTests builds LevelManager and MissionManager alone and checks the XP
 * thresholds, the level reward booked in Prefs and kept across Launch, and missions counted in a
 * row or within a range. Each play test first runs a launch that only waits and quits, so the
 * script under test starts from the main menu rather than from the first run.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 11, missions and levels, from the start.</summary>
	public class MissionsAndLevelsTests
	{
		/// <summary>
		/// Three swipes to the left, then 3 s for the fall and the stats: a run that ends at once
		/// in a miss.
		/// </summary>
		const string Fall = "swipe left; wait 0.5; swipe left; wait 0.5; swipe left; wait 3; ";

		/// <summary>Two more Normal runs complete the first mission (3 runs); its claim flies its star
		/// to the level bar (1 XP: level 2), the level-up popup shows its 50 diamonds and grants them
		/// on closing, and the next mission takes the slot; all of it is there on the next launch.</summary>
		[Fact]
		public void AClaimedMissionLevelsUpGrantsTheRewardAndGivesItsSlotToTheNext()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; " + Fall
					+ "click NormalStatsController.restartGame; wait 1.5; " + Fall + "click NormalStatsController.backToMenu; wait 3; "
					+ "click MainMenuController.onMissionClick; wait 1; screen; click MissionSlot1.onClaimClick; wait 4; screen; "
					+ "click LevelUpView.hide; wait 1; screen");
				Assert.Contains("[Analytics] mission_completed {mission_id=mission_01_play_normal}", run);
				// Each later check looks only past the click that starts its step, so that a line
				// printed earlier cannot satisfy it.
				string missions = run.Substring(run.IndexOf("onMissionClick"));
				Assert.Contains("[Screen] Progress: 3/3\n[Screen] RewardText: Claim", missions);
				string levelUp = missions.Substring(missions.IndexOf("onClaimClick"));
				Assert.Contains("[Screen] LevelNo: 2", levelUp);
				Assert.Contains("[Screen] ReachedLevel: 2", levelUp);
				Assert.Contains("[Screen] RewardValue: 50", levelUp);
				string next = levelUp.Substring(levelUp.IndexOf("LevelUpView.hide"));
				Assert.Contains("[Screen] Progress: 0/5", next);
				Assert.DoesNotContain("ReachedLevel", next);

				// give_level_reward back at 0 shows that the reward booked on reaching level 2 was
				// unbooked when the popup granted it.
				string prefs = play.Prefs();
				Assert.Contains("\"userXp\": 1", prefs);
				Assert.Contains("\"diamonds\": 50", prefs);
				Assert.Contains("\"give_level_reward\": 0", prefs);
				Assert.Contains("\"collected_missions\": \"mission_01_play_normal\"", prefs);

				string again = play.Run("wait 3; click MainMenuController.onMissionClick; wait 1; screen");
				Assert.Contains("[Screen] LevelNo: 2", again);
				// Level 2 starts at 1 XP and level 3 at 4, so 1 XP is 0 of the 3 needed.
				Assert.Contains("[Screen] LevelProgress: 0 / 3", again);
				Assert.Contains("[Screen] Description: Play Normal runs\n[Screen] Progress: 0/5", again);
				Assert.DoesNotContain("ReachedLevel", again);
			}
		}

		/// <summary>Dev XP past two thresholds at once (4 XP: level 3) books only level 3's reward, a
		/// random character: the missions screen shows it, and it is unlocked and selected; level 2's
		/// diamonds are not given.</summary>
		[Fact]
		public void AJumpOverLevelsGivesTheLastLevelsItemReward()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				// Four AddFakeXP clicks make the 4 XP of the summary, carrying the player from
				// level 1 past level 2 to level 3 in one step.
				string run = play.Run("wait 3; click LevelManager.AddFakeXP; click LevelManager.AddFakeXP; click LevelManager.AddFakeXP; "
					+ "click LevelManager.AddFakeXP; click MainMenuController.onMissionClick; wait 1.5; screen; click LevelUpView.hide; wait 1", devBuild: true);
				Assert.Contains("[Screen] ReachedLevel: 3", run);
				Assert.Contains("[Screen] SpecialRewardText: Robot", run);
				Assert.DoesNotContain("RewardValue", run);
				string prefs = play.Prefs();
				// Character 4 is the reward, added to the unlocked list and selected.
				Assert.Contains("\"unlocked_characters\": \"0|1|4\"", prefs);
				Assert.Contains("\"selected_character\": 4", prefs);
				Assert.DoesNotContain("\"diamonds\"", prefs);
			}
		}
	}

	/// <summary>LevelManager's thresholds and booked rewards, and missions counted in a row.</summary>
	public class LevelAndMissionRuleTests : GameTest
	{
		/// <summary>
		/// Levels 1 to 4 start at 0, 1, 4 and 7 XP. Each LevelModel takes its starting XP first and
		/// its level number second. With no reward sets, only the booked level number in Prefs is
		/// checked.
		/// </summary>
		static LevelManager MakeLevels()
		{
			return Make<LevelManager>(l =>
			{
				l.maxLevel = 4;
				l.levels = new List<LevelModel> { new LevelModel(0, 1), new LevelModel(1, 2), new LevelModel(4, 3), new LevelModel(7, 4) };
				l.rewardSets = new List<RewardSetModel>();
			});
		}

		/// <summary>
		/// The ref flag starts false; the helper returns whatever AddXp leaves in it.
		/// </summary>
		static bool AddXp(LevelManager levels, int xp)
		{
			bool levelUp = false;
			levels.AddXp(xp, ref levelUp);
			return levelUp;
		}

		[Fact]
		public void CrossingAThresholdLevelsUpAndBooksTheReachedLevelsReward()
		{
			LevelManager levels = MakeLevels();
			Assert.Equal(1, levels.CurrentLevel.levelNo);
			Assert.Equal(1, levels.GetNextXp());

			Assert.True(AddXp(levels, 1));
			Assert.Equal(2, levels.CurrentLevel.levelNo);
			Assert.Equal(2, Prefs.loadGiveLevelReward());
			levels.UnBookLevelReward();
			// 3 XP stays under level 3's start of 4, so there is no level-up and nothing is
			// booked. Actual XP is 3 − 1 = 2 over level 2's start, and the next level is 4 − 1 = 3
			// away.
			Assert.False(AddXp(levels, 2));
			Assert.Equal(new[] { 2f, 3f }, new[] { levels.GetActualXp(), levels.GetNextXp() });
			Assert.Equal(0, Prefs.loadGiveLevelReward());

			// Past the last level: it stays the current one, with nothing left to the next.
			Assert.True(AddXp(levels, 10));
			Assert.Equal(4, levels.CurrentLevel.levelNo);
			Assert.Equal(4, Prefs.loadGiveLevelReward());
			// 13 XP is 13 − 7 = 6 over level 4's start, and the booked reward jumps straight to 4.
			Assert.Equal(new[] { 6f, 0f }, new[] { levels.GetActualXp(), levels.GetNextXp() });

			// After the relaunch, a new LevelManager rebuilds level 4 from the saved 13 XP, and
			// the booked reward is still there.
			Launch();
			levels = MakeLevels();
			Assert.Equal(13, levels.CurrentXp);
			Assert.Equal(4, levels.CurrentLevel.levelNo);
			Assert.Equal(4, Prefs.loadGiveLevelReward());
		}

		[Fact]
		public void AMissionInARowStartsAgainOnAMissAndStopsWhenCompleted()
		{
			Make<AnalyticsManager>();
			UnityEngine.GameObject scene = new UnityEngine.GameObject("GameController");
			scene.SetActive(false);
			GameController.i = scene.AddComponent<GameController>();
			MissionModel inRow = new MissionModel
			{
				missionId = "mission_row", type = MissionType.USE_AT_LEAST_X_BOMBS_IN_Y_GAMES_IN_A_ROW_ADVENTURE, maxValue = 3,
				checkAdditionalRequirement = true, additionalRequirement = new AdditionalRequirement { min = 2, inRow = true },
			};
			MissionModel range = new MissionModel
			{
				missionId = "mission_range", type = MissionType.END_GAME_BETWEEN_X_AND_Y_JUMPS_Z_TUMES_IN_A_ROW_HARD, maxValue = 3,
				checkAdditionalRequirement = true, additionalRequirement = new AdditionalRequirement { min = 5, max = 15 },
			};
			MissionManager manager = Make<MissionManager>(m =>
			{
				m.soundByMissionType = new SoundByMissionType[0];
				m.missions = new[] { inRow, range };
			});
			Frame();

			// inRow counts runs with at least 2 bombs in a row: 2 and 5 make 2, 1 misses and
			// empties the count, then 3 and 2 make 2 again.
			foreach (int bombs in new[] { 2, 5, 1, 3, 2 })
				manager.UpdateCurrentMissions(inRow.type, bombs);
			Assert.Equal(2, inRow.currentProgress);
			// 4 reaches maxValue 3 and completes the mission; the miss of 0 after it no longer
			// resets the progress.
			manager.UpdateCurrentMissions(inRow.type, 4);
			manager.UpdateCurrentMissions(inRow.type, 0);
			Assert.Equal(MissionModel.State.Completed, inRow.state);
			Assert.Equal(3, inRow.currentProgress);

			// range counts 5 to 15 with both ends included: 5 and 15 count, 20 and 4 do not.
			// Without inRow, the miss of 4 leaves the 2.
			foreach (int lines in new[] { 5, 20, 15, 4 })
				manager.UpdateCurrentMissions(range.type, lines);
			Assert.Equal(2, range.currentProgress);
		}
	}
}
