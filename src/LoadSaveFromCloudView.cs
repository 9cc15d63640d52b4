/*
 * Popup asking whether to take the cloud save, shown with a localized description of it, or keep
 * local progress. Taking the cloud save hands currentGameConfig to GameProgressManager. Keeping
 * local data unpauses any defined game, logs out of SocialManager and hides the cloud icon. Hiding
 * also clears showInfoPopup.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class LoadSaveFromCloudView : Popup {
    public Animator animator;
    public Text descriptionText;
    
    private bool ignoreTouch;
	
	public void show (string lastSaveDescription) {
        registerPopup ();
		
		descriptionText.text = string.Format (ScriptLocalization.Get ("TAP_AND_HOLD_TEXT"), lastSaveDescription);
        animator.SetBool ("show", true);
	}
	
	public override void hide () {
        unregisterPopup ();
        GameProgressManager.i.showInfoPopup = false;
		animator.SetBool ("show", false);
	}

    public void loadSaveFromRemote () {
		if (ignoreTouch) {
			return;
		}
		
		GameProgressManager.i.LoadFromCloudSave (GameProgressManager.i.currentGameConfig);
        hide ();
	}

	public void loadLocalConfig () {
		if (ignoreTouch) {
			return;
		}
		
        if (!GameModel.isUndefinedGame ()) {
            GameController.i.unpauseGame ();
        }
        
        SocialManager.i.logout ();
        GameController.i.cloudSaveIcon.gameObject.SetActive (false);
        hide ();
	}
}
