/*
 * Serializable mission data: per-mission settings, progress and state, a pairing of mission type
 * and sound, and optional value bounds for counted events.
 */
using UnityEngine;
using System;

[Serializable]
public class SoundByMissionType {

	public MissionType missionType;
	public AudioClip audioClip;

}

[Serializable]
public class MissionModel
{
	public enum State
	{
		Active = 0,
		Completed = 1,
		Collected = 2
	};

	public string missionId;
	public string descriptionKey;
	public MissionType type;
	public int maxValue;
	public int currentProgress;
	public RewardModel[] rewards;
	public int reward;
	public Sprite missionIcon;
	public State state = State.Active;
	public bool checkAdditionalRequirement;
	public AdditionalRequirement additionalRequirement = new AdditionalRequirement();
}

[Serializable]
public class AdditionalRequirement
{
	/// <summary>
	/// -1 leaves the range open above; inRow resets progress when a value falls outside the range.
	/// </summary>
	public int max = -1;
	public int min;
	public bool inRow;
}
