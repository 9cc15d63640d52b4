using UnityEngine;

/// <summary>
/// Asks for a rating after a new best score of at least minScore. Rating opens the store page and
/// the popup is never offered again (RATE_US_AVAILABLE); Later waits gamesDelay runs
/// (RATE_US_GAME_DELAY_COUNT) before it may be offered again.
/// </summary>
public class RateUsPopup : Popup
{
	public Animator animator;
	public int minScore = 50;
	public int gamesDelay = 5;

	public void tryOpenRateUsPopup(int score)
	{
		if (Prefs.loadRateUsAvailable() && Prefs.loadRateUsGameDelayCount() <= 0 && score >= minScore)
		{
			show();
		}
	}

	/// <summary>
	/// Called after every run: one run less to wait.
	/// </summary>
	public void updateRateUsGameCounter()
	{
		int count = Prefs.loadRateUsGameDelayCount();

		if (count > 0)
		{
			Prefs.saveRateUsGameDelayCount(count - 1);
		}
	}

	private void show()
	{
		registerPopup();
		AnalyticsManager.i.handleOpenRateUsEvent();
		animator.SetBool("show", true);
		AudioManager.i.PlayOneShot("woosh");
	}

	public void onRateClick()
	{
		GameMenuController.playClickSound();
		Prefs.saveRateUsAvailable(false);
		Application.OpenURL(GameController.i.androidStoreLink);
		hide();
	}

	public void onLaterClick()
	{
		GameMenuController.playClickSound();
		Prefs.saveRateUsGameDelayCount(gamesDelay);
		hide();
	}

	public override void onBackButtonHandler()
	{
		onLaterClick();
	}

	public override void hide()
	{
		base.hide();
		animator.SetBool("show", false);
	}
}
