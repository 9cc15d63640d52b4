using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The managers, each on a root object of its own (a copy that destroys itself takes only itself).
	/// "loading" holds the DontDestroyOnLoad singletons whose Awake and Start need nothing of play_ds:
	/// analytics, ads, the connection check, missions, levels and the badges; a cloud load destroys
	/// the last three and loads "loading" again, which builds them anew. play_ds holds the rest: the
	/// `i = this` ones and those with references into the scene, GameProgressManager (its Start reads
	/// TutorialManager.i), SocialManager (its Start reads GameController.i), PurchaseApi (the store
	/// answers at once and it logs to Console.i), FacebookController (GameController.Awake calls it),
	/// and GameStats (the copy of each play_ds load resets the run). GameProgressManager comes first:
	/// every Prefs.save* writes through it.
	/// </summary>
	public static class Managers
	{
		public static readonly string[] SoundNames =
		{
			"bomb_active", "bomb_pickup", "boost", "boost_start", "cannonball_hit", "cannonball_shot", "cash_register",
			"character_jump", "click", "collide_helmet_active", "crushing_block", "explode", "fall_game_over", "fanfare",
			"hooray", "jump", "magic_dust", "magnet", "magnet_pickup", "main_checkpoint", "mission_claim_center",
			"mission_claim_end", "mission_claim_start", "mission_exp_counter", "mission_level_up", "open_gift",
			"pickup_diamond", "score", "unlock", "vulcano_erupt", "woosh", "zoom_in", "zoom_out"
		};

		/// <summary>The tracks AudioManager.FindCurrentMusicName names.</summary>
		public static readonly string[] MusicNames = { "JumpingJoe_music_01", "Jjoe_music_menu", "Ducky Duck" };

		public const int MaxLevel = 20;

		// ---- "loading" ----

		public static void BuildLoading()
		{
			Kit.Add<AnalyticsManager>(Kit.Obj("AnalyticsManager"));
			Kit.Add<AdsManager>(Kit.Obj("AdsManager"), a => a.appKey = "ironsource-app-key");
			Kit.Add<InternetConnectionManager>(Kit.Obj("InternetConnectionManager"));
			Kit.Add<Notifications>(Kit.Obj("Notifications"));

			GameObject missions = Kit.Obj("MissionManager");
			AudioSource missionAudio = Kit.Add<AudioSource>(missions, s => s.playOnAwake = false);
			AudioClip progressClip = Kit.Clip("mission_progress");
			Kit.Add<MissionManager>(missions, m =>
			{
				m.missions = Missions();
				m.activeMissionCount = 3;
				m.audioSource = missionAudio;
				m.soundByMissionType = ((MissionType[]) Enum.GetValues(typeof(MissionType)))
					.Select(t => new SoundByMissionType { missionType = t, audioClip = progressClip }).ToArray();
			});

			Kit.Add<LevelManager>(Kit.Obj("LevelManager"), l =>
			{
				l.maxLevel = MaxLevel;
				l.levels = Levels();
				l.rewardSets = new List<RewardSetModel>();
				l.specialReward = new RewardModel(RewardType.DIAMONDS, 100);
			});
		}

		/// <summary>
		/// One mission (or more) of every MissionType the code counts. The first three are the active
		/// slots of a new player and move in the first Normal run (missions[0], which the missions
		/// tutorial watches, completes in it); the next one takes a claimed slot. reward is the XP
		/// (1 to 3 stars). Ids are whole pref keys. A min is the additional requirement: the value a
		/// run must reach (up to max) for one step; inRow resets the steps on a run that misses it.
		/// </summary>
		static MissionModel[] Missions()
		{
			return new[]
			{
				Mission("mission_01_play_normal", MissionType.PLAY_ADVENTURE_X_TIMES, 3, 1),
				Mission("mission_02_collect_diamonds", MissionType.COLLECT_X_DIAMONDS, 10, 1),
				Mission("mission_03_normal_distance", MissionType.BEAT_X_DISTANCE_IN_ADVENTURE, 1, 2, 10),
				Mission("mission_04_play_normal", MissionType.PLAY_ADVENTURE_X_TIMES, 5, 1),
				Mission("mission_05_open_gifts", MissionType.OPEN_DAILY_REWARD_X_TIMES, 1, 1),
				Mission("mission_06_use_boosts", MissionType.USE_BOOST_X_TIMES, 2, 1),
				Mission("mission_07_use_bombs", MissionType.USE_X_BOMBS, 3, 1),
				Mission("mission_08_diamonds_in_run", MissionType.COLLECT_X_DIAMONDS_IN_SINGLE_GAME, 1, 2, 10),
				Mission("mission_09_avoid_floaters", MissionType.NARROWLY_AVOID_FLOATER_X_TIMES_IN_TOTAL, 3, 2),
				Mission("mission_10_lose_helmets", MissionType.HELMET_DESTROYED_X_TIMES, 2, 2),
				Mission("mission_11_poisoned_jumps", MissionType.MAKE_X_JUMPS_WHILE_POISONED, 10, 2),
				Mission("mission_12_avoid_dragons", MissionType.NARROWLY_AVOID_DRAGON_X_TIMES_IN_TOTAL, 3, 2),
				Mission("mission_13_avoid_crushers", MissionType.NARROWLY_AVOID_CRUSHER_X_TIMES_IN_TOTAL, 3, 2),
				Mission("mission_14_avoid_cannons", MissionType.NARROWLY_AVOID_CANON_X_TIMES_IN_TOTAL, 3, 2),
				Mission("mission_15_magnets_in_run", MissionType.USE_X_MAGNET_IN_A_SINGLE_GAME, 1, 2, 2),
				Mission("mission_16_bombs_in_run", MissionType.USE_X_BOMBS_IN_A_SINGLE_GAME, 1, 2, 2),
				Mission("mission_17_normal_range", MissionType.END_GAME_BETWEEN_X_AND_Y_JUMPS_Z_TUMES_IN_A_ROW_ADVENTURE, 2, 3, 5, 15, true),
				Mission("mission_18_normal_diamonds_row", MissionType.COLLECT_X_OR_MORE_DIAMONDS_IN_Z_GAMES_IN_A_ROW_ADVENTURE, 2, 3, 3, -1, true),
				Mission("mission_19_normal_bombs_row", MissionType.USE_AT_LEAST_X_BOMBS_IN_Y_GAMES_IN_A_ROW_ADVENTURE, 2, 3, 1, -1, true),
				Mission("mission_20_normal_magnet_row", MissionType.GATHER_AT_LEAST_X_DIAMONDS_USING_MANGETS_IN_Y_GAMES_IN_A_ROW_ADVENTURE, 2, 3, 3, -1, true),
				Mission("mission_21_facebook", MissionType.FACEBOOK_LOGIN, 1, 1),
				Mission("mission_22_unlock_hard", MissionType.UNLOCK_HARDCORE, 1, 2),
				Mission("mission_23_unlock_time_attack", MissionType.UNLOCK_TIME_TRIAL, 1, 2),
				Mission("mission_24_play_hard", MissionType.PLAY_HERO_X_TIMES, 2, 1),
				Mission("mission_25_hard_distance", MissionType.BEAT_X_DISTANCE_IN_HARD, 1, 2, 10),
				Mission("mission_26_hard_range", MissionType.END_GAME_BETWEEN_X_AND_Y_JUMPS_Z_TUMES_IN_A_ROW_HARD, 2, 3, 5, 15, true),
				Mission("mission_27_hard_diamonds_row", MissionType.COLLECT_X_OR_MORE_DIAMONDS_IN_Z_GAMES_IN_A_ROW_HARD, 2, 3, 3, -1, true),
				Mission("mission_28_hard_bombs_row", MissionType.USE_AT_LEAST_X_BOMBS_IN_Y_GAMES_IN_A_ROW_HARD, 2, 3, 1, -1, true),
				Mission("mission_29_hard_magnet_row", MissionType.GATHER_AT_LEAST_X_DIAMONDS_USING_MANGETS_IN_Y_GAMES_IN_A_ROW_HARD, 2, 3, 3, -1, true),
				Mission("mission_30_play_time_attack", MissionType.PLAY_RACE_X_TIMES, 2, 1),
			};
		}

		static MissionModel Mission(string id, MissionType type, int maxValue, int reward, int min = -1, int max = -1, bool inRow = false)
		{
			return new MissionModel
			{
				missionId = id,
				descriptionKey = "MISSION_" + type,
				type = type,
				maxValue = maxValue,
				reward = reward,
				rewards = new RewardModel[0],
				missionIcon = Kit.Sprite("mission_" + type.ToString().ToLowerInvariant()),
				checkAdditionalRequirement = min >= 0,
				additionalRequirement = new AdditionalRequirement { min = Math.Max(min, 0), max = max, inRow = inRow },
			};
		}

		/// <summary>
		/// Levels 1 to MaxLevel with LevelManager's own curve (xp = floor(n² / levelFactor²): level 2
		/// at 1 XP, so the first claimed mission levels up). Rewards from level 2 on, in turn: diamonds,
		/// a random character, a random helmet, a random trail.
		/// </summary>
		static List<LevelModel> Levels()
		{
			List<LevelModel> levels = new List<LevelModel>();
			RewardType[] cycle = { RewardType.DIAMONDS, RewardType.RANDOM_CHARACTER, RewardType.RANDOM_HELMET, RewardType.RANDOM_TRAIL };
			for (int n = 1; n <= MaxLevel; n++)
			{
				LevelModel level = new LevelModel(Mathf.FloorToInt(Mathf.Pow(n, 2) / Mathf.Pow(1.4143f, 2)), n);
				RewardType type = n == 1 ? RewardType.DIAMONDS : cycle[(n - 2) % cycle.Length];
				level.rewards[0] = new RewardModel(type, type == RewardType.DIAMONDS ? 25 * n : 0);
				levels.Add(level);
			}
			return levels;
		}

		// ---- play_ds ----

		public static void BuildPlay()
		{
			Kit.Add<GameProgressManager>(Kit.Obj("GameProgressManager"), g => g.currentGameConfig = "");

			GameObject social = Kit.Obj("SocialManager");
			Kit.Add<AchievementsFactory>(social, f => f.achievements = AchievementList());
			Kit.Add<SocialManager>(social, s =>
			{
				s.timeAttackFirstLeaderboardLine = 50;
				s.timeAttackLeaderboardLine = 150;
				s.androidNormalLeaderboardId = "leaderboard_normal";
				s.androidHardLeaderboardId = "leaderboard_hard";
				s.androidTimeAttackLeaderboard50Id = "leaderboard_time_attack_50";
				s.androidTimeAttackLeaderboard150Id = "leaderboard_time_attack_150";
			});

			Kit.Add<FacebookController>(Kit.Obj("FacebookController"), f => { f.facebookId = ""; f.facebookName = ""; });
			Kit.Add<App42Controller>(Kit.Obj("App42Controller"), a => a.debugMode = false);
			Kit.Add<GameStats>(Kit.Obj("GameStats"));

			Kit.Add<AudioManager>(Kit.Obj("AudioManager"), a =>
			{
				SetSerialized(a, "sounds", SoundNames.Select(n => new Sound { name = n, clip = Kit.Clip(n) }).ToArray());
				SetSerialized(a, "musics", MusicNames.Select(n => new Music { name = n, clip = Kit.Clip(n, 120) }).ToArray());
			});

			// Hard mode: score 20 in a Normal run; time attack: reach line 20 within 15 s of a run.
			Kit.Add<Achievements>(Kit.Obj("Achievements"), a =>
			{
				a.unlockHardModeCost = 500;
				a.unlockTimeAttackCost = 500;
				a.hardModeAchievement = new HardModeAchievement { targetScore = 20 };
				a.timeAttackAchievement = new TimeAttackAchievement { targetLine = 20, targetTime = 15 };
			});

			// The character packs (packName = product id) hold World's store-only items.
			Kit.Add<PurchaseApi>(Kit.Obj("PurchaseApi"), p => p.packs = new[]
			{
				new PurchasePack { packName = p.productIdCharacterPack1, charactersId = new List<int> { 7 }, traisId = new List<int>(), helmetsId = new List<int> { 4 } },
				new PurchasePack { packName = p.productIdCharacterPack2, charactersId = new List<int> { 8 }, traisId = new List<int> { 4 }, helmetsId = new List<int>() },
			});
			Kit.Add<Purchaser>(Kit.Obj("Purchaser"));
			Kit.Add<AdsController>(Kit.Obj("AdsController"), a => { a.gamesBetweenAds = 1; a.secondsBetweenAds = 0; });
			Kit.Add<LocalNotificationsManager>(Kit.Obj("LocalNotificationsManager"), l => l.notificationColor = new Color(1f, 0.6f, 0f));
		}

		/// <summary>
		/// A Play Games achievement for every AchievementEventType the code reports. The counted
		/// categories (2-8) add up in prefs; the others are reported with the run's value.
		/// </summary>
		static AchievementModel[] AchievementList()
		{
			return new[]
			{
				Achievement("achievement_climb_25_lines", AchievementEventType.BEAT_X_DISTANCE_IN_ADVENTURE, 25),
				Achievement("achievement_climb_100_lines", AchievementEventType.BEAT_X_DISTANCE_IN_ADVENTURE, 100),
				Achievement("achievement_hard_climb_25_lines", AchievementEventType.BEAT_X_DISTANCE_IN_HARD, 25),
				Achievement("achievement_collect_100_diamonds", AchievementEventType.COLLECT_X_DIAMONDS, 100),
				Achievement("achievement_first_run", AchievementEventType.PLAY_ADVENTURE_X_TIMES, 1),
				Achievement("achievement_play_10_runs", AchievementEventType.PLAY_ADVENTURE_X_TIMES, 10, true),
				Achievement("achievement_use_5_boosts", AchievementEventType.USE_BOOST_X_TIMES, 5),
				Achievement("achievement_lose_5_helmets", AchievementEventType.HELMET_DESTROYED_X_TIMES, 5),
				Achievement("achievement_open_5_gifts", AchievementEventType.OPEN_DAILY_REWARD_X_TIMES, 5),
				Achievement("achievement_unlock_hard_mode", AchievementEventType.UNLOCK_HARDCORE, 1),
				Achievement("achievement_unlock_time_attack", AchievementEventType.UNLOCK_TIME_TRIAL, 1),
				Achievement("achievement_facebook_login", AchievementEventType.FACEBOOK_LOGIN, 1),
				Achievement("achievement_20_diamonds_in_a_run", AchievementEventType.COLLECT_X_DIAMONDS_IN_SINGLE_GAME, 20),
			};
		}

		static AchievementModel Achievement(string id, AchievementEventType category, int value, bool incremental = false)
		{
			return new AchievementModel { achievementId = id, category = category, value = value, incremental = incremental };
		}

		/// <summary>Sets a [SerializeField] private field, as the inspector does.</summary>
		static void SetSerialized(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		public static void LinkPlay()
		{
			Kit.Find<AudioManager>().soundModel = Kit.Find<SoundModel>();
			Kit.Find<App42Controller>().timeModel = Kit.Find<TimeModel>();

			Purchaser purchaser = Kit.Find<Purchaser>();
			purchaser.adsManager = Kit.Find<AdsManager>();
			purchaser.gameController = Kit.Find<GameController>();
			purchaser.diamondsModel = Kit.Find<DiamondsModel>();
			MonoBehaviour shop = Kit.Find<ShopController>(), offer = Kit.Find<SpecialOfferController>();
			purchaser.removeAdsPrice = Price(shop, "RemoveAdsPrice");
			purchaser.pack1Price = Price(shop, "Pack1Price");
			purchaser.pack2Price = Price(shop, "Pack2Price");
			purchaser.pack3Price = Price(shop, "Pack3Price");
			purchaser.pack4Price = Price(shop, "Pack4Price");
			purchaser.characterPack1Price = Price(shop, "CharacterPack1Price");
			purchaser.characterPack2Price = Price(shop, "CharacterPack2Price");
			purchaser.specialProductPrice = Price(offer, "SpecialOfferPrice");
		}

		/// <summary>A price label (a Text named so) in the tree of the shop or of the special offer (Screens).</summary>
		static Text Price(MonoBehaviour owner, string name)
		{
			return owner == null ? null : owner.GetComponentsInChildren<Text>(true).FirstOrDefault(t => t.name == name);
		}
	}
}
