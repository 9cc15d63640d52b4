/*
 * Popup asking to enable local notifications. No, or the back button, stores them as disabled,
 * while Yes defers to the linked NotificationsButton; both close through MainMenuController.
 */
using UnityEngine;

public class LocalNotificationsDialog : Popup {
	public NotificationsButton notificationsButton;
	
	void OnEnable () {
		registerPopup();
	}
	
	public void onNoClick () {		
		unregisterPopup ();
		LocalNotificationsManager.i.isEnabled = false;
		MainMenuController.i.hideLocalNotificationsDialog();
    }

	public void onYesClick () {
        unregisterPopup ();
		notificationsButton.onClick ();
		MainMenuController.i.hideLocalNotificationsDialog ();
	}

	public override void onBackButtonHandler () {
		onNoClick ();
	}
}
