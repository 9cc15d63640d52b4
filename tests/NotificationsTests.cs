using Xunit;

namespace Game.Tests
{
	/// <summary>The menu's badges and the stats' menu count (Notifications.shouldBeMarked), from the start.</summary>
	public class NotificationsTests
	{
		/// <summary>The store badge shows until the shop is visited; the upgrade badge counts the six
		/// affordable skills (not the backpack); the customize badge counts the first character and
		/// the first trail while affordable, drops the character once its list is seen, and adds the
		/// shields once the shield skill is up; the stats' menu count adds them all and the free gift.</summary>
		[Fact]
		public void TheBadgesCountWhatIsAffordableAndNotYetSeen()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 3; screen; click DiamondsController.onClick; click MainMenuController.onShopClick; wait 1; back; wait 1; screen; "
					+ "click MainMenuController.onCharacterCustomizationClick; wait 1; back; wait 1; screen; "
					+ "click MainMenuController.onSkillsClick; wait 1; click ShieldSkill.onUpgradeClick; wait 1; back; wait 1; screen; "
					+ "click MainMenuController.onStartNormalGameClick; wait 1.5; swipe left; wait 0.5; swipe left; wait 0.5; swipe left; wait 3; screen", devBuild: true);
				string[] menus = run.Split("[Host] click MainMenuController.");
				Assert.Contains("[Screen] StoreCount: !", menus[0]);
				Assert.DoesNotContain("CustomizeCount", menus[0]);
				Assert.DoesNotContain("UpgradeCount", menus[0]);

				Assert.DoesNotContain("StoreCount", menus[1]);
				Assert.Contains("[Screen] UpgradeCount: 6", menus[1]);
				Assert.Contains("[Screen] CustomizeCount: 2", menus[1]);
				Assert.Contains("[Screen] CustomizeCount: !", menus[2]);
				Assert.Contains("[Screen] CustomizeCount: 2", menus[3]);
				Assert.Contains("[Screen] UpgradeCount: 6", menus[3]);
				Assert.Contains("[Screen] NormalStatsMenuCount: 9", menus[4]);
			}
		}
	}
}
