using Xunit;

namespace Game.Tests
{
	/// <summary>Job 24: what a dev build adds, and that a release build has none of it.</summary>
	public class DevBuildTests
	{
		/// <summary>A dev build shows the FPS and the console button; the console opens with the log;
		/// a tap on the diamond counter gives 1000; the mission finish button claims an unfinished
		/// mission (level 2). A release build shows neither and its taps give nothing.</summary>
		[Fact]
		public void ADevBuildHasTheConsoleFpsFreeDiamondsAndTheMissionFinishButton()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string release = play.Run("wait 4; click DiamondsController.onClick; click MainMenuController.onMissionClick; wait 1; "
					+ "click MissionSlot1.onDevFinishClick; wait 4; screen");
				Assert.DoesNotContain("ConsoleCaption", release);
				Assert.DoesNotContain("[Screen] GUI:", release);
				Assert.Contains("[Screen] LevelNo: 1", release);
				Assert.DoesNotContain("\"diamonds\": 1000", play.Prefs());

				string dev = play.Run("wait 4; screen; click Console.toggleConsole; wait 0.1; screen; click DiamondsController.onClick; "
					+ "click MainMenuController.onMissionClick; wait 1; click MissionSlot1.onDevFinishClick; wait 4; screen", devBuild: true);
				string[] parts = dev.Split("[Host] click Console.toggleConsole");
				Assert.Contains("[Screen] ConsoleCaption: Console", parts[0]);
				Assert.Contains("[Screen] GUI: dev build, 16.7 ms (60 fps)", parts[0]);
				Assert.DoesNotContain("ConsoleText", parts[0]);
				Assert.Contains("[Screen] ConsoleText: <color=\"#00FFFF\">Loading game progress from the cloud.</color>", parts[1]);
				Assert.Contains("[Screen] LevelNo: 2", parts[1]);
				Assert.Contains("[Screen] ReachedLevel: 2", parts[1]);
				string prefs = play.Prefs();
				Assert.Contains("\"diamonds\": 1000", prefs);
				Assert.Contains("\"collected_missions\": \"mission_01_play_normal\"", prefs);
			}
		}
	}
}
