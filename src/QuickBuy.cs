/*
 * A popup that offers the diamond pack matching the player's shortfall. show stores the reason and
 * the diamonds needed, pauses play for ContinueGame or Boost, and activates one pack object.
 * Purchaser calls paymentSuccess or paymentFailure only while a reason is set. paymentSuccess runs
 * the follow-up for that reason and then hides the popup, which resumes play and clears the
 * reason.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using com.fenmetia.DFLibrary;

public class QuickBuy : Popup
{
	public enum Reason { None, UnlockMode, UnlockSkill, UnlockItem, ContinueGame, Boost, PowerUpSkill };

	public static QuickBuy i;

	public Text pack0Price;
	public Text pack1Price;
	public Text pack2Price;
	public Text pack3Price;
	public Text pack4Price;

	public GameObject pack0;
	public GameObject pack1;
	public GameObject pack2;
	public GameObject pack3;

	Animator animator;

	private Reason reason;
	private int neededDiamonds;

	private static string ANIMATION_FADE_KEY = "fade";

	void Awake ()
	{
		i = this;
		animator = GetComponent<Animator> ();
	}

	void Start ()
	{
		// Runs once; if the store isn't initialized yet, the labels stay empty.
		setupPrices ();
	}

	public void onHide ()
	{
		gameObject.SetActive (false);
	}

	public override void hide ()
	{
		base.hide();
		animator.SetTrigger ("hide");

		// Undoes whatever pause show applied for the same reason.
		if (reason == Reason.ContinueGame)
		{
			ContinueGameController.i.paused = false;
		}
		else if (reason == Reason.Boost)
		{
			GameController.i.unpauseGame ();
		}

		// Clearing the reason makes haveReason false, so Purchaser stops forwarding results here.
		reason = Reason.None;
	}

	public void show (int neededDiamonds, Reason reason)
	{
		registerPopup();

		this.reason = reason;
		this.neededDiamonds = neededDiamonds;
		// Example: needing 12000 with 3000 owned gives toAdd 9000, which shows pack2. A need of 0
		// shows pack0, whose price label holds the remove-ads product.
		int toAdd = neededDiamonds - DiamondsModel.i.diamonds;
		if (neededDiamonds == 0)
		{
			pack0.SetActive (true);
			pack1.SetActive (false);
			pack2.SetActive (false);
			pack3.SetActive (false);

		} else if (toAdd <= 5000)
		{
			pack0.SetActive (false);
			pack1.SetActive (true);
			pack2.SetActive (false);
			pack3.SetActive (false);
		}
		else if (toAdd <= 15000)
		{
			pack0.SetActive (false);
			pack1.SetActive (false);
			pack2.SetActive (true);
			pack3.SetActive (false);
		}
		else if (toAdd <= 40000)
		{
			pack0.SetActive (false);
			pack1.SetActive (false);
			pack2.SetActive (false);
			pack3.SetActive (true);
		}

		if (reason == Reason.ContinueGame)
		{
			ContinueGameController.i.paused = true;
		}
		else if (reason == Reason.Boost)
		{
			GameController.i.pauseGame();
		}
	}

	private void setupPrices ()
	{
		pack0Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdRemoveAds);
		pack1Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdPack1);
		pack2Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdPack2);
		pack3Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdPack3);
		pack4Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdPack4);
	}

	public bool haveReason()
	{

		return reason != Reason.None;
	}

	public void paymentSuccess ()
	{
		switch (reason)
		{
			case Reason.UnlockMode:
				MainMenuController.i.setupHardModeButton ();
				MainMenuController.i.setupTimeAttackButton ();
			break;

			case Reason.Boost:
			break;

			case Reason.ContinueGame:
				ContinueGameController.i.show ();
				GameOverController.i.continueGameForFree ();
			break;

			case Reason.UnlockItem:
				// neededDiamonds is the value that was saved when show was called.
				CustomizeCharacterButton.i.enable (neededDiamonds);
				CustomizeCharacterController.i.updateCurrentSelectors ();
			break;

			case Reason.UnlockSkill:
			case Reason.PowerUpSkill:
				SkillsModel.i.loadSkills ();
			break;
		}

		hide ();
	}

	public void paymentFailure ()
	{
		// Sets the fade flag back to false on failure and leaves the popup and its reason in
		// place.
		animator.SetBool (ANIMATION_FADE_KEY, false);
	}
}
