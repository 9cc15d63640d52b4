/*
 * Persistent singleton that tracks total experience and maps it to a level from the levels list,
 * which must be sorted by ascending xp with consecutive levelNo values. Awake loads xp and any
 * pending level reward from Prefs, indexes levels by number in the static levelById, and finds the
 * current and next level. AddXp saves the new total. On a level change it books that level's
 * reward in Prefs until showLevelUpView displays it. GenerateLevels and RegenerateXp build
 * thresholds as floor(n² / levelFactor²).
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour, IDestroyObject
{
    public delegate void LevelManagerDelegate ();

    public LevelManagerDelegate updateLevelStats;

    public static LevelManager i;

	public List<LevelModel> levels;
    public List<RewardSetModel> rewardSets;

    public int CurrentXp {
        get {
            return _currentXp;
        }

        set {
            _currentXp = value;
            Prefs.saveXp (_currentXp);
        }
    }
    public LevelModel CurrentLevel {
        get {
            return _currentLevel;
        }

        set {
            _currentLevel = value;
        }
    }

    private int _currentXp;
    private LevelModel _currentLevel;
    private LevelModel nextLevel;
    private int giveLevelReward;
    [HideInInspector]
	public bool buttonsLocked;
	public RewardModel specialReward;
	private LevelModel lastLevelModel;
	
	public int fakeXpValue = 1;
	
	public int maxLevel = 50;
	public float levelFactor = 1.4143f;
	
	[HideInInspector]
	public bool isClaimMissionFinished = true;

	public static Dictionary<int, LevelModel> levelById = new Dictionary<int, LevelModel> ();

	void Awake ()
	{
		if (!LevelManager.i) {
			LevelManager.i = this;
			
			DontDestroyOnLoad (this);
			GameProgressManager.objectToDestroy.Add (gameObject);
		
			PrepareLevelDictionary ();
		
			// Writes the field rather than CurrentXp, so loading does not save the value back to
			// Prefs.
			_currentXp = Prefs.loadXp ();
			FindCurrentLevelDefinition ();
			FindNextLevelDefinition ();
            giveLevelReward = Prefs.loadGiveLevelReward();
        } else {
			Destroy (gameObject);
		}
	}

	public float GetActualXp ()
	{
		// Gives the XP earned inside the current level, capped at the last level's threshold; a
		// threshold of 100 and 130 total gives 30.
		return Mathf.Min (levels [levels.Count - 1].xp, _currentXp - _currentLevel.xp);
	}
	
	public float GetNextXp ()
	{
		// Zero at maxLevel, where nextLevel is the current level.
		return nextLevel.xp - _currentLevel.xp;
	}

	private void PrepareLevelDictionary ()
	{
		for (int i = 0; i < levels.Count; i++) {
			// Dictionary.Add throws on a duplicate levelNo.
			levelById.Add (levels [i].levelNo, levels [i]);
		}
	}

	private void FindCurrentLevelDefinition ()
	{
		for (int i = 0; i < levels.Count; i++) {
			LevelModel model = levels [i];

			if (model.xp <= _currentXp) {
				_currentLevel = model;
			} else {
				break;
			}
		}
	}
	
	private void FindNextLevelDefinition ()
	{
		if (_currentLevel.levelNo == maxLevel) {
			nextLevel = _currentLevel;
		} else {
			// Throws if levelNo + 1 is missing from the dictionary.
			nextLevel = levelById [_currentLevel.levelNo + 1];
		}
	}

	/// <summary>
	/// levelUp is only ever set to true, so callers must start it false; when several levels are
	/// passed at once, only the final one is booked.
	/// </summary>
	public void AddXp (int xp, ref bool levelUp)
	{
		lastLevelModel = _currentLevel;
		CurrentXp = _currentXp + xp;
		FindCurrentLevelDefinition ();
		
		if (lastLevelModel != _currentLevel) {
			FindNextLevelDefinition ();
			levelUp = true;
			BookLevelReward(_currentLevel.levelNo);
        }
    }

    public void BookLevelReward(int levelNo)
    {
        Prefs.saveGiveLevelReward(levelNo);
        giveLevelReward = levelNo;
    }

    public void UnBookLevelReward()
    {
        BookLevelReward(0);
    }

    public void showLevelUpView()
    {
        // 0 means no reward is pending.
        if (giveLevelReward > 0 && !LevelUpView.i.isShown && isClaimMissionFinished)
        {
            LevelUpView.i.show(levelById[giveLevelReward], 0.3f);
        }
    }

    public void Clean ()
	{
		levelById.Clear ();
	}
	
	public RewardSetModel GetRewardSetById (int id) {
		for (int i = 0; i < rewardSets.Count; i++) {
			RewardSetModel reward = rewardSets [i];
			
			if (reward.setId == id) {
				return reward;
			}
		}
	
		return null;
	}
	
	public void AddFakeXP () {
		bool levelUp = false;
		AddXp (fakeXpValue, ref levelUp);
	}
	
	public void GenerateLevels () {
		levels.Clear ();
		
		for (int i = 1; i <= maxLevel; i++) {
			// With levelFactor 1.4143 (squared ≈ 2.0002), level 2 needs 1 xp, level 10 needs 49
			// and level 50 needs 1249.
			int xpValue = Mathf.FloorToInt (Mathf.Pow (i, 2) / Mathf.Pow (levelFactor, 2));
			LevelModel level = new LevelModel (xpValue, i);
			
			levels.Add (level);
		}
	}
	
	public void RegenerateXp () {
		for (int i = 0; i <= maxLevel; i++) {
			int xpValue = Mathf.FloorToInt (Mathf.Pow (i + 1, 2) / Mathf.Pow (levelFactor, 2));
			
			if (i >= levels.Count) {
				LevelModel level = new LevelModel (xpValue, i + 1);
				levels.Add (level);
			}
			
			else {
				levels[i].xp = xpValue;
			}
		}
		
		for (int i = 1; i <= levels.Count; i++) {
			int xpValue = Mathf.FloorToInt (Mathf.Pow (i, 2) / Mathf.Pow (levelFactor, 2));
			levels[i - 1].xp = xpValue;		
		}
	}
	
	public void DeleteAllLevels () {
		levels.Clear ();
	}
}
