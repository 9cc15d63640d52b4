/// <summary>
/// Simple class for storing single game stats like runPickupDiamond, runPickupZoom, etc...
/// </summary>
using UnityEngine;

public class GameStats : MonoBehaviour
{
    public static GameStats i;
    public static readonly string DEATH_CAUSE_FALL = "fall";
    public static readonly string DEATH_CAUSE_LAVA = "lava";
    public static readonly string DEATH_CAUSE_SPIKE = "spike";
    public static readonly string DEATH_CAUSE_FLOATER = "floater";
    public static readonly string DEATH_CAUSE_DRAGON = "dragon";
    public static readonly string DEATH_CAUSE_BAT = "bat";
    public static readonly string DEATH_CAUSE_CRUSHER = "crusher";
    public static readonly string DEATH_CAUSE_CANNON = "cannon";
    public static readonly string DEATH_CAUSE_VOLCANO = "volcano";

    public static readonly string CONTINUE_USED_PREMIUM = "premium";
    public static readonly string CONTINUE_USED_DIAMONDS = "diamonds";
    public static readonly string CONTINUE_USED_ADS = "ads";

    // Use this for initialization
    void Awake()
    {
        // The first instance persists across scenes and registers in
        // GameProgressManager.objectToDestroy, so a cloud load destroys it and the next scene
        // creates it again.
        if (!i)
        {
            i = this;
            DontDestroyOnLoad(gameObject);
            GameProgressManager.objectToDestroy.Add(gameObject);
        }
        else
        {
            // A later copy, such as one from a reloaded scene, removes itself and clears the kept
            // instance's counters, so each such scene load starts a fresh run.
            Destroy(gameObject);
            i.resetRun();
        }
    }
    
    [HideInInspector]
    public int runPickupDiamond = 0;
    [HideInInspector]
    public int runPickupZoom = 0;
    [HideInInspector]
    public int runPickupBomb = 0;
    [HideInInspector]
    public int runUseBomb = 0;
    [HideInInspector]
    public int runPickupMagnet = 0;
    [HideInInspector]
    public int runUseMagnet = 0;
    [HideInInspector]
    public int runPickupDiamondRush = 0;
    [HideInInspector]
    public bool runUseBoost = false;
    [HideInInspector]
    public string runDeathCause = "unknown";
    [HideInInspector]
    public string runContinueGameUsed = "no";
    
    /// <summary>
    /// Restores the same values as the field initializers; a new stat needs its default set in both
    /// places.
    /// </summary>
    private void resetRun()
    {
        runPickupDiamond = 0;
        runPickupZoom = 0;
        runPickupBomb = 0;
        runUseBomb = 0;
        runPickupMagnet = 0;
        runUseMagnet = 0;
        runPickupDiamondRush = 0;
        runUseBoost = false;
        runDeathCause = "unknown";
        runContinueGameUsed = "no";
    }
}
