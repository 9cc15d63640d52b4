/*
 * Checks what TimeModel keeps across a Launch: the line records set and saved come back, the main
 * checkpoint time of the run is lost.
 */
using Xunit;

namespace Game.Tests
{
	public class TimeModelTests : GameTest
	{
		[Fact]
		public void LineRecordsAreKeptAndThisRunsCheckpointTimesAreNot()
		{
			TimeModel times = Make<TimeModel>();
			Frame();
			Assert.Equal(0, times.getTimeRecord(50));
			times.setTimeRecord(10, 12.5f);
			times.setTimeRecord(50, 61.25f);
			times.setTimeForMainCheckpoint(50, 63f);
			Assert.Equal(63f, times.getMainCheckpointTime(50));
			Assert.Equal(61.25f, times.getMainCheckpointBestTime(50));
			times.saveTimerRecords();

			Launch();
			times = Make<TimeModel>();
			Frame();
			Assert.Equal(12.5f, times.getTimeRecord(10));
			Assert.Equal(61.25f, times.getMainCheckpointBestTime(50));
			Assert.Equal(0, times.getMainCheckpointTime(50));
		}
	}
}
