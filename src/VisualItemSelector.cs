/*
 * One button in the item grid: it shows an item's sprite, a padlock or a reward lock view, and a
 * grayscale material, and it forwards clicks to the controller. setCharacterData must be called
 * before isLocked is set, because the lock display reads the stored data and cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualItemSelector : MonoBehaviour
{
    public Image image;

    public Material grayscaleMaterial;

    public int id;

    public string displayName;

    public GameObject lockGameObject;

    public string packName;

    public CustomizeCharacterController controller;

    private Animator animator;

    [HideInInspector]
    public VisualCustomizationItemData data;

    private int cost;

    private bool _isLocked;

    public bool isLocked
    {
        get
        {
            return _isLocked;
        }

        set
        {
            _isLocked = value;

            // A locked item is grayed only when the player cannot afford its cost; unlocking
            // always clears the material.
            if (value)
            {
                updateMaterial();
            }
            else
            {
                image.material = null;
            }

            updateLock();
        }
    }

    public void updateMaterial()
    {
        image.material = isLocked && !DiamondsModel.i.haveDiamonds(cost) ? grayscaleMaterial : null;
    }

    public void updateLock()
    {
        // Locked reward items show their own lockView sprite and no padlock. Any other item shows
        // its normal sprite, with the padlock active only while locked.
        if (isLocked && data.rewardItem)
        {
            lockGameObject.SetActive(false);

            image.sprite = data.lockView;
        }
        else
        {
            lockGameObject.SetActive(isLocked);

            image.sprite = data.getSprite();
        }
    }

    public void setController(CustomizeCharacterController controller)
    {
        this.controller = controller;
    }

    public void onClick()
    {
        GameMenuController.playClickSound();

        controller.focusOnItem(this);
    }

    public void select()
    {
        GetComponent<Animator>().SetBool("selected", true);
    }

    public void unselect()
    {
        GetComponent<Animator>().SetBool("selected", false);
    }

    public void unlock()
    {
        GetComponent<Animator>().SetTrigger("unlock");
    }

    public void setCharacterData(VisualCustomizationItemData data)
    {
        this.data = data;

        id = data.getId();

        displayName = data.getName();

        image.sprite = data.getSprite();

        // The cached cost is what updateMaterial checks against the player's diamonds.
        cost = data.getCost();
    }

    public int getId()
    {
        return id;
    }

    public void setId(int characterId)
    {
        this.id = characterId;
    }

    public string getName()
    {
        return displayName;
    }

    public int getCost()
    {
        return cost;
    }

    public void removeLock()
    {
        isLocked = false;
    }
}
