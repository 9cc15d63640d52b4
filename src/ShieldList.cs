/// <summary>
/// Shield list built on VisualItemList, reading the selected id, all items, single items and lock
/// state from ShieldVisualModel, where an item is locked when the model does not report it
/// unlocked. Unlocking also reports analytics, and each selector gets its pack name from
/// PurchaseApi. The explicit VisualItemListInterface members only forward to the base-class
/// methods, so callers holding the interface reach the same behaviour.
/// </summary>
public class ShieldList : VisualItemList<ShieldVisualModel.ShieldData>, VisualItemListInterface 
{
	public ShieldVisualModel model;
	
	protected override int getSelectedItemId() {
        return model.getSelectedItemId();
    }

    protected override ShieldVisualModel.ShieldData[] getAllItems() {
        return model.getItems();
    }

    protected override ShieldVisualModel.ShieldData getItem(int id) {
        return model.getItemById(id);
    }

    protected override bool isItemLocked(int id) {
        return !model.isItemUnlocked(id);
    }

    public override void unlockItem() {
        base.unlockItem();
        AnalyticsManager.i.handleUnlockShield();
    }

    public override VisualItemSelector createSelector(int itemId, int index) 
	{
        VisualItemSelector selector = base.createSelector(itemId, index);
        // Each selector is tagged with the purchase pack that contains this shield id.
        selector.packName = PurchaseApi.i.GetShieldPackName(itemId);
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
