/*
 * Adapts the generic item list to trails by taking the selected id, the items and the lock state
 * from TrailsModel. The explicit VisualItemListInterface members only forward to the base class
 * methods, so code that holds the interface can drive this list without knowing its item type.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class TrailList : VisualItemList<TrailsModel.TrailData>, VisualItemListInterface
{
    public TrailsModel model;

    protected override int getSelectedItemId()
    {
        return model.getSelectedItemId ();
    }

    protected override TrailsModel.TrailData[] getAllItems ()
    {
        return model.getItems ();
    }

    protected override TrailsModel.TrailData getItem (int id)
    {
        return model.getItemById (id);
    }

    protected override bool isItemLocked (int id)
    {
        // The model reports unlocked state, so the result is inverted.
        return !model.isItemUnlocked (id);
    }

    public override void unlockItem ()
    {
        base.unlockItem ();
        // Analytics is reported only after the base class has finished the unlock.
        AnalyticsManager.i.handleUnlockTrail ();
    }

    public override VisualItemSelector createSelector (int itemId, int index)
    {
        VisualItemSelector visualItemSelector = base.createSelector (itemId, index);
        // Each selector gets the purchase pack name for its trail id.
        visualItemSelector.packName = PurchaseApi.i.GetTrailPackName (itemId);
        return visualItemSelector;
    }

    void VisualItemListInterface.centerOnCurrentItem ()
    {
        centerOnCurrentItem ();
    }

    VisualItemSelector VisualItemListInterface.getSelectedItem ()
    {
        return getSelectedItem ();
    }

    void VisualItemListInterface.selectItem (VisualItemSelector selector)
    {
        selectItem (selector);
    }

    VisualItemSelector VisualItemListInterface.getSelectorById (int id)
    {
        return getSelectorById (id);
    }

    void VisualItemListInterface.updateSelectors ()
    {
        updateSelectors ();
    }
}
