using Xunit;

namespace Game.Tests
{
	/// <summary>Job 18, from the start: notifications are scheduled when the app goes to the background
	/// and cancelled when it comes back; which ones, as LocalNotificationsManager decides.</summary>
	public class LocalNotificationsTests
	{
		/// <summary>After the free gift the player says yes to notifications: going to the background
		/// schedules the next gift and the reminder; coming back cancels them.</summary>
		[Fact]
		public void TheBackgroundSchedulesTheGiftAndTheReminderAndComingBackCancelsThem()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 3; click MainMenuController.onGiftOpenClick; wait 2; click MainMenuController.onGiftRewardSkipClick; wait 1.5; "
					+ "click LocalNotificationsDialog.onYesClick; wait 1; pause; wait 1; resume; wait 1");
				run = run.Substring(run.IndexOf("onYesClick"));
				int gift = run.IndexOf("[Notifications] scheduled #1 in "), reminder = run.IndexOf("[Notifications] scheduled #2 in 21:00:00: Jumping Joe - Joe misses you!");
				Assert.True(gift > 0 && reminder > gift);
				Assert.Contains(": Jumping Joe - Your free gift is ready.", run.Substring(gift, reminder - gift));
				Assert.Contains("[Notifications] cancelled #1\n[Notifications] cancelled all\n[Notifications] cancelled #2", run.Substring(reminder));
			}
		}

		/// <summary>Nothing while the player was never asked or said no; with a gift waiting, the
		/// reminder to open it comes 5 seconds after leaving.</summary>
		[Fact]
		public void NothingIsScheduledUnlessEnabledAndAWaitingGiftGetsTheForgotToOpenReminder()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 3; pause; wait 1; resume; click SettingsController.open; wait 1; click NotificationsButton.onClick; "
					+ "pause; wait 1; resume; wait 1; click NotificationsButton.onClick; pause; wait 1; resume");
				int on = run.IndexOf("click NotificationsButton.onClick"), off = run.LastIndexOf("click NotificationsButton.onClick");
				Assert.DoesNotContain("scheduled", run.Substring(0, on));
				Assert.Contains("[Notifications] scheduled #1 in 00:00:05: Jumping Joe - You forgot to open your free gift!\n"
					+ "[Notifications] scheduled #2 in 21:00:00", run.Substring(on, off - on));
				Assert.DoesNotContain("scheduled", run.Substring(off));
				Assert.Contains("\"local_notifications_state\": 2", play.Prefs());
			}
		}
	}
}
