/*
 * In-run backpack for pickup items (magnet, bomb). initBackpack sizes the slots from the Backpack
 * skill level, with keys starting at 1. takeItem puts an item into the first empty slot and
 * updates that slot's sprite and animator; when every slot is full, it uses the item at once.
 * useItem with a slot fires that item, empties the slot and signals the animator with the negated
 * slot number.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

public class Hand : MonoBehaviour {

    public static Hand i;

    public Image[] backpackSlots;
    public Sprite magnetSprite;
    public Sprite bombSprite;

    /// <summary>
    /// Null until initBackpack runs.
    /// </summary>
    private int? backpackSize;
    private Animator animator;
    private Dictionary<int, Items> itemsDictionary = new Dictionary<int, Items>();
    private Dictionary<int, Image> slotsViewDictionary = new Dictionary<int, Image>();

    void Awake() {
        if (!i) {
            i = this;
        }
        animator = GetComponent<Animator>();
    }

    public void initBackpack() {
        itemsDictionary.Clear();
        slotsViewDictionary.Clear();
        // backpackSlots needs at least this many entries, or indexing it below throws.
        backpackSize = (int)SkillsModel.i.getSkillDef(SkillsModel.Skills.Backpack).level;
        int i = 0;
        while (i < backpackSize) {
            // Keys are 1-based: slot 1 maps to backpackSlots[0].
            itemsDictionary.Add (i + 1, Items.Empty);
            slotsViewDictionary.Add (i + 1, backpackSlots [i]);
            i++;
        }
    }

    public void takeItem(Items item) {
        bool isEmptySlot = true;
        int index = findEmptySlot(ref isEmptySlot);
        if (isEmptySlot) {
            itemsDictionary [index] = item;
            // Any item other than Bomb gets the magnet sprite.
            slotsViewDictionary [index].sprite = item == Items.Bomb ? bombSprite : magnetSprite;
            showItem (index);
        } else {
            useItem (item);
        }
    }

    /// <summary>
    /// Returns the key of an Empty slot; with none, clears the flag and returns 0, which is not a
    /// key.
    /// </summary>
    private int findEmptySlot(ref bool isEmptySlot) {
        foreach (int key in itemsDictionary.Keys) {
            if (itemsDictionary [key] == Items.Empty) {
                return key;
            }
        }
        isEmptySlot = false;
        return 0;
    }

    private void showItem(int index) {
        // Positive values show a slot, negative ones hide it: using slot 2 sets -2.
        animator.SetInteger ("item", index);
    }

    public void useItem(int slotIndex) {
        // An empty slot does nothing.
        if (itemsDictionary[slotIndex] != Items.Empty) {
            useItem(itemsDictionary[slotIndex]);
            itemsDictionary[slotIndex] = Items.Empty;
            showItem (-slotIndex);
        }
    }

    public void useItem(Items item) {
        switch (item) {
            case Items.Magnet:  useMagnet(); break;
            case Items.Bomb:    useBomb(); break;
        }
    }
    
    private void useMagnet() {
        GameStats.i.runUseMagnet ++;
        MagnetModel.i.startMagnet();
    }

    private void useBomb() {
        GameStats.i.runUseBomb ++;
        GameController.i.useBomb();
    }

    public enum Items { Empty, Magnet, Bomb };
}
