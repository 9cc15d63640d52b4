/*
 * Common data for unlockable cosmetic items (id, name, cost, sprites, and reward and exclusivity
 * flags), extended by subclasses such as TrailsModel.TrailData; the getters only return the
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class VisualCustomizationItemData
{
    public int id;
    public string name;
    public int cost;
    public Sprite sprite;
    public bool rewardItem;
    public bool galaxyAppsExclusive;
    public Sprite lockView;
    
    public int getId ()
    {
        return id;
    }

    public string getName ()
    {
        return name;
    }

    public Sprite getSprite ()
    {
        return sprite;
    }

    public int getCost ()
    {
        return cost;
    }
}
