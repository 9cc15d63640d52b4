using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits beside SocialManager and indexes the achievements set in the inspector: by category, for
/// UpdateAchievements, and by id, to mark the reported ones done.
/// </summary>
public class AchievementsFactory : MonoBehaviour
{
	public AchievementModel[] achievements;

	public Dictionary<AchievementEventType, List<AchievementModel>> achievementByCategory = new Dictionary<AchievementEventType, List<AchievementModel>>();
	public Dictionary<string, AchievementModel> achievementDict = new Dictionary<string, AchievementModel>();

	void Awake()
	{
		foreach (AchievementModel achievement in achievements)
		{
			if (!achievementByCategory.ContainsKey(achievement.category))
			{
				achievementByCategory.Add(achievement.category, new List<AchievementModel>());
			}

			achievementByCategory[achievement.category].Add(achievement);
			achievementDict[achievement.getAchievementId()] = achievement;
		}
	}
}
