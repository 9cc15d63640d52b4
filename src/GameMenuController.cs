/*
 * Drives navigation between the main menu and its sub-screens as the target of menu buttons.
 * Opening a screen first calls hideMainMenu, which hides the main menu and the settings panel
 * together, then shows the chosen controller. The back methods hide that screen and call
 * showMainMenu to restore both. Starting a game hands the mode to gameController and then
 * deactivates the customization object. The static click sound is also called from the game-over
 * and pause screens.
 */
using UnityEngine;

public class GameMenuController : MonoBehaviour {
    //set all these controllers in the inspector
    public GameController gameController;
    public MainMenuController mainMenuController;
    public CustomizeCharacterController customizeCharacterController;
    public SkillsController skillsController;
    public ShopController shopController;
    public SettingsController settingsController;
    public MissionView missionViewController;
	public LoadSaveFromCloudView loadSaveView;

    [HideInInspector]
    public static bool isInputReceiver = false; // should only receive inputs when player is not interacting with menu

    private static int INGAME_RATING_MAJOR_IOS_VERSION = 10;
    private static int INGAME_RATING_MINOR_IOS_VERSION = 3;

    public static void playClickSound () {
        AudioManager.i.PlaySound("click", false);
     }

    public void startGame (GameModel.GameMode gameMode) {
        gameController.startGame(gameMode);
        // Runs after gameController.startGame, so the customization screen does not stay active
        // behind gameplay.
        customizeCharacterController.gameObject.SetActive(false);
    }

    public void showMainMenu() {
        mainMenuController.show();
		settingsController.show();
    }

    public void hideMainMenu () {
        mainMenuController.hide();
		settingsController.hide();
    }

    //show, hide menu and show character customization.
    public void showCharacterCustomization () {
        hideMainMenu();
        customizeCharacterController.showCharacterSelection();
    }

    public void backFromCharacterCustomization() {
        // Only some navigation methods play the click; showSkills, showMissions and
        // showCharacterCustomization do not.
        playClickSound();
        customizeCharacterController.hideCharacterCustomization();
        showMainMenu();
    }
    
    public void showSkills () {
        hideMainMenu();
        skillsController.showSkills();
    }

    public void showMissions() {
        hideMainMenu();
        missionViewController.show();
    }

    public void showShop() {
        playClickSound();
        hideMainMenu();
        shopController.show();
    }

    public void backFromShop () {
        playClickSound();
        shopController.hide();
        showMainMenu();
    }

    public void openStore () {
        playClickSound();
        // The link held as androidStoreLink is opened with no platform check.
        Application.OpenURL(gameController.androidStoreLink);
    }

    public bool isInGameRatingAvaliable() {
        return false;
    }
}
