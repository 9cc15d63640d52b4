using UnityEngine;

/// <summary>
/// One Play Games achievement: its id, the category that advances it and the target value. An
/// incremental achievement is reported in steps, the others as a percentage of value. status is
/// set once the achievement has been reported done, and SocialManager skips it from then on.
/// </summary>
[System.Serializable]
public class AchievementModel
{
	public string achievementId;
	public AchievementEventType category;
	public int value;
	public bool incremental;

	[HideInInspector]
	public bool status;

	public string getAchievementId()
	{
		return achievementId;
	}
}
