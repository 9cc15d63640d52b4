/*
 * Popup announcing an unlocked mode. show registers it, pauses the music, sets localized text for
 * Hard or TimeAttack (other modes leave the text as it was), and plays the open animation with a
 * sound. hide reverses these steps, and the back button goes to MainMenuController's skip handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeUnlockController : Popup {

    public Animator animator;
    public Text text;

    public void show(GameModel.GameMode gameMode) {
        this.registerPopup();
        AudioManager.i.PauseMusic();
        if (gameMode == GameModel.GameMode.Hard) {
            text.text = I2.Loc.ScriptLocalization.Get("UNLOCKED_HERO_MODE");
        } else if (gameMode == GameModel.GameMode.TimeAttack) {
            text.text = I2.Loc.ScriptLocalization.Get("UNLOCKED_RACE_MODE");
        }

        animator.SetBool("unlock_mode_show", true);
        AudioManager.i.PlayOneShot("woosh");
    }

    public override void onBackButtonHandler() {
        MainMenuController.i.onUnlockModeSkipClick();
    }

    public override void hide() {
        this.unregisterPopup();
        AudioManager.i.UnPauseMusic();
        animator.SetBool("unlock_mode_show", false);
    }
}
