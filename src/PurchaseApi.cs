using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

/// <summary>
/// Wraps Unity IAP for the whole game. Store state lives in static fields, so it survives scene
/// loads and is shared with any later instance of this component.
/// </summary>
public class PurchaseApi : MonoBehaviour, IStoreListener
{
	private static IStoreController storeController;
	private static IExtensionProvider storeExtensionProvider;

	/// <summary>
	/// Pack names must equal the character pack product ids: purchases and saved bought packs are
	/// matched against packName by product id.
	/// </summary>
	public PurchasePack[] packs;
	public static PurchaseApi i;
	[HideInInspector]
	public Purchaser purchaser;

	public string productIdRemoveAds = "com.obriria.jumpingjoe.remove_ads";
	public string productIdPack1NoAds = "com.obriria.jumpingjoe.pack1_remove_ads";
	public string productIdPack2NoAds = "com.obriria.jumpingjoe.pack2_remove_ads";
	public string productIdPack3NoAds = "com.obriria.jumpingjoe.pack3_remove_ads";
	public string productIdPack4NoAds = "com.obriria.jumpingjoe.pack4_remove_ads";

	public string productIdPack1 = "com.obriria.jumpingjoe.pack1";
	public string productIdPack2 = "com.obriria.jumpingjoe.pack2";
	public string productIdPack3 = "com.obriria.jumpingjoe.pack3";
	public string productIdPack4 = "com.obriria.jumpingjoe.pack4";

	//Bought Packs
	public List<string> boughtPacks = new List<string>();

	//Not consumable products
	public string productIdCharacterPack1 = "com.obriria.jumpingjoe.charpack1";
	public string productIdCharacterPack2 = "com.obriria.jumpingjoe.charpack2";
	public string productIdCharacterPack1IOS = "com.obriria.jumpingjoe.charpack_1";
	public string productIdCharacterPack2IOS = "com.obriria.jumpingjoe.charpack_2";

	public string specialProductId = "com.obriria.jumpingjoe.special_offer";

	/// <summary>
	/// Keeps the first instance alive across scenes and destroys any later copy, so PurchaseApi.i
	/// always points to the surviving object.
	/// </summary>
	void Awake ()
	{
		if (!i)
		{
			i = this;
			DontDestroyOnLoad (gameObject);
		}
		else
		{
			Destroy (gameObject);
		}
	}

	void Start ()
	{
		// Marks each saved pack as owned. Saved names that match no pack are ignored.
		boughtPacks = Prefs.loadBoughtCharacterPack ();
		foreach (string pckName in boughtPacks)
		{
			for (int i = 0; i < packs.Length; i++)
			{
				if (pckName == packs [i].packName) 
				{
					packs [i].owned = true;
					break;
				}
			}
		}

		
		// Initialization runs only once per process, because the controller is static.
		if (storeController == null)
		{
			initializePurchasing ();
		}
	}

	public bool isGalaxyAppsBuild ()
	{
		// Builds a fresh configuration only to read which Android store was selected.
		var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		return builder.Configure<IAndroidStoreSelection> ().androidStore == AndroidStore.SamsungApps;
	}

