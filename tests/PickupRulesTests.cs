using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Pickups = GameController.Pickups;

namespace Game.Tests
{
	/// <summary>
	/// Job 6's rules, on the game itself in this process: the start builds the scenes on a fresh data
	/// folder (the skills already raised, as an earlier launch would have left them) and its first
	/// Normal run begins; the tests then call the game's own methods and place the game's own prefabs
	/// where the square stands, so that its trigger overlaps do the rest.
	/// </summary>
	public class PickupRulesTests : RunInProcess
	{
		static GameController game { get { return Game; } }

		/// <summary>A launch with these prefs set (the skills raised, as earlier launches would have
		/// left them), then 3.5 s: on a fresh install the first run is on, the square on line 0.</summary>
		void StartWith(params (string key, int value)[] prefs)
		{
			foreach (var pref in prefs) PlayerPrefs.SetInt(pref.key, pref.value);
			PlayerPrefs.Save();
			Start("wait 3.5");
		}

		void Wait(float seconds) { Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		static object Call(string method, params object[] args)
		{
			return typeof(GameController).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, args);
		}

		static Dictionary<Pickups, int> Draw(int count, int line)
		{
			Dictionary<Pickups, int> drawn = Enum.GetValues(typeof(Pickups)).Cast<Pickups>().ToDictionary(p => p, p => 0);
			for (int i = 0; i < count; i++) drawn[(Pickups) Call("getRandomPickup", line)]++;
			return drawn;
		}

		/// <summary>
		/// A brick's pickup is drawn once against the chances stacked in their order (diamond 0.3,
		/// zoom 0.05, bomb 0.04, magnet 0.04, diamond rush 0.03, helmet 0.04): each comes as often as
		/// its own chance. Skills at level 0 leave out their pickups; bombs come only in Normal and
		/// Hard runs.
		/// </summary>
		[Fact]
		public void APickupIsDrawnFromTheStackedChances()
		{
			StartWith();
			Dictionary<Pickups, int> drawn = Draw(4000, 1000);
			Assert.Equal(0, drawn[Pickups.bomb] + drawn[Pickups.magnet] + drawn[Pickups.diamondRush] + drawn[Pickups.hat]);
			Assert.InRange(drawn[Pickups.diamond], 1080, 1320);
			Assert.InRange(drawn[Pickups.zoom], 140, 260);

			foreach (SkillsModel.Skills skill in new[] { SkillsModel.Skills.Shield, SkillsModel.Skills.Bomb, SkillsModel.Skills.Magnet, SkillsModel.Skills.GoldRush })
				SkillsModel.i.upgradeSkill(skill);
			drawn = Draw(20000, 1000);
			Assert.InRange(drawn[Pickups.diamond], 5700, 6300);
			Assert.InRange(drawn[Pickups.zoom], 850, 1150);
			Assert.InRange(drawn[Pickups.bomb], 650, 950);
			Assert.InRange(drawn[Pickups.magnet], 650, 950);
			Assert.InRange(drawn[Pickups.diamondRush], 450, 750);
			Assert.InRange(drawn[Pickups.hat], 650, 950);
			Assert.InRange(drawn[Pickups.none], 9700, 10300);

			GameModel.gameMode = GameModel.GameMode.TimeAttack;
			drawn = Draw(5000, 1000);
			Assert.Equal(0, drawn[Pickups.bomb]);
			Assert.InRange(drawn[Pickups.magnet], 100, 300);
			GameModel.gameMode = GameModel.GameMode.Hard;
			Assert.InRange(Draw(5000, 1000)[Pickups.bomb], 100, 300);
			GameModel.gameMode = GameModel.GameMode.Normal;
		}

		/// <summary>A line gets at most one pickup other than diamonds (once one is placed, the rest
		/// of its bricks draw diamonds only), and a zoom comes at least 20 lines after the last one.</summary>
		[Fact]
		public void ALineHoldsOneSpecialPickupAndZoomsKeepTheirDistance()
		{
			StartWith(("skill_level_shield", 1), ("skill_level_bomb", 1), ("skill_level_magnet", 1), ("skill_level_diamond_rush", 1));
			int specials = 0, diamonds = 0;
			List<int> zoomLines = new List<int>();
			for (int line = 100; line < 500; line++)
			{
				Pickups[] pickups = (Pickups[]) Call("generatePickupsForLine", new[] { 1, 1, 1, 1 }, line);
				int special = pickups.Count(p => p != Pickups.none && p != Pickups.diamond);
				Assert.InRange(special, 0, 1);
				specials += special;
				diamonds += pickups.Count(p => p == Pickups.diamond);
				if (pickups.Contains(Pickups.zoom)) zoomLines.Add(line);
			}
			Assert.InRange(specials, 150, 260);
			Assert.InRange(diamonds, 380, 560);
			Assert.InRange(zoomLines.Count, 3, 20);
			for (int i = 1; i < zoomLines.Count; i++) Assert.True(zoomLines[i] - zoomLines[i - 1] >= 20, string.Join(",", zoomLines));
		}

