using UnityEngine;

/**
 * Parent class for popups. The registered popup gets the Back (escape) button before anything
 * else, see GameController.Update
 **/
public class Popup : MonoBehaviour
{
	public delegate void PopupDelegate();

	// Raised when the hide animation has ended (onHideHandler)
	public PopupDelegate hidden;

	// Call this when the popup shows
	protected void registerPopup()
	{
		// Only one popup is tracked, so registering replaces any earlier popup.
		if (GameController.i != null) {
			GameController.i.currentPopup = this;
		}
	}

	// Call this when the popup closes
	protected void unregisterPopup()
	{
		if (GameController.i != null) {
			GameController.i.currentPopup = null;
		}
	}

	public virtual void hide()
	{
		unregisterPopup();
	}

	public virtual void onBackButtonHandler()
	{
		hide();
	}

	// Called by an animation event at the end of the hide animation
	public virtual void onHideHandler()
	{
		if (hidden != null) {
			hidden();
		}
	}
}
