/*
 * Runs the customization screen with its character, shield and trail tabs. Each show*Selection
 * method points currentList and currentModel at one list-and-model pair, sorts the list, focuses
 * and centers on the saved item, sets the animator tab and refreshes the notification marks. Every
 * other method works through that pair, so one of them must run first. Focusing an item decides
 * which purchase buttons to show and, for unlocked items, saves the choice at once. updatePreview
 * then redraws the character, with the shield drawn over it when the shield has durability.
 * buttonClick spends diamonds to unlock the focused item, or opens the buy-diamonds popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeCharacterController : BackViewBehaviour {

    public static CustomizeCharacterController i;

    static string PREF_STATE = "state";
    static int STATE_CHARACTER_SELECTION = 1;
    static int STATE_SHIELD_SELECTION = 2;
    static int STATE_TRAIL_SELECTION = 3;
    static int STATE_HIDDEN = 0;

    public CharacterList characterList;
    public ShieldList shieldList;
    public TrailList trailList;
    public Text characterNameText;

    public CustomizeCharacterButton button;
    public CustomizeCharacterButton storeButton;

    public CharactersModel charactersModel;
    public ShieldVisualModel shieldVisualModel;
    public TrailsModel trailsModel;
    public DiamondsModel diamondsModel;

    public Animator animator;

    public Button shieldButton;

    public GameObject previewCharacter;
    public GameObject ufoSpecialReward;

    public Image previewCharacterImage;
    public Image previewShieldImage;
    public GameObject charactersMark;
    public GameObject trailsMark;
    public GameObject shieldsMark;

    /// <summary>
    /// Set only by the show*Selection methods, and null until one of them has run.
    /// </summary>
    private VisualItemListInterface currentList;
    private VisualCustomizationModelInterface currentModel;

    void Awake() {
        i = this;
    }

    public void focusOnItem(VisualItemSelector selector) {
       currentList.selectItem(selector);
       characterNameText.text = selector.getName();
       // Unlocked items need no buttons and become the selection just by being browsed to.
       if (currentModel.isItemUnlocked(selector.getId())) {
            button.hide();
            button.gameObject.SetActive(false);
            storeButton.hide();
            storeButton.gameObject.SetActive(false);
            currentModel.saveAndSelectItem(selector.getId());
        } else if (selector.data.rewardItem) {
            button.hide();
            button.gameObject.SetActive(false);
            storeButton.hide();
            storeButton.gameObject.SetActive(false);
        } else if (selector.getCost() == 0) {
           button.hide();
           button.gameObject.SetActive(false);
           storeButton.gameObject.SetActive(true);
           storeButton.enable(-1);
        } else {
            // The diamond button shows the cost either way: active when affordable, in its off
            // state otherwise. The store button appears only when the selector carries a pack
            // name.
            if (diamondsModel.haveDiamonds(selector.getCost())) {
                button.gameObject.SetActive(true);
                button.enable(selector.getCost());
                if (selector.packName != null) {
                    storeButton.gameObject.SetActive(true);
                    storeButton.enable(-1);
                } else {
                    storeButton.hide();
                    storeButton.gameObject.SetActive(false);
                }
            } else {
                button.gameObject.SetActive(true);
                button.disable(selector.getCost());
                if (selector.packName != null) {
                    storeButton.gameObject.SetActive(true);
                    storeButton.enable(-1);
                } else {
                    storeButton.hide();
                    storeButton.gameObject.SetActive(false);
                }
            }
       }
       updatePreview();
    }

    private void updatePreview() {
        // Starts from the plain preview; any branch below may swap it for the mystery reward view.
        ufoSpecialReward.SetActive(false);
        previewCharacter.SetActive(true);
        characterNameText.text = currentList.getSelectedItem().getName();
        if (currentList == characterList) {
            int id = currentList.getSelectedItem().getId();
            // An id of -1 falls back to the currently saved character.
            if (id != -1) {
                // A locked reward character is hidden behind the reward object and the name "???".
                if (!currentModel.isItemUnlocked(id) && currentList.getSelectedItem().data.rewardItem) {
                    ufoSpecialReward.SetActive(true);
                    previewCharacter.SetActive(false);
                    characterNameText.text = "???";
                } else {
                    previewCharacterImage.sprite = charactersModel.getItemById(id).getSprite();
                }
            } else {
                previewCharacterImage.sprite = charactersModel.getCurrentItem().getSprite();
            }
        } else {
            previewCharacterImage.sprite = charactersModel.getCurrentItem().getSprite();
        }
        RectTransform characterTransform = previewCharacterImage.GetComponent<RectTransform>();
        previewCharacterImage.SetNativeSize();
        // The native size is scaled by 1.4; for example, a 100 x 80 sprite becomes 140 x 112.
        characterTransform.sizeDelta = new Vector2(characterTransform.sizeDelta.x * 1.4f, characterTransform.sizeDelta.y * 1.4f);
        
        // The shield is previewed only while SkillsModel reports durability above zero, even on
        // the shield tab.
        bool shieldIsActive = SkillsModel.i.getShieldDurability() > 0;
         
        if (shieldIsActive) {
            Sprite shieldSprite;
            if (currentList == shieldList) {
                int id = currentList.getSelectedItem().getId();
                if (id != -1) {
                    if (!currentModel.isItemUnlocked(id) && currentList.getSelectedItem().data.rewardItem) {
                        ufoSpecialReward.SetActive(true);
                        previewCharacter.SetActive(false);
                        characterNameText.text = "???";
                        // A locked reward shield shows its lockView sprite.
                        shieldSprite = currentList.getSelectedItem().data.lockView;
                    } else {
                        shieldSprite = shieldVisualModel.getItemById(id).getSprite();
                    }
                } else {
                    shieldSprite = shieldVisualModel.getCurrentItem().getSprite();
                }
            } else {
                shieldSprite = shieldVisualModel.getCurrentItem().getSprite();
            }
            var shieldSpritePivot = getSpritePivot(shieldSprite);

            previewShieldImage.sprite = shieldSprite;
            RectTransform shieldTransform = previewShieldImage.GetComponent<RectTransform>();
            // The pivot is set to the sprite's own origin before sizing.
            shieldTransform.pivot = shieldSpritePivot;
            previewShieldImage.SetNativeSize();
            Vector2 shieldPos = shieldTransform.anchoredPosition;
            // The shield sits 30 percent of the scaled character height below the anchor; for
            // example, -33.6 for a character 112 high.
            shieldPos.y = -(0.3f * characterTransform.sizeDelta.y);
            shieldTransform.anchoredPosition = shieldPos;
            shieldTransform.sizeDelta = new Vector2(shieldTransform.sizeDelta.x * 1.4f, shieldTransform.sizeDelta.y * 1.4f);
            
            previewShieldImage.enabled = true;
        } else {
            previewShieldImage.enabled = false;
        }
        // Trails have no preview sprite, so only the mystery view for a locked reward trail is
        // applied.
        if (currentList == trailList) {
            int id = currentList.getSelectedItem().getId();
            if (!currentModel.isItemUnlocked(id) && currentList.getSelectedItem().data.rewardItem) {
                ufoSpecialReward.SetActive(true);
                previewCharacter.SetActive(false);
                characterNameText.text = "???";
            }
        }
    }

    private Vector2 getSpritePivot(Sprite sprite) {
        var bounds = sprite.bounds;
        
        // Converts the sprite origin into a normalized pivot. Bounds centered on the origin give
        // 0.5. Center x 1 with extents x 2, spanning -1 to 3, gives -1 / 2 / 2 + 0.5 = 0.25, a
        // quarter of the width from the left.
        var x = -bounds.center.x / bounds.extents.x / 2 + 0.5f;
        var y = -bounds.center.y / bounds.extents.y / 2 + 0.5f;

        return new Vector2(x, y);
    }

    public void focusOnCurrentItem() {
       focusOnItem(currentList.getSelectorById(currentModel.getSelectedItemId()));
    }

    public void centerOnCurrentItem() {
        currentList.centerOnCurrentItem();
    }

    public void buttonClick() {
        GameMenuController.playClickSound();

        // The cost is read before unlocking. focusOnItem runs after the model unlock, so the item
        // now takes the unlocked branch, which hides the buttons and saves it as the selection.
        VisualItemSelector selector = currentList.getSelectedItem();
        int cost = selector.getCost();
        if (diamondsModel.haveDiamonds(cost)) {
            AudioManager.i.PlayOneShot("cash_register");
            button.hide();
            currentList.unlockItem();
            currentModel.unlockItem(selector.getId());
            diamondsModel.removeDiamonds(cost);
            postUnlockItemAnalytics(cost);
            focusOnItem(selector);
            currentList.updateSelectors();
        } else {
            // Without enough diamonds, the quick-buy popup opens with this item's cost and the
            // unlock reason.
            GameController.i.showBuyDiamondsPopup(cost, QuickBuy.Reason.UnlockItem);
        }
    }

    public void postUnlockItemAnalytics(int cost) {
        // Unknown is kept when the current list is none of the three known list types.
        DiamondsModel.Sink sink = DiamondsModel.Sink.Unknown;
        if (currentList is CharacterList) {
            sink = DiamondsModel.Sink.UnlockCharacter;
        } else if (currentList is ShieldList) {
            sink = DiamondsModel.Sink.UnlockShield;
        } else if (currentList is TrailList) {
            sink = DiamondsModel.Sink.UnlockTrail;
        }
        AnalyticsManager.i.handleDiamondSink(cost, sink);
    }

    public void showCharacterSelection() {
        // Only this tab registers the back-handled view. Switching to shields or trails keeps that
        // registration, and hideCharacterCustomization unregisters it.
        registerView();
        GameMenuController.playClickSound();
        currentList = characterList;
        currentModel = charactersModel;
        characterList.sortItems();
        focusOnCurrentItem();
        centerOnCurrentItem();
        animator.SetInteger(PREF_STATE, STATE_CHARACTER_SELECTION);
        // The shield tab button is usable only while the shield has durability.
        shieldButton.interactable = SkillsModel.i.getShieldDurability() > 0;
        updateNotifications(Notifications.Message.FirstCharacter);
        updateCurrentSelectors();
    }

    void updateNotifications(Notifications.Message message) {
        // Each tab mark follows Notifications; the message for the tab just opened is then passed
        // to isVisitMessage.
        charactersMark.SetActive(Notifications.i.shouldBeMarked(Notifications.Target.Characters));
        shieldsMark.SetActive(Notifications.i.shouldBeMarked(Notifications.Target.Shields));
        trailsMark.SetActive(Notifications.i.shouldBeMarked(Notifications.Target.Trails));
        Notifications.i.isVisitMessage(message);
    }

    public void hideCharacterCustomization() {
        unregisterView();
        // Resets the preview so a mystery reward view doesn't carry over into the next visit.
        ufoSpecialReward.SetActive(false);
        previewCharacter.SetActive(true);
        animator.SetInteger(PREF_STATE, STATE_HIDDEN);
        button.hide();
        storeButton.hide();
    }

    public void clickStoreButton() {
        GameMenuController.playClickSound();
        hideCharacterCustomization();
        GameController.i.menuController.showShop();
    }

    public override void onBackButtonHandler() {
        GameMenuController.playClickSound();
        hideCharacterCustomization();
        GameController.i.menuController.showMainMenu();
    }

    public void showShieldSelection() {
        GameMenuController.playClickSound();
        currentList = shieldList;
        currentModel = shieldVisualModel;
        shieldList.sortItems();
        focusOnCurrentItem();
        centerOnCurrentItem();
        animator.SetInteger(PREF_STATE, STATE_SHIELD_SELECTION);
        updateNotifications(Notifications.Message.ShieldsUnlocked);
        updateCurrentSelectors();
    }

    public void showTrailSelection() {
        GameMenuController.playClickSound();
        currentList = trailList;
        currentModel = trailsModel;
        trailList.sortItems();
        focusOnCurrentItem();
        centerOnCurrentItem();
        animator.SetInteger(PREF_STATE, STATE_TRAIL_SELECTION);
        updateNotifications(Notifications.Message.FirstTrail);
        updateCurrentSelectors();
    }

    public void updateCurrentSelectors() {
        currentList.updateSelectors();
    }

}
