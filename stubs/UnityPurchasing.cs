// Stand-in for Unity IAP, a billing service (not its code): it holds the products that the game adds
// and answers every purchase unpaid. Nothing in it delivers a product.
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, ProductUnavailable, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductDefinition {
		public string id { get; }
		public string storeSpecificId { get { return id; } }
		public ProductType type { get; }
		public ProductDefinition (string id, ProductType type) { this.id = id; this.type = type; }
	}

	public class Product {
		public ProductDefinition definition { get; }
		/// <summary>
		/// This is always true here; in Unity IAP it follows the store's product data.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public Product (ProductDefinition definition) { this.definition = definition; }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; }
		public PurchaseEventArgs (Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public interface IExtensionProvider { }

	public interface IStoreListener {
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason);
	}

	public class ProductCollection {
		internal List<Product> all = new List<Product>();
		public Product WithID (string id) { return all.Find(p => p.definition.id == id); }
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance () { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder {
		internal ProductCollection products = new ProductCollection();
		public static ConfigurationBuilder Instance (StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct (string id, ProductType type) {
			products.all.Add(new Product(new ProductDefinition(id, type)));
			return this;
		}
	}

	public static class UnityPurchasing {
		class Store : IStoreController, IExtensionProvider {
			internal IStoreListener listener;
			public ProductCollection products { get; internal set; }
			public void InitiatePurchase (Product product) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }
		}

		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder) {
			// This stub reports success at once, within the call, and never calls
			// OnInitializeFailed; Unity IAP reports later and can fail.
			Store store = new Store { listener = listener, products = builder.products };
			listener.OnInitialized(store, store);
		}
	}
}
