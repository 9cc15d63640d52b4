/*
 * Holds each skill's level and level table and the timed power-up that adds one bonus level to all
 * skills. Levels load lazily from Prefs on first access through getSkillDef. A premium player or
 * an active boost adds one level in memory, and getRealLevel removes it again, so saveSkills
 * always stores levels without the bonus. Update ends the boost once the current timestamp reaches
 * boostTimestamp. Costs and maxing use the level without the bonus, while gameplay values use the
 * in-memory level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillsModel : MonoBehaviour
{
    public static SkillsModel i;

    public enum Skills
    {
        Shield,
        Boost,
        Zoom,
        Magnet,
        GoldRush,
        Bomb,
        Backpack,
    }

    [Serializable]
    public class SkillDef
    {
        /// <summary>
        /// Nullable so a null value can mean not yet loaded; getSkillDef loads all skills when it
        /// finds null.
        /// </summary>
        public int? level;
        public string name;
        public string description;
        public SkillLevelDef[] levels;

        public int getLevel()
        {
            return level.GetValueOrDefault(0);
        }

        /// <summary>
        /// Removes the bonus level added for premium or an active boost. For example, a stored
        /// level of 2 is held as 3 during a boost and reported here as 2.
        /// </summary>
        public int getRealLevel()
        {
            return (AdsManager.i.isPremium() || SkillsModel.i.IsBoostActive()) ? getLevel() - 1 : getLevel();
        }
    }

    [Serializable]
    public class SkillLevelDef
    {
        public int cost;
        public float value;

        public int getIntValue()
        {
            return ((int)Mathf.Round(value));
        }

        public float getFloatValue()
        {
            return (value);
        }
    }

    /// <summary>
    /// Static copy set by setupParameters; it keeps that value until setupParameters runs again.
    /// </summary>
    public static int shieldDurability;

    public int powerUpCost;
    public int boostDurationMinutes;
    /// <summary>
    /// Boost end time, in seconds (GetBoostExpiresIn treats the difference as seconds); 0 means no
    /// boost.
    /// </summary>
    public long boostTimestamp;
    
    public float diamondProbability;
    public float bombProbability;
    public float magnetProbability;
    public float diamondRushProbability;
    public float helmetProbability;

    public Dictionary<Skills, SkillDef> skillDefs;

    public SkillDef shieldSkillDef;
    public SkillDef boostSkillDef;
    public SkillDef zoomSkillDef;
    public SkillDef magnetSkillDef;
    public SkillDef goldRushSkillDef;
    public SkillDef bombSkillDef;
    public SkillDef backpackSkillDef;

    void Awake()
    {
        i = this;
    }

    /// <summary>
    /// Ends the boost on the first frame at or after its end time, which removes the bonus level
    /// and saves.
    /// </summary>
    void Update()
    {
        if (IsBoostActive())
        {
            if (GameModel.getCurrentTimestamp() >= boostTimestamp)
            {
                powerUpSkillsEnd();
            }
        } 
    }

    public float getDiamondProbability()
    {
        return diamondProbability;
    }

    public int getSkillLevel(Skills skill)
    {
        return getSkillDef(skill).getLevel();
    }

    public int getSkillRealLevel(Skills skill)
    {
        return getSkillDef(skill).getRealLevel();
    }
    
    /// <summary>
    /// Bomb and any enum value not listed fall through to the default case.
    /// </summary>
    public SkillDef getSkillDef(Skills skill)
    {
        SkillDef skillDef;
        switch (skill)
        {
            case Skills.Shield:
                skillDef = shieldSkillDef;
                break;
            case Skills.Boost:
                skillDef = boostSkillDef;
                break;
            case Skills.Zoom:
                skillDef = zoomSkillDef;
                break;
            case Skills.Magnet:
                skillDef = magnetSkillDef;
                break;
            case Skills.GoldRush:
                skillDef = goldRushSkillDef;
                break;
            case Skills.Backpack:
                skillDef = backpackSkillDef;
                break;
            default:
                skillDef = bombSkillDef;
                break;
        }
        // A null level triggers a load that fills every skill, not just this one.
        if (skillDef.level == null) 
        {
            loadSkills();
        }
        return skillDef;
    }

    public SkillLevelDef getSkillLevelDef(Skills skill, int level)
    {
        var skillDef = getSkillDef(skill);
        // The index is capped at 4, whatever the length of the levels table.
        return skillDef.levels[Mathf.Min(level, 4)];
    }

    public int GetPowerUpCost()
    {
        return powerUpCost;
    }

    public SkillLevelDef getCurrentLevelDef(Skills skill)
    {
        var skillDef = getSkillDef(skill);
        // Uses the level with the bonus, capped at the last entry. With 5 entries and level 6 it
        // reads levels[4].
        return skillDef.levels[Mathf.Min(skillDef.getLevel(), skillDef.levels.Length - 1)];
    }

    public SkillLevelDef getNextLevelDef(Skills skill)
    {
        var skillDef = getSkillDef(skill);
        return skillDef.levels[Mathf.Min(skillDef.getLevel() + 1, 4)];
    }

    public int getUpgradeCost(Skills skill)
    {
        var skillDef = getSkillDef(skill);
        // Uses the level without the bonus, so a boost or premium doesn't change prices. Real
        // level 0 reads levels[1].cost, and any real level from 2 up reads levels[3].cost.
        return skillDef.levels[Mathf.Min(skillDef.getRealLevel() + 1, 3)].cost;
    }

    /// <summary>
    /// A saved end time already in the past is reset to 0, so an expired boost gives no bonus on
    /// load.
    /// </summary>
    public void loadSkills()
    {
        boostTimestamp = Prefs.loadSkillsBoostTimestamp();
        var currentTimestamp = GameModel.getCurrentTimestamp();
        if (currentTimestamp >= boostTimestamp)
        {
            boostTimestamp = 0;
        }
        shieldSkillDef.level = Prefs.loadSkillLevel("shield");
        boostSkillDef.level = Prefs.loadSkillLevel("boost");
        zoomSkillDef.level = Prefs.loadSkillLevel("zoom");
        magnetSkillDef.level = Prefs.loadSkillLevel("magnet");
        goldRushSkillDef.level = Prefs.loadSkillLevel("diamond_rush");
    
        bombSkillDef.level = Prefs.loadSkillLevel("bomb");
        backpackSkillDef.level = Prefs.loadSkillLevel("backpack");

        // Re-adds the bonus in memory, because saved levels never include it.
        if (AdsManager.i.isPremium() || boostTimestamp > 0)
        {
            if (shieldSkillDef.level != null) shieldSkillDef.level++;
            if (boostSkillDef.level != null) boostSkillDef.level++;
            if (zoomSkillDef.level != null) zoomSkillDef.level++;
            if (magnetSkillDef.level != null) magnetSkillDef.level++;
            if (goldRushSkillDef.level != null) goldRushSkillDef.level++;
            if (bombSkillDef.level != null) bombSkillDef.level++;
            if (backpackSkillDef.level != null) backpackSkillDef.level++;
        }
    }

    /// <summary>
    /// Saves levels without the bonus, so the next load, which adds the bonus again, doesn't count
    /// it twice.
    /// </summary>
    private void saveSkills()
    {
        Prefs.saveSkillLevel("shield", shieldSkillDef.getRealLevel());
        Prefs.saveSkillLevel("boost", boostSkillDef.getRealLevel());
        Prefs.saveSkillLevel("zoom", zoomSkillDef.getRealLevel());
        Prefs.saveSkillLevel("magnet", magnetSkillDef.getRealLevel());
        Prefs.saveSkillLevel("diamond_rush", goldRushSkillDef.getRealLevel());

        Prefs.saveSkillLevel("bomb", bombSkillDef.getRealLevel());
        Prefs.saveSkillLevel("backpack", backpackSkillDef.getRealLevel());
        Prefs.saveSkillsBoostTimestamp(boostTimestamp);
    }

    public void powerUpSkills()
    {
        // Duration in minutes is turned into seconds; 30 minutes sets the end to now + 1800.
        boostTimestamp = GameModel.getCurrentTimestamp() + boostDurationMinutes * 60;

        // A premium player's levels already hold the one bonus level, so the power-up adds none.
        if (!AdsManager.i.isPremium())
        {
            if (shieldSkillDef.level != null) shieldSkillDef.level++;
            if (boostSkillDef.level != null) boostSkillDef.level++;
            if (zoomSkillDef.level != null) zoomSkillDef.level++;
            if (magnetSkillDef.level != null) magnetSkillDef.level++;
            if (goldRushSkillDef.level != null) goldRushSkillDef.level++;
            if (bombSkillDef.level != null) bombSkillDef.level++;
            if (backpackSkillDef.level != null) backpackSkillDef.level++;
        }

        saveSkills();
    }

    private void powerUpSkillsEnd()
    {
        boostTimestamp = 0;
        // A premium player keeps the bonus level after the power-up ends.
        if (!AdsManager.i.isPremium())
        {
            if (shieldSkillDef.level != null) shieldSkillDef.level--;
            if (boostSkillDef.level != null) boostSkillDef.level--;
            if (zoomSkillDef.level != null) zoomSkillDef.level--;
            if (magnetSkillDef.level != null) magnetSkillDef.level--;
            if (goldRushSkillDef.level != null) goldRushSkillDef.level--;
            if (bombSkillDef.level != null) bombSkillDef.level--;
            if (backpackSkillDef.level != null) backpackSkillDef.level--;
        }

        saveSkills();
    }

    /// <summary>
    /// The level goes up in memory, bonus included, and is saved through getRealLevel without the
    /// bonus.
    /// </summary>
    public void upgradeSkill(Skills skill)
    {
        SkillDef skillDef = getSkillDef(skill);
        if(skillDef.level != null) 
        {
            skillDef.level = skillDef.level + 1;
        }
        saveSkills();
    }

    public int getShieldDurability()
    {
        return getCurrentLevelDef(Skills.Shield).getIntValue();
    }

    public int getBoostDistance()
    {
        return getCurrentLevelDef(Skills.Boost).getIntValue();
    }
    
    public float getZoomDuration()
    {
        return getCurrentLevelDef(Skills.Zoom).getFloatValue();
    }
   
    public float getMagnetDuration()
    {
        return getCurrentLevelDef(Skills.Magnet).getFloatValue();
    }
   
    /// <summary>
    /// Reads the field directly, without the lazy load, so a skill still at null counts as level 0.
    /// The bonus alone makes a level-0 skill give its probability.
    /// </summary>
    public float getMagnetProbability()
    {
        return magnetSkillDef.getLevel() > 0 ? magnetProbability : 0;
    }
    
    public float getDiamondRushProbability()
    {
        return goldRushSkillDef.getLevel() > 0 ? diamondRushProbability : 0;
    }

    public float getDiamondRushDuration()
    {
        return getCurrentLevelDef(Skills.GoldRush).getFloatValue();
    }

    public float getBombProbability()
    {
        return bombSkillDef.getLevel() > 0 ? bombProbability : 0;
    }

    public float getHelmetProbability()
    {
        return shieldSkillDef.getLevel() > 0 ? helmetProbability : 0;
    }
    
    public int getBombRange()
    {
        return getCurrentLevelDef(Skills.Bomb).getIntValue();
    }

    public void setupParameters()
    {
        shieldDurability = getShieldDurability();
    }

    public bool isMaxed(Skills skill)
    {
        // Backpack is maxed at real level 1, and every other skill at real level 3.
        return (skill == Skills.Backpack ? (getSkillRealLevel(skill) >= 1) : (getSkillRealLevel(skill) >= 3));
    }

    public bool IsBoostActive()
    {
        return boostTimestamp > 0;
    }

    /// <summary>
    /// Returns the seconds left until the end time as a TimeSpan, or zero when no boost is active.
    /// </summary>
    public TimeSpan GetBoostExpiresIn()
    {
        if (IsBoostActive())
        {
            var secondsLeft = boostTimestamp - GameModel.getCurrentTimestamp();
            return TimeSpan.FromSeconds(secondsLeft);
        }
        return TimeSpan.Zero;
    }
}
