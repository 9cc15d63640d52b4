/// <summary>
/// Unlocks the time attack mode: reach line targetLine within targetTime seconds of a run.
/// progress is the best time to that line so far in seconds, 0 while there is none; all of it is
/// kept in the UNLOCK_TIME_ATTACK prefs.
/// </summary>
[System.Serializable]
public class TimeAttackAchievement
{
	public int targetLine = 50;
	public float targetTime = 30;

	public bool isFinished
	{
		get
		{
			return Prefs.loadUnlockTimeAttack();
		}
	}

	public float progress
	{
		get
		{
			return Prefs.loadUnlockTimeAttackProgres();
		}
	}

	/// <summary>
	/// Reaching the target only asks the main menu to play the unlock (UNLOCK_TIME_ATTACK_SHOW);
	/// the menu then calls unlock.
	/// </summary>
	public void handleEvent(NewLineEvent newLineEvent)
	{
		if (isFinished || newLineEvent.getLine() != targetLine)
			return;

		float time = newLineEvent.getTime();

		if (progress == 0 || time < progress)
		{
			Prefs.saveUnlockTimeAttackProgress(time);

			if (time <= targetTime)
			{
				Prefs.saveShowUnlockTimeAttack(true);
			}
		}
	}

	public void unlock()
	{
		Prefs.saveUnlockTimeAttack(true);
	}
}
