/*
 * Popup for choosing tap or swipe input. showCaption registers the popup and pauses the game;
 * picking a mode sets InputController, unregisters and plays the hide animation, and onHide
 * deactivates it and unpauses.
 */
using UnityEngine;

public class SelectControlMethod : Popup 
{
	public static SelectControlMethod i;
	public GameObject settingsCaption;
	
	private Animator animator;

	private void Awake() {
		i = this;
		animator = GetComponent<Animator>();
	}

	public void onHide()
	{
		gameObject.SetActive(false);
		GameController.i.unpauseGame();
	}

	/// <summary>
	/// Raises hidden, which SettingsViewController uses to reopen itself.
	/// </summary>
	public override void onHideHandler()
    {
        if (hidden != null) {
            hidden();
        }
    }

	public void setTapControlMethod()
	{
		setControlMethod(InputController.InputMode.Tap);
	}

	public void setSwipeControlMethod()
	{
		setControlMethod(InputController.InputMode.Swipe);
	}

	private void setControlMethod(InputController.InputMode mode)
	{
		unregisterPopup();
		InputController.i.inputMode = mode;
		animator.SetTrigger("hide");
	}

    /// <summary>
    /// Back keeps the current mode but closes through the same path as a choice.
    /// </summary>
    public override void onBackButtonHandler()
    {
        setControlMethod(InputController.i.inputMode);
    }

    public void showCaption(bool show)
    {
		registerPopup();
		settingsCaption.SetActive(show);
		GameController.i.pauseGame();
    }

}