		/// <summary>A copy of a prefab where the square stands (or offset from it); a short wait lets the
		/// trigger overlaps happen.</summary>
		GameObject Meet(GameObject prefab, float dx = 0, float dy = 0)
		{
			GameObject copy = UnityEngine.Object.Instantiate(prefab, game.square.transform.position + new Vector3(dx, dy, 0), Quaternion.identity);
			Wait(0.1f);
			return copy;
		}

		/// <summary>A run starts with the helmets of its shield skill; each hit that a helmet takes
		/// (the obstacle bursts) costs one, a helmet pickup gives one back up to the skill's number,
		/// and once none is left the next hit ends the run.</summary>
		[Fact]
		public void HelmetsTakeTheHitsUntilNoneIsLeft()
		{
			StartWith(("skill_level_shield", 2));
			Assert.Equal(2, SkillsModel.shieldDurability);
			Assert.True(game.square.isWearingShield());

			GameObject spikes = Meet(game.spikesPrefab);
			Assert.Equal(1, SkillsModel.shieldDurability);
			Assert.False(spikes.GetComponent<Spikes>().spriteGameObject.activeSelf);
			Assert.Equal(new[] { Color.white, game.helmetsCounter.inactiveColor }, game.helmetsCounter.hats.Take(2).Select(h => h.color));
			Meet(game.hatPickup);
			Assert.Equal(2, SkillsModel.shieldDurability);
			Meet(game.hatPickup);
			Assert.Equal(2, SkillsModel.shieldDurability);

			Meet(game.levels[0].floaterPrefab[0], 0, 1.5f);
			Meet(game.spikesPrefab);
			Assert.Equal(0, SkillsModel.shieldDurability);
			Assert.False(game.square.isWearingShield());
			Assert.False(game.isGameOver());

			Meet(game.spikesPrefab);
			Assert.True(game.isGameOver());
			Assert.Equal("spike", GameStats.i.runDeathCause);
		}

