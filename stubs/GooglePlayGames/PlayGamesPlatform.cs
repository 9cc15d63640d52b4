// Stand-in for Google Play Games (PlayGamesPlatform): sign-in succeeds at once; reported scores,
// achievement progress and steps, the signed-in state and the saved games' metadata are kept in
// playgames.json in the data folder (see SavedGame.cs for the saved data), so what a run posts or
// saves can be read back. The native UIs print the stored scores and achievements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>
	/// What playgames.json holds.
	/// </summary>
	class PlayGamesState
	{
		public class SavedGameInfo
		{
			public string description { get; set; }
			public long totalTimePlayedTicks { get; set; }
		}

		public bool signedIn { get; set; }
		public Dictionary<string, List<long>> leaderboards { get; set; } = new Dictionary<string, List<long>>();
		public Dictionary<string, double> achievementProgress { get; set; } = new Dictionary<string, double>();
		public Dictionary<string, int> achievementSteps { get; set; } = new Dictionary<string, int>();
		public Dictionary<string, SavedGameInfo> savedGames { get; set; } = new Dictionary<string, SavedGameInfo>();

		static string path()
		{
			return Path.Combine(Application.persistentDataPath, "playgames.json");
		}

		public static PlayGamesState load()
		{
			return File.Exists(path()) ? JsonSerializer.Deserialize<PlayGamesState>(File.ReadAllText(path())) : new PlayGamesState();
		}

		public void save()
		{
			File.WriteAllText(path(), JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
		}

		/// <summary>
		/// The highest score reported to the board, or 0.
		/// </summary>
		public long best(string board)
		{
			long best = 0;
			List<long> scores;
			if (leaderboards.TryGetValue(board, out scores))
			{
				foreach (long score in scores)
				{
					best = Math.Max(best, score);
				}
			}
			return best;
		}
	}

	class PlayGamesScore : IScore
	{
		public long value { get; set; }
	}

	class PlayGamesLeaderboard : ILeaderboard
	{
		PlayGamesPlatform platform;

		public PlayGamesLeaderboard(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		public string id { get; set; }
		public IScore localUserScore { get; private set; } = new PlayGamesScore();

		/// <summary>
		/// Loads the local user's best score on the board (0 when none).
		/// </summary>
		public void LoadScores(Action<bool> callback)
		{
			if (!platform.authenticated)
			{
				callback(false);
				return;
			}
			localUserScore = new PlayGamesScore { value = PlayGamesState.load().best(id) };
			callback(true);
		}
	}

	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		static PlayGamesPlatform instance;

		bool signedIn;
		ISavedGameClient savedGameClient;

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (instance == null)
			{
				instance = new PlayGamesPlatform();
			}
		}

		/// <summary>
		/// Makes this platform Social.Active.
		/// </summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		PlayGamesPlatform()
		{
			savedGameClient = new SavedGameClient(this);
		}

		public ISavedGameClient SavedGame
		{
			get { return savedGameClient; }
		}

		public ILocalUser localUser
		{
			get { return this; }
		}

		public bool authenticated
		{
			get { return signedIn; }
		}

		/// <summary>
		/// Here the callback always gets true and no sign-in screen appears, while the real call
		/// can answer false, for example when the player cancels.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			setSignedIn(true);
			System.Console.WriteLine("[PlayGames] signed in");
			callback(true);
		}

		public void SignOut()
		{
			setSignedIn(false);
			System.Console.WriteLine("[PlayGames] signed out");
		}

		void setSignedIn(bool value)
		{
			signedIn = value;
			PlayGamesState state = PlayGamesState.load();
			state.signedIn = value;
			state.save();
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!signedIn)
			{
				callback(false);
				return;
			}
			PlayGamesState state = PlayGamesState.load();
			if (!state.leaderboards.ContainsKey(board))
			{
				state.leaderboards[board] = new List<long>();
			}
			state.leaderboards[board].Add(score);
			state.save();
			System.Console.WriteLine("[PlayGames] score " + score + " posted to leaderboard " + board);
			callback(true);
		}

		/// <summary>
		/// Keeps the highest progress (percent) reported for the achievement.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!signedIn)
			{
				callback(false);
				return;
			}
			// Any percent is stored as given here. On the real platform a standard achievement is
			// revealed by 0 and unlocked by 100, and other values are ignored. An incremental
			// achievement has the percent turned into steps.
			PlayGamesState state = PlayGamesState.load();
			double old;
			state.achievementProgress.TryGetValue(achievementID, out old);
			state.achievementProgress[achievementID] = Math.Max(old, progress);
			state.save();
			System.Console.WriteLine("[PlayGames] achievement " + achievementID + " progress " + progress + "%");
			callback(true);
		}

		/// <summary>
		/// Raises the achievement's count to at least the steps given; it never falls.
		/// </summary>
		public void SetStepsAtLeast(string achievementID, int steps, Action<bool> callback)
		{
			if (!signedIn)
			{
				callback(false);
				return;
			}
			PlayGamesState state = PlayGamesState.load();
			int old;
			state.achievementSteps.TryGetValue(achievementID, out old);
			state.achievementSteps[achievementID] = Math.Max(old, steps);
			state.save();
			System.Console.WriteLine("[PlayGames] achievement " + achievementID + " steps " + state.achievementSteps[achievementID]);
			callback(true);
		}

		public ILeaderboard CreateLeaderboard()
		{
			return new PlayGamesLeaderboard(this);
		}

		public void ShowLeaderboardUI()
		{
			PlayGamesState state = PlayGamesState.load();
			System.Console.WriteLine("[PlayGames] leaderboards:");
			foreach (string board in state.leaderboards.Keys)
			{
				System.Console.WriteLine("[PlayGames]   " + board + ": best " + state.best(board));
			}
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			System.Console.WriteLine("[PlayGames] leaderboard " + leaderboardId + ": best " + PlayGamesState.load().best(leaderboardId));
		}

		public void ShowAchievementsUI()
		{
			PlayGamesState state = PlayGamesState.load();
			System.Console.WriteLine("[PlayGames] achievements:");
			foreach (KeyValuePair<string, double> pair in state.achievementProgress)
			{
				System.Console.WriteLine("[PlayGames]   " + pair.Key + ": " + pair.Value + "%");
			}
			foreach (KeyValuePair<string, int> pair in state.achievementSteps)
			{
				System.Console.WriteLine("[PlayGames]   " + pair.Key + ": " + pair.Value + " steps");
			}
		}
	}
}
