using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 16, the cloud save, from the start; a save with another play time is made by
	/// reinstalling (the prefs file gone, the saved game kept) or by shifting the saved game's time.</summary>
	public class CloudSaveTests
	{
		/// <summary>A run's progress is saved to the cloud; after a reinstall the saved game is
		/// offered, and loading it replaces the prefs and loads the game again with that progress.</summary>
		[Fact]
		public void AReinstallOffersTheCloudSaveAndLoadsIt()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run(PlayGamesTests.Run3 + "quit");
				Assert.Contains("[PlayGames] wrote saved game jj_save: Level 1 saved ", run.Substring(run.IndexOf("[PlayGames] score 3")));
				File.Delete(Path.Combine(play.data, "prefs.json"));

				string load = play.Run("wait 4; screen; click LoadSaveFromCloudView.loadSaveFromRemote; wait 0.5; screen; wait 4; screen");
				Assert.Contains("[Screen] LoadSaveDescription: A different saved game was found in the cloud (Level 1 saved ", load);
				Assert.Contains("[Screen] LoadingTip: ", load.Substring(load.IndexOf("loadSaveFromRemote")));
				Assert.Contains("[Screen] HardModeProgress: 3/20", load.Substring(load.IndexOf("loadSaveFromRemote")));
				Assert.Contains("\"highscore_1\": 3", play.Prefs());
				Assert.Contains("\"diamonds\": 1", play.Prefs());
			}
		}

		static string SavedGames(Play play)
		{
			return JsonNode.Parse(File.ReadAllText(Path.Combine(play.data, "playgames.json")))["savedGames"].ToJsonString();
		}

		static void ShiftCloudPlayTime(Play play, int milliseconds)
		{
			string file = Path.Combine(play.data, "playgames.json");
			JsonNode json = JsonNode.Parse(File.ReadAllText(file));
			JsonNode save = json["savedGames"]["jj_save"];
			save["totalTimePlayedTicks"] = (long) save["totalTimePlayedTicks"] + milliseconds * TimeSpan.TicksPerMillisecond;
			File.WriteAllText(file, json.ToJsonString());
		}

		/// <summary>Play times within 2 ms count as the same save: it is overwritten. Another one is
		/// offered and not overwritten; keeping the local progress signs out.</summary>
		[Fact]
		public void OnlyASaveWithAnotherPlayTimeIsOfferedAndKeepingLocalSignsOut()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				ShiftCloudPlayTime(play, 1);
				string same = play.Run("wait 4; screen; quit");
				Assert.DoesNotContain("LoadSaveDescription", same);
				Assert.Contains("[PlayGames] wrote saved game", same);

				ShiftCloudPlayTime(play, 3);
				string cloud = SavedGames(play);
				string other = play.Run("wait 4; screen; click LoadSaveFromCloudView.loadLocalConfig; wait 1; screen; quit");
				Assert.Contains("[Screen] LoadSaveDescription: A different saved game", other);
				Assert.DoesNotContain("[PlayGames] wrote saved game", other);
				Assert.Contains("[PlayGames] signed out", other.Substring(other.IndexOf("loadLocalConfig")));
				Assert.DoesNotContain("LoadSaveDescription", other.Substring(other.IndexOf("loadLocalConfig")));
				Assert.Equal(cloud, SavedGames(play));
			}
		}
	}

	/// <summary>The restore, on the models: every key the progress sync carries comes back.</summary>
	public class CloudRestoreTests : GameTest
	{
		static GameProgressManager StartSync()
		{
			Make<TutorialManager>(t => t.steps = new[] { new TutorialStep { tutorialId = "main_menu_skill" } });
			Make<MissionManager>(m =>
			{
				m.soundByMissionType = new SoundByMissionType[0];
				m.missions = new[] { new MissionModel { missionId = "mission_bombs", maxValue = 5 } };
			});
			GameProgressManager.i.enabled = true;
			Frame();
			return GameProgressManager.i;
		}

		static object Changed(string key, object value)
		{
			switch (value)
			{
				case int i: return i + 7;
				case bool b: return !b;
				case long l: return l + 1000;
				case float f: return f + 0.25f;
				default: return key == Prefs.PLAYING_TIME ? "1234" : value + "|5";
			}
		}

		/// <summary>A cloud copy in which every key differs from this install's (the keys kept only
		/// when set among them) replaces the prefs; the next launch's sync carries the same copy.
		/// The counters of the achievement categories that are reported with the run's value (0, 1
		/// and 10) are never counted and are not restored.</summary>
		[Fact]
		public void EveryKeyOfTheCloudCopyComesBack()
		{
			Prefs.saveNotificationMessagesAsString("1|0");
			Prefs.saveUnlockedTrailsAsString("0");
			Prefs.saveUnlockedShieldsAsString("0");
			Prefs.saveUnlockedCharactersAsString("0|1");
			Prefs.saveBoughtCharacterPackAsString("charpack1");
			Launch();
			GameProgressManager sync = StartSync();
			string[] notCounted = new[] { 0, 1, 10 }.Select(c => Prefs.ACHIEVEMENT_CATEGORY_PREFIX + c).ToArray();
			foreach (string key in sync.storage.Keys.Except(notCounted).ToList())
				sync.storage[key] = Changed(key, sync.storage[key]);
			string cloud = sync.ToString();

			Host.AddScene("loading", () => { });
			sync.lastConfigPlayTime = TimeSpan.FromMilliseconds(1234);
			sync.LoadFromCloudSave(cloud);
			Launch();
			JsonNode expected = JsonNode.Parse(cloud), restored = JsonNode.Parse(StartSync().ToString());
			List<string> differ = expected.AsObject().Where(p => p.Value.ToString() != restored[p.Key]?.ToString())
				.Select(p => p.Key + ": " + p.Value + " -> " + restored[p.Key]).ToList();
			Assert.Empty(differ);
			Assert.Equal(expected.AsObject().Count, restored.AsObject().Count);
		}

		/// <summary>A cloud copy that does not parse changes nothing; a gift time in it that is not a
		/// number falls back to its default and the rest is restored.</summary>
		[Fact]
		public void ABrokenCloudCopyKeepsTheProgressAndABadGiftTimeFallsBack()
		{
			GameProgressManager sync = StartSync();
			Prefs.saveDiamonds(42);
			Host.AddScene("loading", () => { });
			Assert.ThrowsAny<Exception>(() => sync.LoadFromCloudSave("Level 1 saved"));
			Assert.Equal(42, Prefs.loadDiamonds());
			Assert.True(Prefs.autosave);

			sync.LoadFromCloudSave("{\"" + Prefs.DIAMONDS + "\": \"7\", \"" + Prefs.NEXT_GIFT_TIMESTAMP + "\": \"soon\"}");
			Assert.Equal(7, Prefs.loadDiamonds());
			Assert.True(Prefs.autosave);
		}
	}
}
