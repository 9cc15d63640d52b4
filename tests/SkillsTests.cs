using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 10: skill upgrades for diamonds up to the maximum; the power-up of all skills.</summary>
	public class SkillsTests
	{
		/// <summary>The shield is upgraded three times (150, 300, 600) and then is maxed: its upgrade
		/// button goes and a fourth tap costs nothing. The power-up for a video starts its countdown.</summary>
		[Fact]
		public void SkillsUpgradeToTheMaximumAndThePowerUpCountsDown()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 4; click DiamondsController.onClick; click DiamondsController.onClick; click MainMenuController.onSkillsClick; wait 0.5; screen; "
					+ "click ShieldSkill.onUpgradeClick; click ShieldSkill.onUpgradeClick; click ShieldSkill.onUpgradeClick; wait 0.1; screen; click ShieldSkill.onUpgradeClick; "
					+ "click SkillBoostButton.onBoostClick; wait 0.5; click SkillsController.onBoostForVideoClick; wait 0.5; screen", devBuild: true);

				string[] screens = run.Split("[Host] click ShieldSkill.onUpgradeClick");
				Assert.Contains("[Screen] ShieldSkillCost: 150", screens[0]);
				Assert.DoesNotContain("ShieldSkillCost", screens[3]);
				Assert.DoesNotContain("ExpiresIn", screens[3]);
				Assert.Matches(new Regex(@"\[Screen\] ExpiresIn: (30min 0sec|29min \d+sec)"), screens[4]);
				string prefs = play.Prefs();
				Assert.Contains("\"diamonds\": 950", prefs);
				Assert.Contains("\"skill_level_shield\": 3", prefs);
				Assert.Contains("\"skill_level_boost\": 0", prefs);
				Assert.Contains("\"skill_boost_timestamp\": \"", prefs);
			}
		}

		/// <summary>Each zoom level costs the next price (100, 250, 500); an upgrade the player cannot
		/// afford opens quick-buy and takes nothing; the power-up for diamonds takes 150 once, and
		/// asking again while it runs neither charges nor opens quick-buy.</summary>
		[Fact]
		public void UpgradesAndThePowerUpChargeTheirCostOnlyWhenTheyHappen()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 4; click DiamondsController.onClick; click MainMenuController.onSkillsClick; wait 0.5; "
					+ "click ZoomSkill.onUpgradeClick; wait 0.1; screen; click ZoomSkill.onUpgradeClick; wait 0.1; screen; click ZoomSkill.onUpgradeClick; wait 0.1; screen; "
					+ "click BackpackSkill.onUpgradeClick; wait 0.5; click QuickBuy.hide; wait 0.5; "
					+ "click SkillBoostButton.onBoostClick; wait 0.5; click SkillsController.onBoostForDiamondsClick; wait 0.5; "
					+ "click SkillsController.onBoostForDiamondsClick; wait 0.5; click QuickBuy.hide; screen", devBuild: true);

				string[] screens = run.Split("[Host] click ZoomSkill.onUpgradeClick");
				Assert.Contains("[Screen] ZoomSkillCost: 250", screens[1]);
				Assert.Contains("[Screen] ZoomSkillCost: 500", screens[2]);
				Assert.DoesNotContain("ZoomSkillCost", screens[3]);
				Assert.Single(Regex.Matches(run, @"\[Host\] click QuickBuy\.hide"));
				Assert.Contains("[Host] nothing to click: QuickBuy.hide", run);
				Assert.Contains("[Screen] ExpiresIn: ", run);
				string prefs = play.Prefs();
				Assert.Contains("\"diamonds\": 0", prefs);
				Assert.Contains("\"skill_level_zoom\": 3", prefs);
				Assert.Contains("\"skill_level_backpack\": 0", prefs);
			}
		}
	}
}
