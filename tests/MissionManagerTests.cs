/*
 * Drives MissionManager on its own, with no scene beyond an inactive GameController. MakeMissions
 * builds an AnalyticsManager and a MissionManager with a number of shown slots and a mission list,
 * then lets one frame pass before the tests read ActiveMissions. The first test feeds progress by
 * mission type, claims completed missions and checks which mission takes the freed slot, then
 * launches again and rebuilds the manager to see states and progress read back. The second test
 * checks that missions with an additional requirement count only the values that meet it.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MissionManagerTests : GameTest
	{
		static MissionModel[] Missions()
		{
			return new[]
			{
				new MissionModel { missionId = "mission_bombs_3", type = MissionType.USE_X_BOMBS, maxValue = 3 },
				new MissionModel { missionId = "mission_diamonds_2", type = MissionType.COLLECT_X_DIAMONDS, maxValue = 2 },
				new MissionModel { missionId = "mission_bombs_1", type = MissionType.USE_X_BOMBS, maxValue = 1 },
			};
		}

		/// <summary>
		/// Make runs the setup lambda, and Frame follows before the manager is returned, because
		/// both tests read ActiveMissions at once.
		/// </summary>
		static MissionManager MakeMissions(int shown, params MissionModel[] missions)
		{
			Make<AnalyticsManager>();
			MissionManager manager = Make<MissionManager>(m =>
			{
				m.activeMissionCount = shown;
				m.soundByMissionType = new SoundByMissionType[0];
				m.missions = missions;
			});
			Frame();
			return manager;
		}

		[Fact]
		public void ShownMissionsAdvanceAndAClaimedOneGivesItsSlotToTheNext()
		{
			// Read for analytics when a mission completes (devBuild); nothing else of the scene.
			GameObject scene = new GameObject("GameController");
			scene.SetActive(false);
			GameController.i = scene.AddComponent<GameController>();
			MissionManager manager = MakeMissions(2, Missions());
			MissionModel a = manager.missions[0], b = manager.missions[1], c = manager.missions[2];
			Assert.Equal(new[] { a, b }, manager.ActiveMissions);

			// Both bomb missions match USE_X_BOMBS, but only the shown ones move: a goes to 2
			// while c, not yet shown, stays at 0; the 5 after it caps a at its maxValue of 3.
			manager.UpdateCurrentMissions(MissionType.USE_X_BOMBS, 2);
			Assert.Equal(new[] { 2, 0, 0 }, new[] { a.currentProgress, b.currentProgress, c.currentProgress });
			Assert.Equal(0, manager.MissionToClaimCount());
			manager.UpdateCurrentMissions(MissionType.USE_X_BOMBS, 5);
			Assert.Equal(3, a.currentProgress);
			Assert.Equal(MissionModel.State.Completed, a.state);
			Assert.Equal(1, manager.MissionToClaimCount());

			// The freed slot goes to c, the next mission in list order, and c takes a's place
			// ahead of b.
			manager.ClaimMission(a, out MissionModel next);
			Assert.Same(c, next);
			Assert.Equal(new[] { c, b }, manager.ActiveMissions);
			Assert.Equal(0, manager.MissionToClaimCount());
			// One diamond brings b to 1 of 2, one bomb completes c (maxValue 1), and claiming c
			// finds no mission left, so next is null.
			manager.UpdateCurrentMissions(MissionType.COLLECT_X_DIAMONDS);
			manager.UpdateCurrentMissions(MissionType.USE_X_BOMBS);
			manager.ClaimMission(c, out next);
			Assert.Null(next);

			// After the relaunch, a and c read back as Collected and b keeps its 1, so b is the
			// only mission shown.
			Launch();
			manager = MakeMissions(2, Missions());
			Assert.Equal(MissionModel.State.Collected, manager.missions[0].state);
			Assert.Equal(MissionModel.State.Collected, manager.missions[2].state);
			Assert.Equal(1, manager.missions[1].currentProgress);
			Assert.Equal(new[] { manager.missions[1] }, manager.ActiveMissions);
		}

		[Fact]
		public void AMissionWithARequirementCountsTheValuesThatMeetIt()
		{
			MissionModel between = new MissionModel
			{
				missionId = "mission_jumps_in_row", type = MissionType.END_GAME_BETWEEN_X_AND_Y_JUMPS_Z_TUMES_IN_A_ROW_ADVENTURE, maxValue = 5,
				checkAdditionalRequirement = true, additionalRequirement = new AdditionalRequirement { min = 3, max = 5, inRow = true },
			};
			MissionModel atLeast = new MissionModel
			{
				missionId = "mission_diamonds_games", type = MissionType.COLLECT_X_DIAMONDS_IN_SINGLE_GAME, maxValue = 5,
				checkAdditionalRequirement = true, additionalRequirement = new AdditionalRequirement { min = 10 },
			};
			MissionManager manager = MakeMissions(2, between, atLeast);
			// between counts runs of 3 to 5 jumps in a row: 4 and 5 count, 6 breaks the row, and 3
			// starts it again at 1.
			foreach (int jumps in new[] { 4, 5, 6, 3 })
				manager.UpdateCurrentMissions(between.type, jumps);
			// atLeast counts games with 10 or more diamonds: 12 and 10 count, 5 does not, giving
			// 2.
			foreach (int diamonds in new[] { 12, 5, 10 })
				manager.UpdateCurrentMissions(atLeast.type, diamonds);
			Assert.Equal(1, between.currentProgress);
			Assert.Equal(2, atLeast.currentProgress);
		}
	}
}
