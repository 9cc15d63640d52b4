/*
 * Trail catalog model. TrailData adds a prefab to the common item fields, and the overrides store
 * the selected and unlocked trail ids through Prefs. The explicit interface members forward to the
 * base class so that code holding VisualCustomizationModelInterface can use this model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrailsModel : VisualCustomizationModel<TrailsModel.TrailData>, VisualCustomizationModelInterface
{
    [Serializable]
    public class TrailData : VisualCustomizationItemData
    {
        public GameObject prefab;

        public GameObject getPrefab ()
        {
            return prefab;
        }
    }

    public static TrailsModel i;

    private void Awake ()
    {
        // Only the first instance to wake becomes i; later ones leave it unchanged.
        if (!i)
        {
            i = this;
        }
    }

    public override void saveCurrentItemId (int id)
    {
        Prefs.saveSelectedTrailId (id);
    }

    protected override int loadCurrentItemId ()
    {
        // defaultItemId is the fallback that Prefs returns when no trail has been saved.
        return Prefs.loadSelectedTrailId (defaultItemId);
    }

    protected override List<int> loadUnlockedItemsId ()
    {
        return Prefs.loadUnlockedTrailsId ();
    }

    protected override void saveUnlockedItemsId (List<int> items)
    {
        Prefs.saveUnlockedTrailsId (items);
    }

    bool VisualCustomizationModelInterface.isItemUnlocked (int id)
    {
        return isItemUnlocked (id);
    }

    void VisualCustomizationModelInterface.saveAndSelectItem (int id)
    {
        saveAndSelectItem (id);
    }

    void VisualCustomizationModelInterface.unlockItem (int id)
    {
        unlockItem (id);
    }

    int VisualCustomizationModelInterface.getSelectedItemId ()
    {
        return getSelectedItemId ();
    }
}