		/// <summary>A bomb picked up goes into the backpack; used from there it bursts every obstacle
		/// and keeps the lines built next clear of spikes and hazards for the rest of its range (10
		/// lines, of which 6 are already built).</summary>
		[Fact]
		public void ABombFromTheBackpackClearsTheObstaclesAndTheLinesOfItsRange()
		{
			StartWith(("skill_level_bomb", 1), ("skill_level_backpack", 1));
			GameController.LevelConfig level = game.levels[0];
			GameObject[] obstacles =
			{
				Meet(game.spikesPrefab, 6, 8), Meet(level.floaterPrefab[0], 0, 13.5f), Meet(game.levels[1].batPrefab, 0, 23.5f),
				Meet(game.levels[2].crusherBlockPrefab, 0, 17), Meet(game.levels[2].cannonPrefab, -12, 21), Meet(game.levels[3].volcanoPrefab, -14, 8.7f),
			};
			Meet(game.bombPrefab);
			Assert.Equal(1, GameStats.i.runPickupBomb);
			Assert.Equal(Hand.i.bombSprite, Hand.i.backpackSlots[0].sprite);
			Assert.All(obstacles, o => Assert.True(o != null));

			Run("click Hand.useItem 1");
			Wait(1.6f);
			Assert.All(obstacles, o => Assert.True(o == null));
			Assert.Equal(1, GameStats.i.runUseBomb);

			level.spikesProbability = 1;
			level.floaterProbability = 1;
			for (int line = 7; line < 15; line++) Call("addNewLine", line);
			Assert.All(Lines.Skip(7).Take(4), l => Assert.DoesNotContain(2, l.bricks));
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Floater>(), f => f.transform.position.y < 11 * 4);
			Assert.Contains(Lines.Skip(11), l => l.bricks.Contains(2));
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<Floater>(), f => f.transform.position.y > 11 * 4);
		}

		/// <summary>A magnet (with no backpack slot it is used at once) pulls the diamonds in view to
		/// the square, which picks them up; a diamond stays where it is without one.</summary>
		[Fact]
		public void TheMagnetPullsTheDiamondsInViewToTheSquare()
		{
			StartWith(("skill_level_magnet", 1));
			GameObject diamond = Meet(game.diamondPrefab, 6, 8);
			Vector3 at = diamond.transform.position;
			Wait(1);
			Assert.Equal(at, diamond.transform.position);

			Meet(game.magnetPrefab);
			Assert.Equal(1, GameStats.i.runUseMagnet);
			Assert.True(MagnetModel.i.isActive());
			Wait(1.5f);
			Assert.True(diamond == null);
			Assert.InRange(GameStats.i.runPickupDiamond, 1, 10);
			Wait(5);
			Assert.False(MagnetModel.i.isActive());
		}

		/// <summary>The diamond rush puts a diamond on every empty brick of the lines built, and while
		/// it lasts (5 s at level 1) every brick of a new line, spikes included, carries one.</summary>
		[Fact]
		public void TheDiamondRushFillsEveryBrickWithDiamonds()
		{
			StartWith(("skill_level_diamond_rush", 1));
			game.levels[0].spikesProbability = 1;
			Meet(game.diamondRushPrefab);
			Assert.Equal(1, GameStats.i.runPickupDiamondRush);
			for (int line = 7; line < 10; line++) Call("addNewLine", line);
			Assert.All(Lines.Skip(1), l => Assert.All(Enumerable.Range(0, 4), x => Assert.Equal(l.bricks[x] == 0 ? Pickups.none : Pickups.diamond, l.pickups[x])));
			Assert.Contains(Lines, l => l.bricks.Contains(2));

			Wait(5);
			for (int line = 10; line < 20; line++) Call("addNewLine", line);
			Assert.Contains(Lines.Skip(10), l => Enumerable.Range(0, 4).Any(x => l.bricks[x] != 0 && l.pickups[x] != Pickups.diamond));
		}

		/// <summary>A bat with no swing range (rangeX 0, as its prefab comes) stays where it is put.</summary>
		[Fact]
		public void ABatWithNoSwingRangeStaysWhereItIsPut()
		{
			StartWith();
			Vector3 at = game.square.transform.position + new Vector3(0, 23.5f, 0);
			GameObject bat = Meet(game.levels[1].batPrefab, 0, 23.5f);
			Wait(1);
			Assert.Equal(at, bat.transform.position);
		}

		/// <summary>The boost button of a Normal run flies the square up the boost skill's lines: for a
		/// free boost while there are any, then for its cost in diamonds (too few open quick-buy).</summary>
		[Fact]
		public void TheBoostButtonFliesForFreeBoostsThenForDiamonds()
		{
			StartWith(("skill_level_boost", 1));
			Assert.Equal("3 free", game.boostButton.freeCaptionText.text);
			Run("click BoostButton.onClick");
			Assert.True(game.square.isBoosting());
			Wait(3);
			Assert.Equal(20, game.getCurrentLine());
			Assert.Equal(2, BoostModel.i.getBoostCount());
			Assert.True(GameStats.i.runUseBoost);

			// The next launch, the free boosts gone and 10 diamonds left: a run from the menu (where the
			// first run's boost has unlocked time attack: 20 lines within 15 s).
			PlayerPrefs.SetInt("boost_count", 0);
			PlayerPrefs.SetInt("diamonds", 10);
			PlayerPrefs.Save();
			Start("wait 3; click MainMenuController.onUnlockModeSkipClick; wait 1; click MainMenuController.onStartNormalGameClick; wait 1.5");
			Assert.True(game.boostButton.diamondsCaption.activeSelf);
			Assert.Equal("20", game.boostButton.diamondsCaptionText.text);
			Run("click BoostButton.onClick");
			Assert.False(game.square.isBoosting());
			Assert.True(game.quickBuyGameObject.activeSelf);
			Run("click QuickBuy.hide");
			DiamondsModel.i.addDiamonds(20);
			Run("click BoostButton.onClick");
			Assert.True(game.square.isBoosting());
			Assert.Equal(10, DiamondsModel.i.diamonds);
		}
	}
}
