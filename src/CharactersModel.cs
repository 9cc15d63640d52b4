/*
 * Supplies character data to the shared customization model and exposes itself as the static
 * instance i on Awake. It persists the selected and unlocked character ids through Prefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharactersModel : VisualCustomizationModel<CharactersModel.CharacterData>, VisualCustomizationModelInterface {

    public static CharactersModel i;

    void Awake() {
        i = this;
    }

    override public void saveCurrentItemId(int id) {
        Prefs.saveSelectedCharacterId(id);
    }

    override protected int loadCurrentItemId() {
        var id = Prefs.loadSelectedCharacterId(defaultItemId);
        // Outside Galaxy Apps builds, a saved non-default character marked galaxyAppsExclusive is
        // replaced by the default. For example, a saved id 7 that is exclusive loads as
        // defaultItemId, while a negative saved id is returned unchanged.
        if (id != defaultItemId && id >= 0 && !PurchaseApi.i.isGalaxyAppsBuild()) {
            var character = getItemById(id);
            if (character != null && character.galaxyAppsExclusive) {
                id = defaultItemId;
            }
        }
        return id;
    }

    override protected List<int> loadUnlockedItemsId() {
        return Prefs.loadUnlockedCharacters();
    }

    override protected void saveUnlockedItemsId(List<int> items) {
        Prefs.saveUnlockedCharacters(items);
    }

    bool VisualCustomizationModelInterface.isItemUnlocked(int id) {
        return isItemUnlocked(id);
    }

    void VisualCustomizationModelInterface.saveAndSelectItem(int id) {
        saveAndSelectItem(id);
    }

    void VisualCustomizationModelInterface.unlockItem(int id) {
        unlockItem(id);
    }

    int VisualCustomizationModelInterface.getSelectedItemId() {
        return getSelectedItemId();
    }

    /// <summary>
    /// Adds no fields of its own; it serves as the concrete serializable item type for characters.
    /// </summary>
    [Serializable]
    public class CharacterData: VisualCustomizationItemData {
    }

}
