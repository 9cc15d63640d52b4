/*
 * Checks that ScoreModel keeps a best score for each game mode across a Launch and that only a
 * higher score raises it.
 */
using Xunit;

namespace Game.Tests
{
	public class ScoreModelTests : GameTest
	{
		[Fact]
		public void BestScoreIsKeptPerModeAndOnlyAHigherScoreBeatsIt()
		{
			GameModel.gameMode = GameModel.GameMode.Normal;
			ScoreModel score = Make<ScoreModel>();
			for (int line = 0; line < 5; line++) score.addScore(1);
			Assert.Equal(5, score.getHighscore());
			Assert.True(score.isHighscore());

			Launch();
			GameModel.gameMode = GameModel.GameMode.Normal;
			score = Make<ScoreModel>();
			for (int line = 0; line < 3; line++) score.addScore(1);
			Assert.Equal(3, score.getScore());
			Assert.Equal(5, score.getHighscore());
			Assert.False(score.isHighscore());

			GameModel.gameMode = GameModel.GameMode.Hard;
			Assert.Equal(0, score.getHighscore());
			score.addScore(1);
			// Hard's best was 0, so the run's score of 4 (three Normal lines, then one in Hard)
			// becomes Hard's best, while Normal's best stays at 5.
			Assert.Equal(4, score.getHighscore());
			Assert.Equal(5, score.getHighscore(GameModel.GameMode.Normal));

			// A score written past addScore is not believed.
			score.score += 100;
			Assert.Equal(0, score.getScore());
		}
	}
}
