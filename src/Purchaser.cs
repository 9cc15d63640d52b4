/*
 * Handles store purchases on the game's side. In Start it registers itself as PurchaseApi's
 * purchaser, so the store callbacks reach it. Update waits until PurchaseApi reports the store is
 * ready, then fills the price labels once. Each buy method first saves a pending order to Prefs
 * and then starts the store purchase. When the store confirms, processPurchase matches the product
 * id, unlocks pack items for character packs, and calls paymentSuccess, which removes ads, credits
 * the saved diamonds and notifies GameController and any open QuickBuy popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour
{

	//Prices
	public Text removeAdsPrice;
	public Text pack1Price;
	public Text pack2Price;
	public Text pack3Price;
	public Text pack4Price;
	public Text characterPack1Price;
	public Text characterPack2Price;
	public Text specialProductPrice;

	//References
	public AdsManager adsManager;
	public GameController gameController;
	public DiamondsModel diamondsModel;
	public ParticleSystem confettiParticle;

	private static IStoreController storeController;
	private static IExtensionProvider storeExtensionProvider;

	/// <summary>
	/// Set once the prices have been filled, so setupPrices runs a single time.
	/// </summary>
	private bool initialized;
	/// <summary>
	/// Positive values are diamonds to credit on the next success, negative values mark orders that
	/// carry no diamonds, and zero means no order is pending.
	/// </summary>
	private int pendingOrder;

	private void Start ()
	{
		PurchaseApi.i.purchaser = this;
		// The order is read back from Prefs, so an order started before a restart can still be
		// credited when its purchase callback arrives.
		pendingOrder = Prefs.loadPendingOrder ();
	}

	private void Update ()
	{
		// Initialization is asynchronous, and getProductPrice returns an empty string until it
		// finishes, so this is polled every frame until the store is ready.
		if (!initialized && PurchaseApi.i.isInitialized())
		{
			initialized = true;
			setupPrices ();
		}
	}

	private void setupPrices ()
	{
		removeAdsPrice.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdRemoveAds);
		pack1Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdPack1);
		pack2Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdPack2);
		pack3Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdPack3);
		pack4Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdPack4);

		characterPack1Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdCharacterPack1);
		characterPack2Price.text = PurchaseApi.i.getProductPrice (PurchaseApi.i.productIdCharacterPack2);

		// Only the special offer label gets the localized buy text in front of its price.
		specialProductPrice.text = I2.Loc.ScriptLocalization.Get ("BUY_TXT") + " " +  PurchaseApi.i.getProductPrice (PurchaseApi.i.specialProductId);
	}

	public void processFailure (PurchaseFailureReason failureReason)
	{
		// The pending order is left as it is here; the next buy call overwrites it.
		gameController.paymentFailure ();
		if (QuickBuy.i && QuickBuy.i.haveReason())
		{
			QuickBuy.i.paymentFailure();
		}
	}

	/// <summary>
	/// Ids are compared ordinally. Pack N and its no-ads variant share a branch because buyPackN
	/// picks one of the two by premium state. An unrecognized id is only logged and gets no success
	/// handling.
	/// </summary>
	public void processPurchase (PurchaseEventArgs args)
	{
		AnalyticsManager.i.handlePurchaseEvent (args.purchasedProduct.definition.id);
		if (string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.productIdRemoveAds, System.StringComparison.Ordinal))
		{
			Console.i.log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			paymentSuccess ();
		}
		else if (string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.productIdPack1, System.StringComparison.Ordinal) || string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.productIdPack1NoAds, System.StringComparison.Ordinal))
		{
			Console.i.log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			paymentSuccess ();
		}
		else if (string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.productIdPack2, System.StringComparison.Ordinal) || string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.productIdPack2NoAds, System.StringComparison.Ordinal))
		{
			Console.i.log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			paymentSuccess ();
		}
		else if (string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.productIdPack3, System.StringComparison.Ordinal) || string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.productIdPack3NoAds, System.StringComparison.Ordinal))
		{
			Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			paymentSuccess ();
		}
		else if (string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.productIdPack4, System.StringComparison.Ordinal) || string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.productIdPack4NoAds, System.StringComparison.Ordinal))
		{
			Console.i.log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			paymentSuccess ();
		}
		else if (string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.specialProductId, System.StringComparison.Ordinal))
		{
			Console.i.log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			paymentSuccess ();

		}
		else if (string.Equals (args.purchasedProduct.definition.id, PurchaseApi.i.productIdCharacterPack1, System.StringComparison.Ordinal))
		{
			Console.i.log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The product id is passed as the pack name, so the matching PurchasePack.packName in
			// the inspector must equal the product id string.
			addCharactersFromPack(PurchaseApi.i.productIdCharacterPack1);
		
			paymentSuccess ();
		}
		else if ( string.Equals(args.purchasedProduct.definition.id, PurchaseApi.i.productIdCharacterPack2, System.StringComparison.Ordinal))
		{
			Console.i.log (string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			addCharactersFromPack(PurchaseApi.i.productIdCharacterPack2);

			paymentSuccess ();
		}
		else
		{
			Console.i.log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}
	}

	private void addCharactersFromPack (string packName)
	{
		foreach (PurchasePack pack in PurchaseApi.i.packs)
		{
			if (pack.packName == packName)
			{
				foreach (int characterId in pack.charactersId)
				{
					CharactersModel.i.unlockItem (characterId);
					// Each id is unlocked and then selected in list order, so the last character,
					// shield and trail in the pack end up selected.
					CharactersModel.i.saveAndSelectItem (characterId);
					MainMenuController.i.updateCurrentCharacter();
				}

				foreach (int shieldId in pack.helmetsId)
				{
					ShieldVisualModel.i.unlockItem (shieldId);
					ShieldVisualModel.i.saveAndSelectItem (shieldId);
					MainMenuController.i.updateCurrentCharacter();
				}

				foreach (int trailId in pack.traisId)
				{
					TrailsModel.i.unlockItem(trailId);
					TrailsModel.i.saveAndSelectItem(trailId);
				}
			}
		}
		// Saved even when no pack name matched; saveBoughtPack skips names it already has.
		PurchaseApi.i.saveBoughtPack(packName);

	}

	private void paymentSuccess ()
	{
		// Every recognized product, including character packs and the special offer, removes ads
		// if the player isn't premium yet.
		if (!AdsManager.i.isPremium ())
		{
			AdsManager.i.removeAdsPurchased();
			SkillsModel.i.loadSkills ();
		}
		pendingOrderSuccess ();
		if (QuickBuy.i && QuickBuy.i.haveReason())
		{
			QuickBuy.i.paymentSuccess();
		}
	}

	public void buyNoAds ()
	{
		// -100, -1 and -2 carry no diamonds but still fall into the negative branch of
		// pendingOrderSuccess, so GameController hears of the success.
		setPendingOrder (-100);
		PurchaseApi.i.buyProductId (PurchaseApi.i.productIdRemoveAds);
	}

	public void buyCharacterPack1 ()
	{
		setPendingOrder (-1);
		PurchaseApi.i.buyProductId (PurchaseApi.i.productIdCharacterPack1);
	}

	public void buyCharacterPack2 ()
	{
		setPendingOrder (-2);
		PurchaseApi.i.buyProductId (PurchaseApi.i.productIdCharacterPack2);
	}


	public void buyPack1()
	{
		setPendingOrder(5000);
		// For example, a non-premium player is sold the pack-with-no-ads product, and either way
		// 5000 diamonds are credited on success.
		PurchaseApi.i.buyProductId(AdsManager.i.isPremium() ? PurchaseApi.i.productIdPack1 : PurchaseApi.i.productIdPack1NoAds);
	}

	public void buyPack2 ()
	{
		setPendingOrder (15000);
		PurchaseApi.i.buyProductId(AdsManager.i.isPremium() ? PurchaseApi.i.productIdPack2 : PurchaseApi.i.productIdPack2NoAds);
	}

	public void buyPack3 ()
	{
		setPendingOrder (40000);
		PurchaseApi.i.buyProductId(AdsManager.i.isPremium() ? PurchaseApi.i.productIdPack3 : PurchaseApi.i.productIdPack3NoAds);
	}

	public void buyPack4 ()
	{
		setPendingOrder (100000);
		PurchaseApi.i.buyProductId(AdsManager.i.isPremium() ? PurchaseApi.i.productIdPack4 : PurchaseApi.i.productIdPack4NoAds);
	}

	public void buySpecialPack ()
	{
		setPendingOrder (10000);
		PurchaseApi.i.buyProductId (PurchaseApi.i.specialProductId);
	}

	private void setPendingOrder (int diamonds)
	{
		pendingOrder = diamonds;
		// Persisted right away so the amount survives a restart between buying and the store
		// callback.
		Prefs.savePendingOrder (diamonds);
	}

	private void pendingOrderSuccess ()
	{
		// For example, after buyPack2 the value is 15000, so 15000 diamonds are added, then the
		// order is reset to 0 so a later callback credits nothing more.
		if (pendingOrder > 0)
		{
			diamondsModel.addDiamonds (pendingOrder);
			setPendingOrder (0);

			gameController.paymentSuccess ();
		}
		else if (pendingOrder < 0)
		{
			gameController.paymentSuccess ();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			gameController.paymentSuccess ();
		}
	}

	public void restorePurchases()
	{
		PurchaseApi.i.RestorePurchases ();
	}
}
