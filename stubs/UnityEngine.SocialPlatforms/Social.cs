// Stand-in for Unity's social API (Social and the UnityEngine.SocialPlatforms interfaces): Social
// passes each call on to the active platform (PlayGamesPlatform once it is activated). Until a
// platform is activated, the local user is signed out and every call fails.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		long value { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		IScore localUserScore { get; }
		void LoadScores(Action<bool> callback);
	}

	/// <summary>
	/// The platform before one is activated.
	/// </summary>
	class NoPlatform : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser
		{
			get { return this; }
		}

		public bool authenticated
		{
			get { return false; }
		}

		public void Authenticate(Action<bool> callback)
		{
			callback(false);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			callback(false);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			callback(false);
		}

		public ILeaderboard CreateLeaderboard()
		{
			return null;
		}

		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static ISocialPlatform active = new NoPlatform();

		public static ISocialPlatform Active
		{
			get { return active; }
			set { active = value; }
		}

		public static ILocalUser localUser
		{
			get { return active.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			active.ReportProgress(achievementID, progress, callback);
		}

		public static ILeaderboard CreateLeaderboard()
		{
			return active.CreateLeaderboard();
		}

		public static void ShowAchievementsUI()
		{
			active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			active.ShowLeaderboardUI();
		}
	}
}
