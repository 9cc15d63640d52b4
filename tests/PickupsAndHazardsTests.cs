using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Job 6, from the start: pickups and hazards that the square meets in Normal runs. The seed and
	/// the swipes are chosen so that each run meets what its test needs; every death shows in the
	/// run's end_game line (its deathCause, its pickup counts).
	/// </summary>
	public class PickupsAndHazardsTests
	{
		/// <summary>Swipes, each followed by the frames waited after it: "R" (10 frames), "L12", ...</summary>
		static string Moves(string moves)
		{
			return string.Join("; ", Regex.Matches(moves, @"([LR])(\d*)").Select(m => (m.Groups[1].Value == "L" ? "swipe left" : "swipe right")
				+ "; wait " + ((m.Groups[2].Value == "" ? 10 : int.Parse(m.Groups[2].Value)) / 60f).ToString("0.####", CultureInfo.InvariantCulture)));
		}

		/// <summary>A dev build: from the first run back to the menu, +1000 diamonds, the bomb upgraded
		/// (which the skills tutorial asks for) and the power-up of every skill: one helmet, a 20-line
		/// boost, a backpack slot and every pickup's chance.</summary>
		const string RaiseTheSkills = "wait 1.5; back; wait 0.5; click GameOverController.backToMenu; wait 4; click DiamondsController.onClick; "
			+ "click MainMenuController.onSkillsClick; wait 1; click BombSkill.onUpgradeClick; click SkillBoostButton.onBoostClick; wait 0.5; "
			+ "click SkillsController.onBoostForDiamondsClick; wait 0.5; quit";

		/// <summary>A free boost flies the square to line 20; then a zoom, a diamond rush, a bomb that
		/// goes into the backpack, a magnet used at once (the slot is taken), spikes that the helmet
		/// takes, the bomb used from the backpack and a fall: the run's line counts every pickup.</summary>
		[Fact]
		public void PickupsTakeEffectInANormalRun()
		{
			using (Play play = new Play())
			{
				play.Run(RaiseTheSkills, devBuild: true);
				string run = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; screen; click BoostButton.onClick; wait 2.6833; "
					+ Moves("RLRRRLLLLRLLLRRRRRLRLRLRRL11LRLL") + "; click Hand.useItem 1; " + Moves("L") + "; wait 1; click GameOverController.hideContinueShowStats", "18");
				Assert.Contains("[Screen] FreeCaption: 3 free", run);
				Assert.Contains("end_game.normal {time=9083, diamonds=10, deathCause=fall, continue_game=no, levelIndex=1, score=50, pickup_zoom=1, "
					+ "pickup_bomb=1, use_bomb=1, pickup_magnet=1, use_magnet=1, pickup_diamond_rush=1, boost_use=True}", run);
				Assert.Contains("\"boost_count\": 2", play.Prefs());
			}
		}

		/// <summary>The death cause and the score of each run that ended, in order.</summary>
		static string[] Deaths(string run)
		{
			return Regex.Matches(run, @"end_game\.normal \{.*deathCause=(\w+).*score=(\d+)").Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToArray();
		}

		/// <summary>A fresh install's first runs, each starting again by itself: spikes on line 5, a
		/// floater on line 13, the lava that catches a square that stays, and (in the fourth run, after
		/// the control method is asked for) a bat on line 33, past moving spikes on line 30 that hid as
		/// the square came.</summary>
		[Fact]
		public void SpikesFloatersTheLavaAndBatsEndRuns()
		{
			using (Play play = new Play())
			{
				string run = play.Run("wait 3; " + Moves("LRLRR143LRRRRLRLLLLRR249RLL435") + "; click SelectControlMethod.setSwipeControlMethod; wait 0.4333; "
					+ Moves("LRLRRLLLLRRRLRRRLRLLLLLRRLLRLRRLL") + "; wait 2", "16");
				Assert.Equal(new[] { "spike 5", "floater 13", "lava 3", "bat 33" }, Deaths(run));
			}
		}

		/// <summary>The next runs of a fresh install, deeper into the levels: a dragon on line 31, a
		/// cannonball on line 60, a volcano's lava flow on line 93.</summary>
		[Fact]
		public void DragonsCannonsAndVolcanoesEndRuns()
		{
			using (Play play = new Play())
			{
				string run = play.Run("wait 3; " + Moves("LRLRLLRRLLLRLRLRRRRLRRRLLLRLLRR249LLRRL40LLRRLLRRRLRRRLLLRRRRLLRLLLRRRRLRLRLLRLLRLLRRLRLLRRRRLLL197LRRRLLRLLLRLL"
					+ "RRLRLLRLRLRLRRLLRLRRLRLLRLRRRRLRLRLRLLLRRLRRLRLLRRL16LLLRRRLLLRLRRRRRRLLLLLRLRRLLR120") + "; wait 2", "14");
				Assert.Equal(new[] { "dragon 31", "cannon 60", "volcano 93" }, Deaths(run));
			}
		}

		/// <summary>
		/// Near misses count for the missions that ask for them. A dev build claims missions (the
		/// finish button, closing each level-up) until those of floaters, crushers and cannonballs are
		/// the active ones, and takes the skills tutorial's upgrade. Then a run lands beside a floater
		/// and behind a cannonball that move away, and on a crusher's line while it closes: three near
		/// misses, the last one crushed.
		/// </summary>
		[Fact]
		public void NearMissesCountForTheirMissions()
		{
			using (Play play = new Play())
			{
				string claims = string.Concat(new[] { 1, 2, 3, 1, 2, 3, 1, 2, 1, 2, 1 }.Select(slot => "click MissionSlot" + slot + ".onDevFinishClick; wait 3; click LevelUpView.hide; wait 1; "));
				play.Run("wait 1.5; back; wait 0.5; click GameOverController.backToMenu; wait 4; click MainMenuController.onMissionClick; wait 1; " + claims
					+ "back; wait 1; click MainMenuController.onSkillsClick; wait 1; click ZoomSkill.onUpgradeClick; wait 0.5; back; wait 1; quit", devBuild: true);
				string run = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; "
					+ Moves("RLLRLLLRRLRRLRRLLLRRLRRLLLLRRRRRRLRL43RLLRRLLLRLRLLRLRRRLLRLLLRRRLRL37R88L") + "; wait 1; click GameOverController.hideContinueShowStats", "16");
				Assert.Equal(new[] { "crusher 68" }, Deaths(run));
				string prefs = play.Prefs();
				Assert.Contains("\"mission_09_avoid_floaters\": 1,", prefs);
				Assert.Contains("\"mission_13_avoid_crushers\": 1,", prefs);
				Assert.Contains("\"mission_14_avoid_cannons\": 1,", prefs);
			}
		}
	}
}
