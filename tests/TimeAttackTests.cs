using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 3, the time attack run.</summary>
	public class TimeAttackTests
	{
		/// <summary>Unlocked with a dev build's diamonds: the first run sets the record of each
		/// checkpoint it reaches (line 10, then the main checkpoint 50); the stats show the distance,
		/// the time and checkpoint 50 against its best; the replay shows the record ahead, then the
		/// time gained on it.</summary>
		[Fact]
		public void CheckpointsShowTheRecordOrTheDifferenceAndTheStatsTheMainCheckpoints()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				play.Run("wait 3; click DiamondsController.onClick; click MainMenuController.onUnlockTimeAttackClick; wait 1; "
					+ "click MainMenuController.onUnlockModeSkipClick; wait 1; quit", devBuild: true);
				string run = play.Run("wait 3; click MainMenuController.onStartTimeAttackGameClick; wait 1.5; "
					+ Jumps.Of("LRLRLLLRLRL") + "screen; " + Jumps.Of("RLRRRLLLRRLRLLRLRLRLRLRLRRLLRLRRRRRRLRLR") + "screen; "
					+ Jumps.Of("LLLR") + "wait 1.5; click GameOverController.hideContinueShowStats; wait 1; screen; "
					+ "click TimeStatsController.restartGame; wait 3; " + Jumps.Of("LLLRRLLR", "0.2") + "screen; " + Jumps.Of("LRR", "0.2") + "screen");

				string[] screens = run.Split("[Screen] DiamondsText");
				Assert.Contains("[Screen] ScoreCounter: 00:03.28", screens[1]);
				Assert.Contains("[Screen] Text: 02.71", screens[1]);
				Assert.Contains("[Screen] Text: 14.71", screens[2]);
				Assert.Contains("end_game.time_attack {time=16199, diamonds=20, deathCause=fall, continue_game=no, score=55}", run);
				Assert.Contains("[Screen] StatsDistance: Distance: <color=#FFFFFF>55</color>", screens[3]);
				Assert.Contains("[Screen] StatsTime: 00:16.19", screens[3]);
				Assert.Contains("[Screen] Checkpoint50Time: 00:14.71", screens[3]);
				Assert.Contains("[Screen] Checkpoint50Best: Best 00:14.71", screens[3]);
				Assert.Contains("[Screen] Checkpoint100Time: -", screens[3]);
				Assert.Contains("[Screen] Text: 00:02.71", screens[4]);
				Assert.Contains("[Screen] Text: -00.44", screens[5]);
				Assert.Contains("\\u0022line\\u0022:50,\\u0022time\\u0022:14.71", play.Prefs());
			}
		}
	}

	/// <summary>The checkpoint lines of a time attack run: the record ahead, then on reaching it the
	/// time (first run) or the difference from the record, which a faster time replaces.</summary>
	public class TimeCheckpointTests : RunInProcess
	{
		static TimeCheckpoint Checkpoint(int line)
		{
			return Object.FindObjectsOfType<TimeCheckpoint>().Single(c => Field<int>(c, "lineNumber") == line);
		}

		static TextMesh Text(int line) { return Field<TextMesh>(Checkpoint(line), "textMesh"); }

		[Fact]
		public void ACheckpointShowsTheRecordAheadThenTheTimeOrTheDifference()
		{
			StartRun("onStartTimeAttackGameClick");
			// Unlocked (as for diamonds), so that reaching line 20 early earns no unlock to play.
			Achievements.i.getTimeAttackAchievement().unlock();
			ClimbTo(4);
			Run("wait 1");
			Assert.Equal(Game.getRunTimerText(), Text(10).text);
			ClimbTo(10);
			float first10 = Game.timeModel.getTimeRecord(10);
			Assert.NotEqual(0, first10);
			Assert.Equal(GameModel.formatTimerShort(first10), Text(10).text);
			ClimbTo(20);
			float first20 = Game.timeModel.getTimeRecord(20);
			ClimbAndJump((line, x) => Cell(line, x) == GameModel.BRICK_NONE);

			StartRun("onStartTimeAttackGameClick");
			ClimbTo(4);
			Assert.Equal(GameModel.formatTimer(first10), Text(10).text);
			ClimbTo(10);
			float second10 = Game.timeModel.getTimeRecord(10);
			Assert.True(second10 < first10);
			Assert.Equal("-" + GameModel.formatTimerShort(first10 - second10), Text(10).text);
			Assert.Equal(new Color32(20, 180, 40, 255), (Color32) Text(10).color);
			Run("wait 2");
			ClimbTo(20);
			Assert.StartsWith("+", Text(20).text);
			Assert.Equal(Color.red, Text(20).color);
			Assert.Equal(first20, Game.timeModel.getTimeRecord(20));
		}
	}
}