	public void initializePurchasing ()
	{
		if (isInitialized ())
		{
			return;
		}
		var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		if (builder.Configure<IAndroidStoreSelection> ().androidStore == AndroidStore.SamsungApps)
		{
			// Dev builds on the Samsung store use AlwaysSucceed, so purchases complete without
			// real billing.
			if (GameController.i.devBuild)
			{
				builder.Configure<ISamsungAppsConfiguration> ().SetMode (SamsungAppsMode.AlwaysSucceed);
			}
			else
			{
				builder.Configure<ISamsungAppsConfiguration> ().SetMode (SamsungAppsMode.Production);
			}
		}

		
		// Remove ads, the no-ads pack variants, the character packs and the special offer are
		// non-consumable and can be restored. The plain diamond packs are consumable and can be
		// bought again and again.
		builder.AddProduct (productIdRemoveAds, ProductType.NonConsumable);
		builder.AddProduct (productIdPack1NoAds, ProductType.NonConsumable);
		builder.AddProduct (productIdPack2NoAds, ProductType.NonConsumable);
		builder.AddProduct (productIdPack3NoAds, ProductType.NonConsumable);
		builder.AddProduct (productIdPack4NoAds, ProductType.NonConsumable);

		builder.AddProduct (productIdPack1, ProductType.Consumable);
		builder.AddProduct (productIdPack2, ProductType.Consumable);
		builder.AddProduct (productIdPack3, ProductType.Consumable);
		builder.AddProduct (productIdPack4, ProductType.Consumable);


		//Not consumable products

		builder.AddProduct (productIdCharacterPack1, ProductType.NonConsumable);
		builder.AddProduct (productIdCharacterPack2, ProductType.NonConsumable);
		builder.AddProduct (specialProductId, ProductType.NonConsumable);

		// Initialization is asynchronous. The result arrives in OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}

	/// <summary>
	/// Both references must be set. OnInitialized assigns them together.
	/// </summary>
	public bool isInitialized ()
	{
		return storeController != null && storeExtensionProvider != null;
	}

	/// <summary>
	/// Returns an empty string until the store is initialized. The id must be one registered in
	/// initializePurchasing.
	/// </summary>
	public string getProductPrice (string productId)
	{
		if (isInitialized ())
		{
			return storeController.products.WithID (productId).metadata.localizedPriceString;
		}

		return string.Empty;
	}

	public void buyProductId (string productId)
	{
		if (!isInitialized ())
		{
			Console.i.log ("buyProductId FAIL. Not initialized.");
			return;
		}

		Product product = storeController.products.WithID (productId);

		if (product != null && product.availableToPurchase) 
		{
			Console.i.log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
			// The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
			storeController.InitiatePurchase (product);
		}
		else
		{
			Console.i.log ("buyProductId: FAIL. Not purchasing product, either is not found or is not available for purchase");
		}
	}

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases ()
	{
		// If Purchasing has not yet been set up ...
		if (!isInitialized ())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Console.i.log ("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Console.i.log ("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = storeExtensionProvider.GetExtension<IAppleExtensions> ();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions ((result) =>
			{
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Console.i.log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Console.i.log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	// IStoreListener, which this class implements, lists two events regarding initialization, 
	// whether we have succeeded, OnInitialized, or failed, OnInitializeFailed.

	//This event means the store was setup correctly and all available products are configured correctly
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		Console.i.log ("Purchaser Api OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		storeController = controller; // Store specific subsystem, for accessing device-specific store features.
		storeExtensionProvider = extensions;
	}

	//This event means the store failed to be setup correctly. It won't specify in any way what happened
	//Some common causes could be for instance the IAP products in the store are NOT correctly configured
	//Another cause could be that the In App Purchase billing service encountered a temporary error where the user should try again.
	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Console.i.log ("Purchaser Api OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Complete is returned even when no Purchaser is registered. The store then treats the
	/// transaction as finished and will not deliver it again.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
	{
		if (purchaser)
		{
			purchaser.processPurchase (args);
		}

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
	{
		Console.i.log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		purchaser.processFailure (failureReason);
	}

	/// <summary>
	/// Adds each name only once, and writes to Prefs only when the list actually changes.
	/// </summary>
	public void saveBoughtPack(string packName)
	{
		if (boughtPacks.IndexOf (packName) == -1) 
		{
			boughtPacks.Add (packName);
			Prefs.saveBoughtCharacterPack (boughtPacks);
		}
	}

	/// <summary>
	/// Returns the first pack whose list contains the id, or null when none does. The two lookups
	/// below work the same way on helmetsId and traisId.
	/// </summary>
	public string GetCharacterPackName (int itemId)
	{
		for (int i = 0; i < packs.Length; i++)
		{
			for (int j = 0; j < packs [i].charactersId.Count; j++)
			{
				if (packs [i].charactersId [j] == itemId)
				{
					return packs [i].packName;
				}
			}
		}
		
		return null;
	}

	public string GetShieldPackName (int itemId)
	{
		for (int i = 0; i < packs.Length; i++)
		{
			for (int j = 0; j < packs [i].helmetsId.Count; j++)
			{
				if (packs [i].helmetsId [j] == itemId)
				{
					return packs [i].packName;
				}
			}
		}

		return null;
	}

	public string GetTrailPackName (int itemId)
	{
		for (int i = 0; i < packs.Length; i++)
		{
			for (int j = 0; j < packs [i].traisId.Count; j++)
			{
				if (packs [i].traisId [j] == itemId)
				{
					return packs [i].packName;
				}
			}
		}

		return null;
	}
}

[System.Serializable]
public class PurchasePack
{
	public string packName;
	public List<int> charactersId;
	public List<int> traisId;
	public List<int> helmetsId;
	public bool owned;
}
