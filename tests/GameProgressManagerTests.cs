/*
 * Tests a cloud save round trip: prefs written on one launch are carried into the text of the
 * progress sync's snapshot. That snapshot is then loaded back over newer local changes and checked
 * after a fresh launch. The sync has to be started, with its tutorial and mission managers
 * present, before the snapshot is taken, because its Start reads them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameProgressManagerTests : GameTest
	{
		const string Step = "main_menu_skill", Mission = "mission_bombs";
		const string Records = "{\"records\":[{\"line\":50,\"time\":61.5}]}";

		[Fact]
		public void CloudSaveCarriesTheProgressAndRestoresItIntoThePrefs()
		{
			Prefs.saveUnlockedCharacters(new List<int> { 1, 2, 5 });
			Prefs.saveSkillsBoostTimestamp(4102444800L);
			Prefs.saveUnlockTimeAttackProgress(0.5f);
			Prefs.saveSoundState(SoundModel.SoundState.Mute);
			Prefs.saveTutorialStepState(Step, false);
			Prefs.saveMissionProgress(Mission, 4);
			Prefs.saveSkillLevel("zoom", 2);
			Prefs.saveHighscore(GameModel.GameMode.Hard, 77);
			Prefs.saveAchievementProgress((int) AchievementEventType.USE_BOOST_X_TIMES, 9);
			Prefs.saveTimeRecords(Records);

			// The next launch: the sync starts from what is on disk.
			Launch();
			// The step and mission ids match the prefs saved above; the sync's Start reads these
			// managers during Frame, so they must exist first.
			Make<TutorialManager>(t => t.steps = new[] { new TutorialStep { tutorialId = Step } });
			Make<MissionManager>(m =>
			{
				m.soundByMissionType = new SoundByMissionType[0];
				m.missions = new[] { new MissionModel { missionId = Mission, maxValue = 5 } };
			});
			GameProgressManager sync = GameProgressManager.i;
			sync.enabled = true;
			Frame();
			// Setters after the sync has started keep its copy up to date.
			Prefs.saveDiamonds(300);
			Prefs.savePremium(true);
			// The snapshot holds the launch's disk state plus the setters called after the sync
			// started, here diamonds 300 and premium.
			string cloud = sync.ToString();

			// Local changes since then: the cloud copy replaces them all.
			Prefs.saveDiamonds(1);
			Prefs.saveUnlockedShieldsId(new List<int> { 4 });
			Host.AddScene("loading", () => { });
			// This is read back below as the playing time "300000": 5 minutes × 60 × 1000.
			sync.lastConfigPlayTime = TimeSpan.FromMinutes(5);
			sync.LoadFromCloudSave(cloud);

			// A launch reads the prefs from disk again, so the asserts see what the cloud load
			// saved, not values held in memory.
			Launch();
			Assert.Equal(300, Prefs.loadDiamonds());
			Assert.True(Prefs.loadPremium());
			Assert.Equal(new[] { 1, 2, 5 }, Prefs.loadUnlockedCharacters());
			Assert.Empty(Prefs.loadUnlockedShieldsId());
			Assert.Equal(4102444800L, Prefs.loadSkillsBoostTimestamp());
			Assert.Equal(0.5f, Prefs.loadUnlockTimeAttackProgres());
			Assert.Equal(SoundModel.SoundState.Mute, Prefs.loadSoundState());
			Assert.False(Prefs.loadTutorialStepState(Step));
			Assert.Equal(4, Prefs.loadMissionProgress(Mission));
			Assert.Equal(2, Prefs.loadSkillLevel("zoom"));
			Assert.Equal(77, Prefs.loadHighscore(GameModel.GameMode.Hard));
			Assert.Equal(9, Prefs.loadAchievementProgress((int) AchievementEventType.USE_BOOST_X_TIMES));
			Assert.Equal(Records, Prefs.loadTimeRecords());
			Assert.Equal("300000", Prefs.loadPlayingTime());
		}
	}
}
