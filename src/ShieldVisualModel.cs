/*
 * Shield customisation model that stores the selected id and unlocked ids in Prefs through the
 * base class hooks. ShieldData adds two sprite chunks to the item data. The explicit
 * VisualCustomizationModelInterface members forward to the base methods so callers holding the
 * interface get the same behaviour, and Awake exposes the instance as i.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShieldVisualModel : VisualCustomizationModel<ShieldVisualModel.ShieldData>, VisualCustomizationModelInterface
{
	public static ShieldVisualModel i;

    [Serializable]
    public class ShieldData : VisualCustomizationItemData {
        public Sprite spriteChunk1;
        public Sprite spriteChunk2;

        public Sprite getSpriteChunk1() {
            return spriteChunk1;
        }

        public Sprite getSpriteChunk2() {
            return spriteChunk2;
        }
    }

    
    void Awake() {
        i = this;
    }

    public override void saveCurrentItemId(int id) {
        Prefs.saveSelectedShieldId(id);
    }

    protected override int loadCurrentItemId() {
        // defaultItemId is passed along to the loader.
        return Prefs.loadSelectedShieldId(defaultItemId);
    }

    protected override List<int> loadUnlockedItemsId() {
        return Prefs.loadUnlockedShieldsId();
    }

    protected override void saveUnlockedItemsId(List<int> items) {
        Prefs.saveUnlockedShieldsId(items);
    }

    bool VisualCustomizationModelInterface.isItemUnlocked(int id)
    {
        return isItemUnlocked(id);
    }

    void VisualCustomizationModelInterface.saveAndSelectItem(int id)
    {
        saveAndSelectItem(id);
    }

    void VisualCustomizationModelInterface.unlockItem(int id)
    {
        unlockItem(id);
    }

    int VisualCustomizationModelInterface.getSelectedItemId()
    {
        return getSelectedItemId();
    }
}
