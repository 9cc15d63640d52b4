/*
 * Tests of SkillsModel on its own, each building a fresh model through MakeSkills with seven skill
 * definitions of five priced levels. Launch clears the caches and reads the prefs again, so a
 * model made after it shows only what the first model saved. Frame advances one frame, which is
 * when a boost's end is checked, so the tests call it before looking at a boost's state or
 * launching again.
 */
using System.Linq;
using System.Threading;
using Xunit;
using Skills = SkillsModel.Skills;

namespace Game.Tests
{
	public class SkillsModelTests : GameTest
	{
		/// <summary>
		/// The order of the level arrays in the asserts: shield first, backpack last.
		/// </summary>
		static readonly Skills[] All = { Skills.Shield, Skills.Boost, Skills.Zoom, Skills.Magnet, Skills.GoldRush, Skills.Bomb, Skills.Backpack };

		/// <summary>
		/// Five levels with costs 0, 100, 200, 300 and 400 and values cost / 100, so the level
		/// costing 300 has the value 3.
		/// </summary>
		static SkillsModel.SkillDef Skill(string name)
		{
			return new SkillsModel.SkillDef
			{
				name = name,
				levels = new[] { 0, 100, 200, 300, 400 }.Select(cost => new SkillsModel.SkillLevelDef { cost = cost, value = cost / 100 }).ToArray(),
			};
		}

		/// <summary>
		/// A duration of 0 makes a boost end by the next Frame; 30 outlasts any test.
		/// </summary>
		static SkillsModel MakeSkills(int boostDurationMinutes)
		{
			Make<AdsManager>();
			return Make<SkillsModel>(s =>
			{
				s.boostDurationMinutes = boostDurationMinutes;
				s.shieldSkillDef = Skill("shield");
				s.boostSkillDef = Skill("boost");
				s.zoomSkillDef = Skill("zoom");
				s.magnetSkillDef = Skill("magnet");
				s.goldRushSkillDef = Skill("diamond_rush");
				s.bombSkillDef = Skill("bomb");
				s.backpackSkillDef = Skill("backpack");
			});
		}

		/// <summary>
		/// Reads getSkillLevel, the shown level with any bonus, in the order of All.
		/// </summary>
		static int[] Levels(SkillsModel skills) { return All.Select(skills.getSkillLevel).ToArray(); }

		[Fact]
		public void AnUpgradeCostsTheNextLevelAndStopsAtTheMaximum()
		{
			SkillsModel skills = MakeSkills(30);
			// At level 0 the upgrade costs the next level's price, 100; after one upgrade it is
			// 200.
			Assert.Equal(100, skills.getUpgradeCost(Skills.Shield));
			skills.upgradeSkill(Skills.Shield);
			Assert.Equal(200, skills.getUpgradeCost(Skills.Shield));
			skills.upgradeSkill(Skills.Shield);
			Assert.False(skills.isMaxed(Skills.Shield));
			skills.upgradeSkill(Skills.Shield);
			Assert.True(skills.isMaxed(Skills.Shield));
			// Backpack counts as maxed after a single upgrade, unlike shield after three.
			Assert.False(skills.isMaxed(Skills.Backpack));
			skills.upgradeSkill(Skills.Backpack);
			Assert.True(skills.isMaxed(Skills.Backpack));

			Launch();
			skills = MakeSkills(30);
			Assert.Equal(new[] { 3, 0, 0, 0, 0, 0, 1 }, Levels(skills));
			// The shield durability is 3 at level 3, the def's value 300 / 100.
			Assert.Equal(3, skills.getShieldDurability());
		}

		[Fact]
		public void ABoostLiftsEverySkillOneLevelWhileItRuns()
		{
			SkillsModel skills = MakeSkills(30);
			skills.upgradeSkill(Skills.Shield);
			skills.upgradeSkill(Skills.Shield);
			skills.powerUpSkills();
			Assert.True(skills.IsBoostActive());
			Assert.Equal(new[] { 3, 1, 1, 1, 1, 1, 1 }, Levels(skills));
			// The earned level stays 2 under the boost; the shown level is 3.
			Assert.Equal(2, skills.getSkillRealLevel(Skills.Shield));
			// Zoom shows level 1 but its upgrade still costs 100, the price of its earned level 0
			// plus one.
			Assert.Equal(100, skills.getUpgradeCost(Skills.Zoom));
			Assert.False(skills.isMaxed(Skills.Shield));
			Assert.False(skills.isMaxed(Skills.Backpack));
			Frame();

			Launch();
			skills = MakeSkills(30);
			Assert.Equal(new[] { 3, 1, 1, 1, 1, 1, 1 }, Levels(skills));
			Assert.True(skills.IsBoostActive());
			Assert.Equal(2, skills.getSkillRealLevel(Skills.Shield));
		}

		[Fact]
		public void TheEndOfABoostRestoresTheEarnedLevels()
		{
			SkillsModel skills = MakeSkills(0);
			skills.upgradeSkill(Skills.Shield);
			skills.powerUpSkills();
			// An upgrade during the boost counts toward the earned level: 1 becomes 2 and is kept
			// when the boost ends.
			skills.upgradeSkill(Skills.Shield);
			Frame();
			Assert.False(skills.IsBoostActive());
			Assert.Equal(new[] { 2, 0, 0, 0, 0, 0, 0 }, Levels(skills));

			Launch();
			Assert.Equal(new[] { 2, 0, 0, 0, 0, 0, 0 }, Levels(MakeSkills(0)));
		}

		/// <summary>A premium player's skills hold one bonus level already: a power-up adds none, and its
		/// end takes none away; the earned levels are what is kept.</summary>
		[Fact]
		public void APowerUpGivesAPremiumPlayerNoSecondLevel()
		{
			Prefs.savePremium(true);
			SkillsModel skills = MakeSkills(30);
			skills.upgradeSkill(Skills.Shield);
			skills.powerUpSkills();
			// Shield is shown at 2 from the earned 1 and the premium bonus; the power-up adds
			// nothing on top.
			Assert.Equal(new[] { 2, 1, 1, 1, 1, 1, 1 }, Levels(skills));
			Frame();

			Launch();
			skills = MakeSkills(30);
			Assert.Equal(new[] { 2, 1, 1, 1, 1, 1, 1 }, Levels(skills));
			// A timestamp of now, like the one a second in the past at 337, counts as a boost that
			// has run out.
			skills.boostTimestamp = GameModel.getCurrentTimestamp();
			Frame();
			Assert.False(skills.IsBoostActive());
			Assert.Equal(new[] { 2, 1, 1, 1, 1, 1, 1 }, Levels(skills));
			Assert.Equal(1, skills.getSkillRealLevel(Skills.Shield));
		}

		/// <summary>A power-up that ran out while the app was closed gives no level on the next launch.</summary>
		[Fact]
		public void APowerUpThatRanOutWhileClosedGivesNoLevelOnTheNextLaunch()
		{
			SkillsModel skills = MakeSkills(30);
			skills.upgradeSkill(Skills.Magnet);
			Prefs.saveSkillsBoostTimestamp(GameModel.getCurrentTimestamp() - 1);

			Launch();
			skills = MakeSkills(30);
			Assert.Equal(1, skills.getSkillLevel(Skills.Magnet));
			Assert.Equal(0, skills.getBoostDistance());
			Assert.False(skills.IsBoostActive());
			Assert.Equal(System.TimeSpan.Zero, skills.GetBoostExpiresIn());
		}
	}
}
