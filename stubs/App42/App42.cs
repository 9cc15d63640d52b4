// Stand-in for the App42 SDK (the game's server): linked Facebook users and saved scores are kept
// in app42_scores.json in the data folder. The top-N call answers each user's best score for the
// game, highest first; every user in the file counts as one of the player's friends. As the real
// SDK answers from the network, callbacks (OnSuccess / OnException) come on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using com.shephertz.app42.paas.sdk.csharp.game;
using UnityEngine;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public interface App42CallBack
	{
		void OnSuccess(object response);
		void OnException(Exception e);
	}

	public static class App42Log
	{
		static bool debug;

		public static void SetDebug(bool isDebug)
		{
			debug = isDebug;
		}

		public static void Console(string message)
		{
			if (debug)
			{
				Debug.Log("[App42] " + message);
			}
		}
	}

	public class ServiceAPI
	{
		/// <summary>
		/// apiKey and secretKey are ignored here, while the real SDK uses them to authenticate its
		/// requests to the server.
		/// </summary>
		public ServiceAPI(string apiKey, string secretKey)
		{
		}

		public social.SocialService BuildSocialService()
		{
			return new social.SocialService();
		}

		public ScoreBoardService BuildScoreBoardService()
		{
			return new ScoreBoardService();
		}
	}

	/// <summary>
	/// The server's data file, and the answers it sends on the next frame.
	/// </summary>
	class App42Server : MonoBehaviour
	{
		public class Data
		{
			public Dictionary<string, string> users { get; set; } = new Dictionary<string, string>();
			public List<ScoreData> scores { get; set; } = new List<ScoreData>();
		}

		public class ScoreData
		{
			public string scoreId { get; set; }
			public string game { get; set; }
			public string userName { get; set; }
			public double value { get; set; }
			public DateTime createdOn { get; set; }
		}

		const string FILE = "app42_scores.json";

		static App42Server instance;
		List<Action> answers = new List<Action>();

		static string path()
		{
			return Path.Combine(Application.persistentDataPath, FILE);
		}

		public static Data load()
		{
			return File.Exists(path()) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path())) : new Data();
		}

		public static void save(Data data)
		{
			File.WriteAllText(path(), JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
		}

		public static Game.Score toScore(Data data, ScoreData s)
		{
			string name;
			if (!data.users.TryGetValue(s.userName, out name))
			{
				name = s.userName;
			}
			return new Game.Score(s.scoreId, s.userName, s.value, s.createdOn, new Game.Score.FacebookProfile(s.userName, name));
		}

		public static void answer(App42CallBack callback, object response)
		{
			System.Console.WriteLine("[App42] answered " + response);
			later(() => callback.OnSuccess(response));
		}

		public static void fail(App42CallBack callback, string message)
		{
			System.Console.WriteLine("[App42] failed: " + message);
			later(() => callback.OnException(new Exception(message)));
		}

		static void later(Action action)
		{
			if (!instance)
			{
				GameObject go = new GameObject("App42");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<App42Server>();
			}
			instance.answers.Add(action);
		}

		void Update()
		{
			List<Action> now = new List<Action>(answers);
			answers.Clear();
			foreach (Action action in now)
			{
				action();
			}
		}
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.user
{
	// Imported by App42Controller; nothing in it is used.
	internal static class UserService
	{
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.social
{
	public class SocialService
	{
		/// <summary>
		/// Records the user (a Facebook id) with the Facebook name; answers the user name.
		/// </summary>
		public void LinkUserFacebookAccount(string userName, string accessToken, App42CallBack callback)
		{
			// accessToken is never checked here, and the stored name is FB.UserName only for the
			// local user's id; any other id is stored as its own name, whereas the real SDK gets
			// the profile from Facebook with the token.
			App42Server.Data data = App42Server.load();
			data.users[userName] = userName == Facebook.Unity.FB.UserId ? Facebook.Unity.FB.UserName : userName;
			App42Server.save(data);
			System.Console.WriteLine("[App42] linked Facebook account " + userName);
			App42Server.answer(callback, userName);
		}
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.game
{
	public class Game
	{
		public class Score
		{
			public class FacebookProfile
			{
				string id;
				string name;

				public FacebookProfile(string id, string name)
				{
					this.id = id;
					this.name = name;
				}

				public string GetId()
				{
					return id;
				}

				public string GetName()
				{
					return name;
				}

				public string GetPicture()
				{
					return "https://graph.facebook.com/" + id + "/picture";
				}
			}

			string scoreId;
			string userName;
			double value;
			DateTime createdOn;
			FacebookProfile facebookProfile;

			public Score(string scoreId, string userName, double value, DateTime createdOn, FacebookProfile facebookProfile)
			{
				this.scoreId = scoreId;
				this.userName = userName;
				this.value = value;
				this.createdOn = createdOn;
				this.facebookProfile = facebookProfile;
			}

			public string GetScoreId()
			{
				return scoreId;
			}

			public string GetUserName()
			{
				return userName;
			}

			public double GetValue()
			{
				return value;
			}

			/// <summary>
			/// Changes this copy only; the server keeps its value.
			/// </summary>
			public void SetValue(double value)
			{
				this.value = value;
			}

			public DateTime GetCreatedOn()
			{
				return createdOn;
			}

			public FacebookProfile GetFacebookProfile()
			{
				return facebookProfile;
			}

			public override string ToString()
			{
				return userName + " " + value;
			}
		}

		string name;
		List<Score> scoreList;

		public Game(string name, List<Score> scoreList)
		{
			this.name = name;
			this.scoreList = scoreList;
		}

		public string GetName()
		{
			return name;
		}

		public List<Score> GetScoreList()
		{
			return scoreList;
		}

		public override string ToString()
		{
			return "game " + name + " [" + string.Join(", ", scoreList) + "]";
		}
	}

	public class ScoreBoardService
	{
		public void SaveUserScore(string gameName, string userName, double gameScore, App42CallBack callback)
		{
			App42Server.Data data = App42Server.load();
			App42Server.ScoreData s = new App42Server.ScoreData
			{
				scoreId = Guid.NewGuid().ToString("N"),
				game = gameName,
				userName = userName,
				value = gameScore,
				createdOn = DateTime.UtcNow
			};
			data.scores.Add(s);
			App42Server.save(data);
			App42Server.answer(callback, new Game(gameName, new List<Game.Score> { App42Server.toScore(data, s) }));
		}

		public void EditScoreValueById(string scoreId, double gameScore, App42CallBack callback)
		{
			App42Server.Data data = App42Server.load();
			App42Server.ScoreData s = data.scores.Find(score => score.scoreId == scoreId);
			if (s == null)
			{
				App42Server.fail(callback, "Score by the id '" + scoreId + "' does not exist.");
				return;
			}
			s.value = gameScore;
			App42Server.save(data);
			App42Server.answer(callback, new Game(s.game, new List<Game.Score> { App42Server.toScore(data, s) }));
		}

		/// <summary>
		/// Each user's best score for the game, highest first, at most max of them.
		/// </summary>
		public void GetTopNRankersFromFacebook(string gameName, string accessToken, int max, App42CallBack callback)
		{
			// accessToken is ignored here, while the real call uses it to find the player's
			// Facebook friends and ranks only them.
			App42Server.Data data = App42Server.load();
			Dictionary<string, App42Server.ScoreData> best = new Dictionary<string, App42Server.ScoreData>();
			foreach (App42Server.ScoreData s in data.scores)
			{
				if (s.game == gameName && (!best.ContainsKey(s.userName) || s.value > best[s.userName].value))
				{
					best[s.userName] = s;
				}
			}

			List<App42Server.ScoreData> ranked = new List<App42Server.ScoreData>(best.Values);
			ranked.Sort((a, b) => b.value.CompareTo(a.value));
			List<Game.Score> scores = new List<Game.Score>();
			for (int i = 0; i < ranked.Count && i < max; i++)
			{
				scores.Add(App42Server.toScore(data, ranked[i]));
			}
			App42Server.answer(callback, new Game(gameName, scores));
		}
	}
}
