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

	// The popup that this one opened over; it gets the Back button again when this one closes
	private Popup covered;

	// Call this when the popup shows
	protected void registerPopup()
	{
		if (GameController.i != null && GameController.i.currentPopup != this) {
			covered = GameController.i.currentPopup;
			GameController.i.currentPopup = this;
		}
	}

	// Call this when the popup closes
	protected void unregisterPopup()
	{
		if (GameController.i != null && GameController.i.currentPopup == this) {
			GameController.i.currentPopup = covered;
		}
		covered = null;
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
