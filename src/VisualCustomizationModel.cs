/*
 * Keeps the catalogue of one kind of visual item, which item is selected and which ids are
 * unlocked, and leaves storage to subclasses through the four abstract save and load methods. The
 * selection and the unlocked list load lazily: the first call to getCurrentItem, getSelectedItemId
 * or getUnlockedItemsId reads from storage, and each unlock is saved at once. An id of -1 means a
 * random pick. Normal items are those that are not reward items and cost more than zero.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class VisualCustomizationModel<T> : MonoBehaviour
    where T : VisualCustomizationItemData
{

    public bool unlockAll;
    public T[] items;

    public int[] freeItems;

    public int defaultItemId;

    private int selectedItemId;

    private T currentItem;

    private List<int> unlockedItemsId;

    public abstract void saveCurrentItemId(int id);
    protected abstract int loadCurrentItemId();

    protected abstract List<int> loadUnlockedItemsId();
    protected abstract void saveUnlockedItemsId(List<int> items);

    public int getRandomItemId()
    {
        // getUnlockedItemsId must run before unlockedItemsId.Count is read, because it is what
        // fills the list. Random.Range with ints excludes the upper bound, so any unlocked id can
        // be drawn.
        return getUnlockedItemsId()[Random.Range(0, unlockedItemsId.Count)];
    }

    public T getItemById(int id)
    {
        foreach (T item in items)
        {
            if (id == item.getId())
            {
                return item;
            }
        }

        return null;
    }

    public void saveAndSelectItem(int id)
    {
        saveCurrentItemId(id);

        selectItem(id);
    }
    
    public void selectItem(int id)
    {
        selectedItemId = id;

        // selectedItemId keeps -1 so the choice stays random, while currentItem holds the item
        // actually drawn.
        currentItem = getItemById(id == -1 ? getRandomItemId() : id);
    }

    public T getCurrentItem()
    {
        // The first access loads the saved id. A saved -1 makes this pick a random unlocked item.
        if(currentItem == null)
        {
            selectItem(loadCurrentItemId());
        }
		
		return currentItem;
    }

    public string getCurrentRawItemName()
    {
        string name = "Unknown";

        int itemId = getSelectedItemId();

        if(itemId == -1)
        {
            name = "Random";
        }
        else
        {
            T item = getItemById(itemId);

            if(item != null)
            {
                name = item.getName();
            }
        }

        return name;
    }

    public List<int> getUnlockedItemsId()
    {
        if(unlockedItemsId == null)
        {
            unlockedItemsId = loadUnlockedItemsId();
        }

        // Runs on every call, so free items are added and saved even after the list was loaded.
        // With unlockAll set, every item is added and saved instead.
        unlockFreeItems();

        return unlockedItemsId;
    }

    protected virtual void unlockFreeItems()
    {
        if (unlockAll)
        {
            foreach (T item in items)
            {
                if (!unlockedItemsId.Contains(item.getId()))
                {
                    unlockItem(item.getId());
                }
            }
        }
        else
        {
            foreach (int itemId in freeItems)
            {
                if (!unlockedItemsId.Contains(itemId))
                {
                    unlockItem(itemId);
                }
            }
        }
    }

    public int countItems()
    {
        return items.Length;
    }

    public T[] getItems()
    {
        return items;
    }

    public void unlockItem(int id)
    {
        unlockedItemsId.Add(id);
        saveUnlockedItemsId(unlockedItemsId);
    }

    public int getRandomLockedItemId()
    {
        List<int> availableLockedItems = new List<int>();

        foreach (T item in items)
        {
            if (!item.rewardItem && item.cost > 0)
            {
                availableLockedItems.Add(item.getId());
            }
        }

        var unlockedItems = getUnlockedItemsId();

        foreach (int itemId in unlockedItems)
        {
            availableLockedItems.Remove(itemId);
        }

        // With no locked normal item left the list is empty and index 0 is out of range, so
        // callers need at least one.
        return availableLockedItems[Random.Range(0, availableLockedItems.Count)];
    }

    public void initSelectedItem()
    {
        int itemId = getSelectedItemId();

        // Draws a fresh random item for a stored -1 without changing the stored id.
        currentItem = getItemById(itemId == -1 ? getRandomItemId() : itemId);
    }

    public int getSelectedItemId()
    {
        if(currentItem == null)
        {
            selectItem(loadCurrentItemId());
        }

        return selectedItemId;
    }

    public bool isItemUnlocked(int id)
    {
        // -1, the random choice, counts as unlocked.
        return id == -1 || getUnlockedItemsId().Contains(id);
    }

    public bool isAllNormalItemsUnlocked()
    {
        // Quick exits: at least as many unlocked ids as items counts as all unlocked, and fewer
        // than the normal count cannot cover them, so only the range between is counted. Example:
        // 10 items, 6 normal, and 8 unlocked ids of which 5 are normal give a sum of 5 < 6, so the
        // result is false.
        if (unlockedItemsId.Count >= items.Length)
        {
            return true;
        }
        else if(unlockedItemsId.Count < getNormalItemsCount())
        {
            return false;
        }

        int sum = 0;

        Dictionary<int, bool> normalItems = new Dictionary<int, bool>();

        foreach (T item in items)
        {
            if (!item.rewardItem && item.cost > 0)
            {
                normalItems.Add(item.getId(), false);
            }
        }

        for (int i = 0; i < unlockedItemsId.Count; i++)
        {
            if (normalItems.ContainsKey(unlockedItemsId[i]))
            {
                normalItems[unlockedItemsId[i]] = true;

                sum++;
            }
        }

        return sum >= getNormalItemsCount();
    }

    public int getNormalItemsCount()
    {
        return (new List<T>(items))
            .FindAll(item => !item.rewardItem)
            .FindAll(item => item.cost > 0).Count;
    }
}
