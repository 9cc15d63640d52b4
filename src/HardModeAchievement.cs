using UnityEngine;

/// <summary>
/// Unlocks the hard mode: a score of targetScore in one Normal run. progress is the best Normal
/// score so far, capped at the target; all of it is kept in the UNLOCK_HARD_MODE prefs.
/// </summary>
[System.Serializable]
public class HardModeAchievement
{
	public int targetScore = 100;

	public bool isFinished
	{
		get
		{
			return Prefs.loadUnlockHardMode();
		}
	}

	public int progress
	{
		get
		{
			return Prefs.loadUnlockHardModeProgres();
		}
	}

	/// <summary>
	/// Reaching the target only asks the main menu to play the unlock (UNLOCK_HARD_MODE_SHOW);
	/// the menu then calls unlock.
	/// </summary>
	public void handleEvent(EndGameEvent endGameEvent)
	{
		if (isFinished || endGameEvent.getGameModeName() != "normal")
			return;

		int score = (int) endGameEvent.getData()["score"];

		if (score > progress)
		{
			Prefs.saveUnlockHardModeProgress(Mathf.Min(score, targetScore));

			if (score >= targetScore)
			{
				Prefs.saveShowUnlockHardMode(true);
			}
		}
	}

	public void unlock()
	{
		Prefs.saveUnlockHardMode(true);
	}
}
