// Stand-in for Unity IAP (billing): Initialize sets up the configured products and calls the
// listener's OnInitialized; every purchase is answered unpaid (OnPurchaseFailed, PaymentDeclined)
// unless a test has called UnityPurchasing.AnswerPaidForTests(true), when it is answered paid
// (ProcessPurchase). Restoring purchases restores nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public enum AndroidStore
	{
		GooglePlay,
		SamsungApps
	}

	public enum SamsungAppsMode
	{
		Production,
		AlwaysSucceed
	}

	public interface IPurchasingModule
	{
	}

	public interface IStoreConfiguration
	{
	}

	public interface IStoreExtension
	{
	}

	public interface IAndroidStoreSelection : IStoreConfiguration
	{
		AndroidStore androidStore { get; }
	}

	public interface ISamsungAppsConfiguration : IStoreConfiguration
	{
		void SetMode(SamsungAppsMode mode);
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase;
	}

	public class ProductCollection
	{
		List<Product> all = new List<Product>();

		internal void Add(Product product)
		{
			all.Add(product);
		}

		/// <summary>
		/// Null for an id that was not configured.
		/// </summary>
		public Product WithID(string id)
		{
			return all.Find(product => product.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The store is Google Play.
		/// </summary>
		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T) (object) new StoreConfiguration();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.Add(new ProductDefinition { id = id, storeSpecificId = id });
			return this;
		}
	}

	class StoreConfiguration : IAndroidStoreSelection, ISamsungAppsConfiguration
	{
		public AndroidStore androidStore
		{
			get { return AndroidStore.GooglePlay; }
		}

		public void SetMode(SamsungAppsMode mode)
		{
		}
	}

	public static class UnityPurchasing
	{
		public const string PRICE = "$0.99";

		static bool answerPaid;

		/// <summary>
		/// Stand-in only, for tests: true makes every later purchase answer paid.
		/// </summary>
		public static void AnswerPaidForTests(bool paid)
		{
			answerPaid = paid;
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener);
			foreach (ProductDefinition definition in builder.definitions)
			{
				store.products.Add(new Product
				{
					definition = definition,
					metadata = new ProductMetadata { localizedPriceString = PRICE },
					availableToPurchase = true
				});
			}
			System.Console.WriteLine("[Billing] initialized with " + builder.definitions.Count + " products");
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			IStoreListener listener;
			ProductCollection collection = new ProductCollection();

			public Store(IStoreListener listener)
			{
				this.listener = listener;
			}

			public ProductCollection products
			{
				get { return collection; }
			}

			public void InitiatePurchase(Product product)
			{
				if (answerPaid)
				{
					System.Console.WriteLine("[Billing] purchase " + product.definition.id + ": paid");
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
				else
				{
					System.Console.WriteLine("[Billing] purchase " + product.definition.id + ": not paid");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				}
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T) (object) this;
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				System.Console.WriteLine("[Billing] restore purchases: nothing to restore");
				callback(true);
			}
		}
	}
}
