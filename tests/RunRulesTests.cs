using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules a run rests on: how lines are built, what a jump lands on, and where a
	/// continue puts the square back.</summary>
	public class RunRulesTests : RunInProcess
	{
		/// <summary>buildLine keeps the way up open: from every brick the square can stand on (a
		/// normal brick, or moving spikes), one of its two jumps lands on another, in every level of
		/// a Normal run (its first 300 lines).</summary>
		[Fact]
		public void EveryStandableBrickHasAStandableBrickOneJumpAway()
		{
			StartRun();
			MethodInfo addNewLine = typeof(GameController).GetMethod("addNewLine", BindingFlags.NonPublic | BindingFlags.Instance);
			for (int line = Lines.Count; line <= 300; line++)
				addNewLine.Invoke(Game, new object[] { line });

			for (int line = 0; line < 300; line++)
				for (int x = 0; x < GameModel.BRICKS_PER_LINE; x++)
					if (Game.isHarmlessBrick(line, x))
						Assert.True(Game.isHarmlessBrick(line + 1, Landing(line, x, true)) || Game.isHarmlessBrick(line + 1, Landing(line, x, false)),
							"line " + line + ", brick " + x);
		}

		/// <summary>Past the lines of every level, a Normal run's levels start again from the first.</summary>
		[Fact]
		public void PastTheLastLevelTheLevelsStartAgain()
		{
			StartRun();
			MethodInfo levelOf = typeof(GameController).GetMethod("getLineLevelNumber", BindingFlags.NonPublic | BindingFlags.Instance);
			int total = 0;
			foreach (GameController.LevelConfig level in Game.levels) total += level.duration;
			Assert.Equal(0, levelOf.Invoke(Game, new object[] { total }));
			Assert.Equal(1, levelOf.Invoke(Game, new object[] { total + Game.levels[0].duration }));
		}

		/// <summary>A jump onto an empty cell, or past either end of the line, is a fall: the run is
		/// over, the line scores nothing; before line 10 the stats show without a continue offer.</summary>
		[Fact]
		public void AJumpOntoNothingFalls()
		{
			StartRun();
			ClimbAndJump((line, x) => x >= 0 && x < GameModel.BRICKS_PER_LINE && Cell(line, x) == GameModel.BRICK_NONE);
			int fellOn = Game.getCurrentLine();
			Assert.True(Game.isGameOver());
			Assert.Equal(GameStats.DEATH_CAUSE_FALL, GameStats.i.runDeathCause);
			Assert.Equal(fellOn - 1, Game.scoreModel.getScore());
			Run("wait 1");
			Assert.True(fellOn < 10);
			Assert.True(GameOverController.i.normalStatsController.gameObject.activeSelf);
			Assert.False(GameOverController.i.continueGameController.gameObject.activeSelf);

			StartRun();
			ClimbAndJump((line, x) => x < 0 || x >= GameModel.BRICKS_PER_LINE);
			Assert.True(Game.isGameOver());
			Assert.Equal(GameStats.DEATH_CAUSE_FALL, GameStats.i.runDeathCause);
		}

		/// <summary>Only a brick the square stood on safely is the revival spot: after spikes kill it
		/// on line 10 or later, the continue puts it back on the brick before (its line, index and
		/// place), and the run goes on from there.</summary>
		[Fact]
		public void AContinueRevivesOnTheLastSafeBrickNotOnSpikes()
		{
			StartRun();
			int safeX = 0;
			Vector3 safe = ClimbAndJump((line, x) =>
			{
				safeX = X;
				return line > 10 && Cell(line, x) == GameModel.BRICK_SPIKE;
			});
			int spikesLine = Game.getCurrentLine();
			Run("wait 1");
			Assert.True(Game.isGameOver());
			Assert.Equal(GameStats.DEATH_CAUSE_SPIKE, GameStats.i.runDeathCause);

			Run("click ContinueGameController.continueGameForVideo; wait 1");
			Assert.False(Game.isGameOver());
			Assert.Equal(spikesLine - 1, Game.getCurrentLine());
			Assert.Equal(safeX, X);
			Assert.Equal(safe, Game.square.transform.position);
			ClimbTo(spikesLine + 1);
			Assert.False(Game.isGameOver());
		}
	}
}
