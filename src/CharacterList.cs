/*
 * Binds the generic VisualItemList to CharactersModel, so the list reads ids, items and lock state
 * from the model. It also logs analytics when a character is unlocked and tags each selector with
 * the character's purchase pack name. The explicit interface members forward to the inherited
 * methods, so CustomizeCharacterController can drive this list through VisualItemListInterface in
 * the same way as the shield and trail lists.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterList : VisualItemList<CharactersModel.CharacterData>, VisualItemListInterface {

    public CharactersModel model;

    protected override int getSelectedItemId() {
        return model.getSelectedItemId();
    }

    protected override CharactersModel.CharacterData[] getAllItems() {
        return model.getItems();
    }

    protected override CharactersModel.CharacterData getItem(int id) {
        return model.getItemById(id);
    }

    protected override bool isItemLocked(int id) {
        return !model.isItemUnlocked(id);
    }

    public override void unlockItem() {
        base.unlockItem();
        AnalyticsManager.i.handleUnlockCharacter();
    }

    public override VisualItemSelector createSelector(int itemId, int index) {
        var selector = base.createSelector(itemId, index);
        // CustomizeCharacterController shows the store button for a locked, priced item only when
        // this name is non-null.
        selector.packName = PurchaseApi.i.GetCharacterPackName(itemId);
        return selector;
    }

    void VisualItemListInterface.centerOnCurrentItem() {
        centerOnCurrentItem();
    }

    VisualItemSelector VisualItemListInterface.getSelectedItem() {
        return getSelectedItem();
    }

    void VisualItemListInterface.selectItem(VisualItemSelector selector) {
        selectItem(selector);
    }

    VisualItemSelector VisualItemListInterface.getSelectorById(int id) {
        return getSelectorById(id);
    }

    void VisualItemListInterface.updateSelectors() {
        updateSelectors();
    }
}
