/*
 * Holds the missions and their progress. Awake builds a static id lookup and restores progress and
 * collected ids from Prefs; Start then takes up to activeMissionCount Active or Completed missions
 * as the visible set. UpdateCurrentMissions advances matching active missions, plays their sound,
 * marks them Completed at maxValue and saves progress. ClaimMission marks a mission Collected,
 * puts the next unused mission in its slot and saves the list of collected ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour, IDestroyObject
{
	public static MissionManager i;

	[NotReorderable]
	public MissionModel[] missions;
	/// <summary>
	/// Upper limit on how many missions FindActiveMissions puts in the visible set.
	/// </summary>
	public int activeMissionCount = 3;

	private List<MissionModel> activeMissions = new List<MissionModel>();

	public SoundByMissionType[] soundByMissionType;
	private Dictionary<MissionType, AudioClip> soundByMissionTypeDictionary = new Dictionary<MissionType, AudioClip>();
	public AudioSource audioSource;

	/// <summary>
	/// Static, so it outlives any single manager instance; Clean empties it.
	/// </summary>
	static Dictionary<string, MissionModel> missionById = new Dictionary<string, MissionModel>();

	void Awake() {
		// A duplicate manager destroys itself; the first one survives scene loads and registers
		// its object with GameProgressManager.
		if (!i) {
			i = this;
			DontDestroyOnLoad(this);
			GameProgressManager.objectToDestroy.Add(gameObject);
			// The id map must be filled before loading, because collected ids are looked up
			// through it.
			PrepareMissionDictionary();
			LoadMissionProgress();
		} else {
			Destroy (gameObject);
		}
	} // Awake()

	void Start() {
		FindActiveMissions();
		PrepareSoundsDictionary();
	} // Start()

	private void PrepareSoundsDictionary() {
		foreach (var item in soundByMissionType) {
			// The first clip listed for a mission type is used; later duplicates are ignored.
			if(!soundByMissionTypeDictionary.ContainsKey(item.missionType)){
				soundByMissionTypeDictionary.Add(item.missionType, item.audioClip);
			}
		}
	} // PrepareSoundsDictionary()

	private void PrepareMissionDictionary() {
		for(int i = 0; i < missions.Length; ++i) {
			// For a duplicate id the first mission is kept and a warning is logged.
			if (!missionById.ContainsKey(missions[i].missionId)) {
				missionById.Add(missions[i].missionId, missions[i]);
			} else {
				Debug.LogWarning("duplicate mission id : " + missions[i].missionId);
			}
		}
	} // PrepareMissionDictionary()

	public void UpdateCurrentMissions(MissionType missionType, int valueToAdd = 1) {
		activeMissions.ForEach((currentMission) => {
			if (currentMission != null && currentMission.type == missionType && currentMission.state == MissionModel.State.Active) {
				// Missions with an additional requirement count each qualifying event as 1 instead
				// of adding valueToAdd.
				if (currentMission.checkAdditionalRequirement) {
					UpdateMissionWithAdditionalRequirement(valueToAdd, currentMission);
				} else {
					currentMission.currentProgress = Mathf.Min(currentMission.currentProgress + valueToAdd, currentMission.maxValue);
					PlayMissionSound(missionType);
				}

				// Completion is checked after either update path; a completed mission gets no more
				// progress, because only Active missions match.
				if (currentMission.currentProgress >= currentMission.maxValue) {
					currentMission.state = MissionModel.State.Completed;
					Dictionary<string, object> analyticsParameters = new Dictionary<string, object>() {
						{"mission_id", currentMission.missionId}
					};
					
					AnalyticsManager.i.handleMissionCompletedEvent(analyticsParameters);
				}
			}
		});
		// Progress is saved on every call, even when no mission matched.
		SaveActiveMissionProgress();
	} // UpdateCurrentMissions()

	private void PlayMissionSound(MissionType missionType) {
		if(soundByMissionTypeDictionary.ContainsKey(missionType) && AudioManager.i.soundModel.getSoundState() != SoundModel.SoundState.Mute) {
			audioSource.PlayOneShot(soundByMissionTypeDictionary[missionType]);		
		}
	} // PlayMissionSound()

	private void UpdateMissionWithAdditionalRequirement(int valueToAdd, MissionModel currentMission)
	{
		// A max of -1 means no upper bound. With min 3 and max 5, a value of 4 adds 1; a value of
		// 7 adds nothing and, if inRow is set, resets progress to 0.
		if(currentMission.additionalRequirement.max != -1){
			if(valueToAdd >= currentMission.additionalRequirement.min &&
			   valueToAdd <= currentMission.additionalRequirement.max){
				currentMission.currentProgress = Mathf.Min(currentMission.currentProgress + 1, currentMission.maxValue);
				PlayMissionSound(currentMission.type);
			}else {
				if(currentMission.additionalRequirement.inRow){
					//reset progress 
					currentMission.currentProgress = 0;
				}
			}
		}else {
			if(valueToAdd >= currentMission.additionalRequirement.min){
				PlayMissionSound(currentMission.type);
				currentMission.currentProgress = Mathf.Min(currentMission.currentProgress + 1, currentMission.maxValue);
			}else {
				if(currentMission.additionalRequirement.inRow){
					//reset progress 
					currentMission.currentProgress = 0;
				}
			}
		}
	} // UpdateMissionWithAdditionalRequirement()

	public void ClaimMission(MissionModel mission, out MissionModel nextMission) {
		mission.state = MissionModel.State.Collected;
		var index = activeMissions.IndexOf(mission);
		// The claimed mission is marked Collected before the search, so it cannot be picked again;
		// when none is left the slot holds null, and the other loops skip null slots.
		nextMission = FindNextMission();
		activeMissions[index] = nextMission;

		SaveCollectedMissions();
	} // ClaimMission()

	public int MissionToClaimCount() {
		var count = 0;
		activeMissions.ForEach((currentMission) => {
			if (currentMission != null && currentMission.state == MissionModel.State.Completed) {
				count++;
			}
		});
		return count;
	} // MissionToClaimCount()

	private MissionModel FindNextMission() {
		for(int i = 0; i < missions.Length; ++i) {
			// Returns the first mission in array order that is neither visible nor collected.
			if (activeMissions.IndexOf(missions[i]) == -1 && missions[i].state != MissionModel.State.Collected) {
				return missions[i];
			}
		}
		return null;
	} // FindNextMission()

	private void FindActiveMissions() {
		activeMissions.Clear();
		for(int i = 0; i < missions.Length; ++i) {
			if (missions[i].state == MissionModel.State.Active || missions[i].state == MissionModel.State.Completed) {
				activeMissions.Add(missions[i]);
				// Stops once the visible set is full; with fewer eligible missions the list is
				// shorter.
				if (activeMissions.Count == activeMissionCount) {
					break;
				}
			}
		}	
	} // FindActiveMissions()

	public List<MissionModel> ActiveMissions {
		get {
			return activeMissions;
		}
	} // ActiveMissions()

	private void SaveCollectedMissions() {
		string collectedMissionIds = string.Empty;
		var collectedMissions = new List<string>();
		foreach(var mission in missions) {
			if (mission.state == MissionModel.State.Collected) {
				collectedMissions.Add(mission.missionId);
			}
		}
		// Saved as one comma-separated string of ids, which LoadMissionProgress splits again.
		collectedMissionIds = string.Join(",", collectedMissions.ToArray());
		Prefs.saveCollectedMissions(collectedMissionIds);
	} // SaveCollectedMissions()

	private void SaveActiveMissionProgress() {
		// save variable after loop
		Prefs.autosave = false;
		activeMissions.ForEach((mission) => {
			if (mission != null) {
				Prefs.saveMissionProgress(mission.missionId, mission.currentProgress);			
			}
		});
		Prefs.autosave = true;
		Prefs.Save();
	} // SaveActiveMissionProgress()

	private void LoadMissionProgress() {
		foreach(var mission in missions) {
			mission.currentProgress = Prefs.loadMissionProgress(mission.missionId);
			// State is rebuilt from the saved count, with progress at or above maxValue counted as
			// Completed; collected ids below then override it.
			mission.state = mission.currentProgress >= mission.maxValue ? MissionModel.State.Completed : MissionModel.State.Active;
		}

		var collectedMissionIds = Prefs.loadCollectedMissions();
		var missionIds = collectedMissionIds.Split(',');
		var collectedMissions = new List<string>(missionIds);
		foreach(var missionId in collectedMissions) {
			if (missionById.ContainsKey(missionId)) {
				missionById[missionId].state = MissionModel.State.Collected;
			}
		}
	} // LoadMissionProgress()

	public void Clean() {
		missionById.Clear();
	} // Clean()
} // MissionManager
