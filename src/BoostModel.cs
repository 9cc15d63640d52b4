/*
 * Holds the boost count, loading it from prefs on first read and saving it after every change.
 */
using UnityEngine;


public class BoostModel : MonoBehaviour {
    public static BoostModel i;
    /// <summary>
    /// Null until first read; initialBoosts is the default passed to the prefs load.
    /// </summary>
    public int? boostCount = null;
    public int boostCost;
    public int initialBoosts;

    void Awake() {
        i = this;
    }

    public bool haveBoosts()
    {
        return getBoostCount() > 0;
    }

    public int getBoostCount()
    {
        if (!boostCount.HasValue) {
            boostCount = Prefs.loadBoostCount(initialBoosts);
        }

        return boostCount.Value;
    }

    public void addBoost(int amount)
    {
        // The count never drops below zero: with 1 boost, removing 3 leaves 0.
        boostCount = Mathf.Max(getBoostCount() + amount, 0);
        Prefs.saveBoostCount(getBoostCount());
    }

    public void removeBoost(int amount)
    {
        addBoost(-amount);
    }

    public int getBoostCost()
    {
        return boostCost;
    }
}
