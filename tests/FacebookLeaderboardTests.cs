using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using App42Game = com.shephertz.app42.paas.sdk.csharp.game.Game;
using Facebook.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 17, from the start: the Facebook login with its gift, the friends' scores per mode,
	/// a friend's mark on the lines of a run.</summary>
	public class FacebookLeaderboardTests
	{
		const string Login = "wait 3; click MainMenuController.onFriendsClick; wait 1; click LeaderboardFriendView.onFbLoginClick; wait 2; "
			+ "click MainMenuController.onGiftRewardSkipClick; wait 1";

		/// <summary>Alice's first login posts her best (2 lines) and gives the gift; Bob's phone, on the
		/// same server (the scores file), sees her above him per mode and her name on line 2 of his run.</summary>
		[Fact]
		public void AFriendsScoreShowsPerModeAndMarksItsLineInARun()
		{
			using (Play alice = new Play { facebookId = "111", facebookName = "Alice" })
			using (Play bob = new Play { facebookId = "222", facebookName = "Bob" })
			{
				alice.Run("wait 4; swipe left; wait 0.5; swipe right; wait 0.5; swipe left; wait 0.5; swipe left; wait 3; quit");
				string login = alice.Run(Login);
				Assert.Contains("[Facebook] logged in as Alice (111)", login);
				Assert.Contains("[Analytics] open_gift {type=fb}", login);
				Assert.Contains("\"facebook_login_status\": 1", alice.Prefs());
				Assert.Contains("\"diamonds\": 51", alice.Prefs());

				bob.Run("wait 4; quit");
				File.Copy(Path.Combine(alice.data, "app42_scores.json"), Path.Combine(bob.data, "app42_scores.json"));
				string run = bob.Run(Login + "; screen; click LeaderboardFriendView.onHeroModeClick HeroModeButton; wait 0.5; screen; "
					+ "click LeaderboardFriendView.onBackClick; wait 1; click MainMenuController.onStartNormalGameClick; wait 1.5; screen");
				int hero = run.IndexOf("onHeroModeClick"), start = run.IndexOf("onStartNormalGameClick");
				string normalBoard = run.Substring(0, hero), heroBoard = run.Substring(hero, start - hero);
				Assert.Contains("[Screen] Name: Alice\n[Screen] Points: Points: 2\n[Screen] Position: <color=#F5CD6F>1</color>\n[Screen] Name: Bob\n[Screen] Points: Points: -", normalBoard);
				Assert.Contains("[Screen] Name: Alice\n[Screen] Points: Points: -", heroBoard);
				Assert.Contains("[Screen] Text: Alice", run.Substring(start));
			}
		}
	}

	/// <summary>App42Controller's rules on phones that share one server (the scores file of the test's
	/// data folder): the Race (time attack) board ranks lower times first and no time last; the
	/// player's own entry is kept up to date with the local record.</summary>
	public class App42RuleTests : GameTest, IDisposable
	{
		/// <summary>A phone of the Facebook user: the game as a fresh process has it (App42Controller's
		/// static queues and caches too), its local bests, logged in; its first login links the account,
		/// posts the bests and loads the boards.</summary>
		static App42Controller Phone(string id, string name, int normalBest, float raceSeconds, out TimeModel times)
		{
			Type type = typeof(App42Controller);
			BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
			foreach (string queue in new[] { "defaultScoreToSend", "leaderboardToLoad" })
				type.GetField(queue, statics).SetValue(null, new List<GameModel.GameMode> { GameModel.GameMode.Normal, GameModel.GameMode.Hard, GameModel.GameMode.TimeAttack });
			type.GetField("leaderboardsByMode", statics).SetValue(null, new Dictionary<GameModel.GameMode, List<App42Game.Score>>());
			type.GetField("timeAttackScore", statics).SetValue(null, null);
			App42Controller.init = false;
			App42Controller._leaderboardReady = null;

			Launch();
			PlayerPrefs.DeleteAll();
			Environment.SetEnvironmentVariable("FB_USER_ID", id);
			Environment.SetEnvironmentVariable("FB_USER_NAME", name);
			FB.LogInWithReadPermissions(new[] { "user_friends" }, null);
			Prefs.saveHighscore(GameModel.GameMode.Normal, normalBest);
			Make<FacebookController>();
			Make<ScoreModel>();
			Make<SocialManager>(s => s.timeAttackLeaderboardLine = 150).enabled = false;
			TimeModel model = times = Make<TimeModel>();
			App42Controller app42 = Make<App42Controller>(a => { a.timeModel = model; a.debugMode = false; });
			Frame();
			if (raceSeconds > 0) times.setTimeRecord(150, raceSeconds);
			app42.linkUserFacebookAccount(id, FacebookController.i.GetAccessToken);
			Frames();
			return app42;
		}

		static void Frames() { for (int f = 0; f < 20; f++) Frame(); }

		/// <summary>The board of the mode as the friends' view gets it: "name value, ...".</summary>
		static string Board(App42Controller app42, GameModel.GameMode mode)
		{
			string board = null;
			App42Controller.App42ControllerDelegate got = (scores, m) =>
				board = string.Join(", ", scores.Select(s => s.GetFacebookProfile().GetName() + " " + s.GetValue()));
			app42.loadFriendsSuccess += got;
			app42.getLeaderboards(FacebookController.i.GetAccessToken, mode);
			app42.loadFriendsSuccess -= got;
			return board;
		}

		[Fact]
		public void TheRaceBoardRanksLowerTimesFirstAndNoTimeLastAndTakesTheLocalRecord()
		{
			Phone("201", "Carol", 5, 9.25f, out _);
			Phone("202", "Dave", 0, 0, out _);
			Phone("203", "Erin", 12, 5.5f, out _);
			App42Controller me = Phone("111", "Me", 7, 8.75f, out TimeModel times);
			Assert.Equal("Erin 550, Me 875, Carol 925, Dave 0", Board(me, GameModel.GameMode.TimeAttack));
			Assert.Equal("Erin 12, Me 7, Carol 5, Dave 0", Board(me, GameModel.GameMode.Normal));

			// Friends' marks: a friend whose best is that line; never the player's own.
			Assert.Equal("Erin", me.getAllScoresByLineNumber(12, GameModel.GameMode.Normal).Single().GetFacebookProfile().GetName());
			Assert.Empty(me.getAllScoresByLineNumber(7, GameModel.GameMode.Normal));

			// A faster local record replaces the player's entry on the next load, and on the server.
			times.setTimeRecord(150, 7.5f);
			me.reloadLeaderboards();
			Frames();
			Assert.Equal("Erin 550, Me 750, Carol 925, Dave 0", Board(me, GameModel.GameMode.TimeAttack));
			App42Controller carol = Phone("201", "Carol", 5, 9.25f, out _);
			Assert.Equal("Erin 550, Me 750, Carol 925, Dave 0", Board(carol, GameModel.GameMode.TimeAttack));
		}

		/// <summary>A time attack result edits the player's known entry only when it is faster, or when
		/// the entry has no time yet; with no known entry (the first login) a new score is saved.</summary>
		[Fact]
		public void ATimeAttackResultEditsTheEntryOnlyWhenFasterOrWhenItHasNoTime()
		{
			App42Controller me = Phone("111", "Me", 0, 9.25f, out _);
			me.saveUserScore(800, GameModel.GameMode.TimeAttack);
			me.saveUserScore(1000, GameModel.GameMode.TimeAttack);
			Frames();

			App42Controller dave = Phone("202", "Dave", 0, 0, out _);
			Assert.Equal("Me 800, Dave 0", Board(dave, GameModel.GameMode.TimeAttack));
			dave.saveUserScore(1500, GameModel.GameMode.TimeAttack);
			Frames();
			dave.reloadLeaderboards();
			Frames();
			Assert.Equal("Me 800, Dave 1500", Board(dave, GameModel.GameMode.TimeAttack));
		}

		/// <summary>The boards load in turn, each once under its own mode: loadAllLeaderboards queues
		/// the three; a load that the server fails is reported once and the next mode loads.</summary>
		[Fact]
		public void TheBoardsLoadInTurnEachUnderItsModeAndAFailedLoadOnce()
		{
			App42Controller me = Phone("111", "Me", 7, 8.75f, out _);
			List<string> loads = new List<string>();
			me.loadFriendsSuccess += (scores, mode) => loads.Add(mode + " " + string.Join(", ", scores.Select(s => s.GetValue())));
			me.loadFriendsFail += (scores, mode) => loads.Add(mode + " failed");
			me.loadAllLeaderboards();
			Frames();
			Assert.Equal(new[] { "Normal 7", "Hard 0", "TimeAttack 875" }, loads);

			loads.Clear();
			me.reloadLeaderboards();
			// The server's answer to the Normal board is a failure.
			Type server = typeof(App42Game).Assembly.GetType("com.shephertz.app42.paas.sdk.csharp.App42Server");
			object answers = server.GetField("answers", BindingFlags.Instance | BindingFlags.NonPublic)
				.GetValue(server.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
			((List<Action>) answers).Clear();
			object response = typeof(App42Controller).GetField("fbLeaderboardResponse", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(me);
			((com.shephertz.app42.paas.sdk.csharp.App42CallBack) response).OnException(new Exception("timeout"));
			Frames();
			Assert.Equal(new[] { "Normal failed", "Hard 0", "TimeAttack 875" }, loads);
		}

		public new void Dispose()
		{
			Environment.SetEnvironmentVariable("FB_USER_ID", null);
			Environment.SetEnvironmentVariable("FB_USER_NAME", null);
			base.Dispose();
		}
	}
}
