using UnityEngine;

/// <summary>
/// The in-game achievements that unlock the hard and time attack modes by playing. GameController
/// hands it every new line and the end of every run; MainMenuController reads the progress, and
/// plays the unlock when a run has set the UNLOCK_*_SHOW pref. Either mode can also be unlocked
/// for its cost in diamonds.
/// </summary>
public class Achievements : MonoBehaviour
{
	public static Achievements i;

	public int unlockHardModeCost = 1000;
	public int unlockTimeAttackCost = 1000;

	public HardModeAchievement hardModeAchievement = new HardModeAchievement();
	public TimeAttackAchievement timeAttackAchievement = new TimeAttackAchievement();

	void Awake()
	{
		i = this;
	}

	public HardModeAchievement getHardModeAchievement()
	{
		return hardModeAchievement;
	}

	public TimeAttackAchievement getTimeAttackAchievement()
	{
		return timeAttackAchievement;
	}

	public void handleEvent(NewLineEvent newLineEvent)
	{
		timeAttackAchievement.handleEvent(newLineEvent);
	}

	public void handleEvent(EndGameEvent endGameEvent)
	{
		hardModeAchievement.handleEvent(endGameEvent);
	}
}
