/*
 * Serializable reward made of a type and a value. GetRewardItem grants the reward and returns its
 * name and sprite. Random types unlock and select a random locked item, or set showSpecialReward
 * and return an empty RewardObject when every normal item is already unlocked. Specific types and
 * SET take their id from the rewardModel argument's rewardValue, and SET unlocks and selects a
 * whole character, helmet and trail set. Character, helmet and set rewards refresh the main menu
 * character; trail rewards do not.
 */
using UnityEngine;

[System.Serializable]
public class RewardModel {
    public RewardType rewardType;
    public int rewardValue;

    public RewardModel(RewardType type, int value) {
        this.rewardType = type;
        this.rewardValue = value;
    }

    /// <summary>
    /// The switch reads this instance's rewardType, while ids come from the rewardModel argument.
    /// showSpecialReward is only ever set to true, so it otherwise keeps the caller's value.
    /// </summary>
    public RewardObject GetRewardItem(ref bool showSpecialReward, RewardModel rewardModel) {
        var rewardObject = new RewardObject();
        switch (rewardType) {
            case RewardType.RANDOM_CHARACTER:
                if (CharactersModel.i.isAllNormalItemsUnlocked()) {
                    showSpecialReward = true;
                } else {
                    var characterId = CharactersModel.i.getRandomLockedItemId();
                    // The item's name and sprite are read before it is unlocked, saved and
                    // selected.
                    setRewardObject(ref rewardObject, CharactersModel.i.getItemById(characterId));
                    CharactersModel.i.unlockItem(characterId);
                    CharactersModel.i.saveAndSelectItem(characterId);
                    MainMenuController.i.updateCurrentCharacter();
                }
            break;
            case RewardType.RANDOM_HELMET:
                if (ShieldVisualModel.i.isAllNormalItemsUnlocked()) {
                    showSpecialReward = true;
                } else {
                    var helmetId = ShieldVisualModel.i.getRandomLockedItemId();
                    setRewardObject(ref rewardObject, ShieldVisualModel.i.getItemById(helmetId));
                    ShieldVisualModel.i.unlockItem(helmetId);
                    ShieldVisualModel.i.saveAndSelectItem(helmetId);
                    MainMenuController.i.updateCurrentCharacter();
                }
            break;
            case RewardType.RANDOM_TRAIL:
                if (TrailsModel.i.isAllNormalItemsUnlocked()) {
                    showSpecialReward = true;
                } else {
                    var trailId = TrailsModel.i.getRandomLockedItemId();
                    setRewardObject(ref rewardObject, TrailsModel.i.getItemById(trailId));
                    TrailsModel.i.unlockItem(trailId);
                    TrailsModel.i.saveAndSelectItem(trailId);
                }
            break;

            case RewardType.SPECIFIC_CHARACTER:
                // No all-unlocked check here, so the given id is unlocked and selected whatever
                // its current state.
                setRewardObject(ref rewardObject, CharactersModel.i.getItemById(rewardModel.rewardValue));
                CharactersModel.i.unlockItem(rewardModel.rewardValue);
                CharactersModel.i.saveAndSelectItem(rewardModel.rewardValue);
                MainMenuController.i.updateCurrentCharacter();
            break;
            case RewardType.SPECIFIC_HELMET:
                setRewardObject(ref rewardObject, ShieldVisualModel.i.getItemById(rewardModel.rewardValue));
                ShieldVisualModel.i.unlockItem(rewardModel.rewardValue);
                ShieldVisualModel.i.saveAndSelectItem(rewardModel.rewardValue);
                MainMenuController.i.updateCurrentCharacter();
            break;
            case RewardType.SPECIFIC_TRAIL:
                setRewardObject(ref rewardObject, TrailsModel.i.getItemById(rewardModel.rewardValue));
                TrailsModel.i.unlockItem(rewardModel.rewardValue);
                TrailsModel.i.saveAndSelectItem(rewardModel.rewardValue);
            break;

            case RewardType.SET:
                // The set's own name and sprite label the reward, rather than any one of its three
                // items.
                var rewardSetModel = LevelManager.i.GetRewardSetById(rewardModel.rewardValue);
                rewardObject.sprite = rewardSetModel.sprite;
                rewardObject.name = rewardSetModel.name;

                CharactersModel.i.unlockItem(rewardSetModel.characterId);
                CharactersModel.i.saveAndSelectItem(rewardSetModel.characterId);

                ShieldVisualModel.i.unlockItem(rewardSetModel.helmetId);
                ShieldVisualModel.i.saveAndSelectItem(rewardSetModel.helmetId);

                TrailsModel.i.unlockItem(rewardSetModel.trailId);
                TrailsModel.i.saveAndSelectItem(rewardSetModel.trailId);

                MainMenuController.i.updateCurrentCharacter();
            break;
        }
        return rewardObject;
    }
    /// <summary>
    /// Copies the item's sprite and name into the reward.
    /// </summary>
    private void setRewardObject(ref RewardObject rewardObject, VisualCustomizationItemData data) {
        rewardObject.sprite = data.getSprite();
        rewardObject.name = data.getName();
    }
}
