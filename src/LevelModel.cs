/*
 * Serializable level entry; the constructor seeds its reward list with a single one-diamond
 * reward.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelModel
{
	public int xp;
	public int levelNo;
	public List<RewardModel> rewards = new List<RewardModel>();

	public LevelModel(int xp, int levelNo)
	{
		this.xp = xp;
		this.levelNo = levelNo;
		rewards.Add(new RewardModel(RewardType.DIAMONDS, 1));
	}
}
