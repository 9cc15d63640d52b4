using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 19, from the start: the score screenshot and the level-up screenshot go to the
	/// Android share intent with their texts.</summary>
	public class ShareTests
	{
		[Fact]
		public void TheScoreAndTheLevelUpAreSharedAsScreenshotsWithTheirTexts()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string score = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; swipe left; wait 0.5; swipe right; wait 0.5; "
					+ "swipe left; wait 0.5; swipe left; wait 0.5; swipe left; wait 3; click GameOverController.showShareHighscore; wait 1; screen; "
					+ "click Screenshot.share; wait 1; click NormalStatsController.backToMenu; wait 3");
				// The level up comes from the dev build's button; a dev build sends no analytics.
				string run = play.Run("wait 3; click LevelManager.AddFakeXP; click MainMenuController.onMissionClick; wait 2; click LevelUpView.onShareButtonClick; wait 2", devBuild: true);
				int levelUp = run.IndexOf("click LevelUpView.onShareButtonClick");
				Assert.Contains("[Screen] ScreenshotScore: 3", score);
				Assert.Contains("[Analytics] share_score", score);
				Assert.Contains("[Android] startActivity android.content.Intent{createChooser(android.content.Intent{setAction(android.intent.action.SEND), "
					+ "putExtra(android.intent.extra.STREAM, android.net.Uri{parse(file://" + play.data + "/jj_highscore.png)}), setType(image/png), "
					+ "putExtra(android.intent.extra.TEXT, I climbed 3 lines in #JumpingJoe! Can you beat me? Google Play: ", score);
				Assert.Contains("putExtra(android.intent.extra.STREAM, android.net.Uri{parse(file://" + play.data + "/jj_levelUp.png)}), setType(image/png), "
					+ "putExtra(android.intent.extra.TEXT, Level Up in #JumpingJoe! #ZentaDor Google Play: ", run.Substring(levelUp));
				Assert.True(File.Exists(Path.Combine(play.data, "jj_levelUp.png")));
			}
		}
	}

	/// <summary>Job 19: the score screenshot of each game over replaces the last one.</summary>
	public class ScreenshotTests : GameTest
	{
		[Fact]
		public void EachShowDestroysTheLastScreenshot()
		{
			Screenshot screenshot = Make<Screenshot>(s => s.polaroidImage = new GameObject("Polaroid").AddComponent<Image>());
			screenshot.show();
			Frame();
			Frame();
			Sprite first = screenshot.polaroidImage.sprite;
			Assert.True(first);
			screenshot.show();
			Frame();
			Frame();
			Assert.NotSame(first, screenshot.polaroidImage.sprite);
			Assert.False(first);
			Assert.False(first.texture);
		}
	}
}
