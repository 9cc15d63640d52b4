/*
 * Builds a two-row grid of selector buttons for one item type and tracks which button is
 * highlighted. Subclasses supply the items, their lock state and the selected id. buildSelectors
 * runs on Start and puts the random selector first, followed by one instantiated selector per
 * shown item. selectItem moves the highlight, centerOn scrolls the container to a button, and
 * sortItems and updateSelectors refresh order and lock state after unlocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class VisualItemList<T> : MonoBehaviour
    where T : VisualCustomizationItemData
{
    public CustomizeCharacterController controller;

    public VisualItemSelector randomItemSelector;

    public GameObject selectorPrefab;

    public GameObject container;

    public RectTransform canvasRectTransform;

    private VisualItemSelector selectedItem;

    private LinkedList<VisualItemSelector> selectorList;

    protected abstract int getSelectedItemId();
    protected abstract T[] getAllItems();
    protected abstract T getItem(int id);

    protected abstract bool isItemLocked(int id);

    public void Start()
    {
        buildSelectors();
    }

    public void buildSelectors()
    {
        selectorList = new LinkedList<VisualItemSelector>();

        T[] items = getAllItems();

        selectorList.AddLast(randomItemSelector);

	    // Index 0 belongs to the random selector, so item selectors start at 1. The index only
	    // advances for items actually shown, so skipped Galaxy Apps exclusives leave no gap in the
	    // grid.
	    int index = 1;

	    foreach (T item in items)
	    {
	        if (item.galaxyAppsExclusive && !PurchaseApi.i.isGalaxyAppsBuild())
	        {
	            continue;
	        }

            VisualItemSelector selector = createSelector(item.getId(), index);

            selectorList.AddLast(selector);

            index++;
	    }
    }

    public void selectItem(VisualItemSelector selector)
    {
        if (selectedItem != null)
        {
            selectedItem.unselect();
        }

        selectedItem = selector;

        selector.select();
    }

    public virtual VisualItemSelector createSelector(int itemId, int index)
    {
        // Fills the grid column by column: even indexes go to the top row at y -50 and odd ones to
        // the bottom row at y -190, and each pair shifts 130 to the right. Example: index 3 gives
        // row 1, col 1, placed at (240, -190).
        int row = Mathf.FloorToInt(index/2);
        int col = index%2;

        Vector3 newPos = new Vector3(110 + row*130, col*-(140) - 50, 0);

        GameObject selector = Instantiate(selectorPrefab, newPos, Quaternion.identity);

        selector.transform.SetParent(container.transform, false);

        T data = getItem(itemId);

        VisualItemSelector itemSelector = selector.GetComponent<VisualItemSelector>();
        itemSelector.setController(controller);
        itemSelector.setCharacterData(data);
        // Lock state is set after setCharacterData because the selector's isLocked setter reads
        // the data and cost that call stores.
        itemSelector.isLocked = isItemLocked(data.getId());

        return itemSelector;
    }

    public virtual void unlockItem()
    {
        selectedItem.unlock();
    }

    private void centerOn(GameObject target)
    {
        RectTransform targetRectTransform = target.GetComponent<RectTransform>();

        RectTransform containerRectTransform = container.GetComponent<RectTransform>();

        // Moves only the container's x so the target's x position lands at half the canvas width;
        // y and z stay as they are.
        containerRectTransform.localPosition = new Vector3(-targetRectTransform.localPosition.x + canvasRectTransform.sizeDelta.x/2, containerRectTransform.localPosition.y, containerRectTransform.localPosition.z);
    }

    public void centerOnCurrentItem()
    {
        if (selectedItem != null)
        {
            centerOn(selectedItem.gameObject);
        }
    }

    public void sortItems()
    {
        List<VisualItemSelector> selectorsToReorder = new List<VisualItemSelector>();

        foreach (VisualItemSelector item in selectorList)
        {
            if(!isItemLocked(item.id))
                selectorsToReorder.Add(item);
        }

        foreach (VisualItemSelector item in selectorsToReorder)
        {
            selectorList.Remove(item);
        }

        // An ascending sort, a reversal, then AddFirst one by one leave the unlocked selectors
        // ahead of the locked ones in ascending id order. Example: ids 5, 2, 8 sort to 2, 5, 8 and
        // reverse to 8, 5, 2, and pushing each to the front gives 2, 5, 8.
        selectorsToReorder.Sort((firstItem, secondItem) => firstItem.getId().CompareTo(secondItem.getId()) );

        selectorsToReorder.Reverse();

        foreach (VisualItemSelector item in selectorsToReorder)
        {
            selectorList.AddFirst(item);
        }

        // Layout restarts at index 0 with the same grid formula as createSelector, so whichever
        // selector now leads the list takes the first slot.
        int index = 0;

        foreach (VisualItemSelector visualItemSelector in selectorList)
        {
            int row = Mathf.FloorToInt(index / 2);
            int col = index % 2;

            Vector3 newPos = new Vector3(110 + row * 130, col * -(140) - 50, 0);

            visualItemSelector.transform.localPosition = newPos;

            index++;
        }
    }

    void OnEnable()
    {
        // Reapplies the highlight when the list is enabled again, so the previously chosen
        // selector shows as selected.
        if (selectedItem != null)
        {
            selectedItem.select();
        }
    }

    public VisualItemSelector getSelectedItem()
    {
        return selectedItem;
    }

    public VisualItemSelector getSelectorById(int id)
    {
        foreach (VisualItemSelector selector in selectorList)
        {
            if (selector.getId() == id)
            {
                return selector;
            }
        }

        return null;
    }

    public void updateSelectors()
    {
        foreach (VisualItemSelector selector in selectorList)
        {
            // Id -1 is skipped, leaving that selector's lock state untouched.
            if (selector.id != -1)
            {
                selector.isLocked = isItemLocked(selector.id);
            }
        }
    }
}
