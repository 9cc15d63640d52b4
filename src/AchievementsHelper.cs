using System;

/// <summary>
/// The achievement counters: one per category, kept in the AchievementCategory_ prefs under the
/// category's number.
/// </summary>
public class AchievementsHelper
{
	public void IncreaseAchievementValue(AchievementEventType achievementType, int valueToAdd)
	{
		Prefs.saveAchievementProgress((int) achievementType, GetCurrentValueByType(achievementType) + valueToAdd);
	}

	public int GetCurrentValueByType(AchievementEventType achievementType)
	{
		return Prefs.loadAchievementProgress((int) achievementType);
	}

	/// <summary>
	/// Puts every category's counter into the progress sync.
	/// </summary>
	public static void SaveAchievementProgressToCloud()
	{
		foreach (AchievementEventType achievementType in Enum.GetValues(typeof(AchievementEventType)))
		{
			GameProgressManager.i.SaveValue<int>(Prefs.ACHIEVEMENT_CATEGORY_PREFIX + (int) achievementType, Prefs.loadAchievementProgress((int) achievementType));
		}
	}
}
