/*
 * Holds the shield count, loaded from Prefs on first use and saved after every change; the count
 * never goes below zero.
 */
using UnityEngine;

public class ShieldModel : MonoBehaviour
{
    /// <summary>
    /// null means not yet loaded; getShieldCount fills it from Prefs.
    /// </summary>
    public int? shieldCount = null;
    public int shieldCost = 50;

    private void loadCount()
    {
        shieldCount = Prefs.loadShieldCount();
    }

    private void saveCount()
    {
        Prefs.saveShieldCount(getShieldCount());
    }

    public bool haveShields()
    {
        return getShieldCount() > 0;
    }

    public int getShieldCount()
    {
        if (shieldCount == null)
        {
            loadCount();
        }

        return (int)shieldCount;
    }

    public void addShield(int amount)
    {
        //add count
        shieldCount = Mathf.Max(getShieldCount() + amount, 0);

        //save
        saveCount();
    }

    public void removeShield(int amount)
    {
        addShield(-amount);
    }

    public int getShieldCost()
    {
        return shieldCost;
    }
}
