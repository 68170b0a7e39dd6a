using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace CompleteProject {
	// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
	public class Purchaser : MonoBehaviour, IStoreListener {

		GameData gD;
		
		// Product identifiers for microtransactions
		public static string nCAdRemoval = "its.removeads";
		/// <summary>
		/// Consumable skip packs; ProcessPurchase credits 1, 3 and 10 skips for these ids
		/// respectively.
		/// </summary>
		public static string cGet1 = "its.skip1";
		public static string cGet3 = "its.skip3";
		public static string cGet10 = "its.skip10";

		// Unity IAP objects
		private static IStoreController m_StoreController;
		private static IExtensionProvider m_StoreExtensionProvider;

		/// <summary>
		/// The store references are static, so a later instance of this component reuses an
		/// existing connection instead of initialising again.
		/// </summary>
		void Start () {
			gD = GameObject.Find ("GameData").GetComponent<GameData> ();
			// If we haven't set up the Unity Purchasing reference
			if (m_StoreController == null)
			{
				// Initialize Unity IAP
				InitializePurchasing();
			}
		}

		/// <summary>
		/// Registers all four products in one configuration; an id the store does not know makes
		/// BuyProductID find no available product.
		/// </summary>
		public void InitializePurchasing()
		{

			// If we have already connected to Purchasing ...
			if (IsInitialized())
			{
				//  ... we are done here.
				return;
			}

			// Create a builder, first passing in a suite of Unity provided stores.
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			//Add products
			builder.AddProduct(nCAdRemoval, ProductType.NonConsumable);

			builder.AddProduct(cGet1, ProductType.Consumable);

			builder.AddProduct(cGet3, ProductType.Consumable);

			builder.AddProduct(cGet10, ProductType.Consumable);

			// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
			// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}


		/// <summary>
		/// Both references are set together in OnInitialized, so either being null means setup has
		/// not completed.
		/// </summary>
		private bool IsInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}
		
		
		public void Buy1Skip()
		{
			// Buy the consumable product using its general identifier. Expect a response either 
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			BuyProductID(cGet1);
		}

		public void Buy3Skip()
		{
			// Buy the consumable product using its general identifier. Expect a response either 
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			BuyProductID(cGet3);
		}

		public void Buy10Skip()
		{
			// Buy the consumable product using its general identifier. Expect a response either 
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			BuyProductID(cGet10);
		}
		
		public void BuyRemoveAds()
		{
			// Buy the non-consumable product using its general identifier. Expect a response either 
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			BuyProductID(nCAdRemoval);
		}
		
		
		/// <summary>
		/// Gives no return value or retry; when called before initialisation or for an unavailable
		/// product it only logs.
		/// </summary>
		void BuyProductID(string productId)
		{
				// If Purchasing has been initialized ...
				if (IsInitialized())
				{
					// ... look up the Product reference with the general product identifier and the Purchasing 
					// system's products collection.
					Product product = m_StoreController.products.WithID(productId);
					
					// If the look up found a product for this device's store and that product is ready to be sold ... 
					if (product != null && product.availableToPurchase)
					{
						Debug.Log (string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
						// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
						// asynchronously.
						m_StoreController.InitiatePurchase(product);
					}
					// Otherwise ...
					else
					{
						// ... report the product look-up failure situation  
						Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
					}
				}
				// Otherwise ...
				else
				{
					// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
					// retrying initiailization.
					Debug.Log("BuyProductID FAIL. Not initialized.");
				}
		}

		// --- IStoreListener

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			// Purchasing has succeeded initializing. Collect our Purchasing references.
			Debug.Log("OnInitialized: PASS");
			
			// Overall Purchasing system, configured with products for this application.
			m_StoreController = controller;
			// Store specific subsystem, for accessing device-specific store features.
			m_StoreExtensionProvider = extensions;
		}
		
		
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}
		
		/// <summary>
		/// Returning Complete tells Unity IAP the product has been delivered, so the store will not
		/// re-send this purchase at the next launch.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			// Ordinal comparison matches ids exactly and case-sensitively.
			if (CompleteProject.Purchaser.cGet1.Equals(args.purchasedProduct.definition.id, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
					// Requires an object named Manager in the loaded scene to receive
					// SkipQtyUpdate.
					gD.SetSkipQty (1);
					GameObject.Find ("Manager").SendMessage ("SkipQtyUpdate", true);
			}
			else if (CompleteProject.Purchaser.cGet3.Equals(args.purchasedProduct.definition.id, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
					gD.SetSkipQty (3);
					GameObject.Find ("Manager").SendMessage ("SkipQtyUpdate", true);
			}
			else if (CompleteProject.Purchaser.cGet10.Equals(args.purchasedProduct.definition.id, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
					gD.SetSkipQty (10);
					GameObject.Find ("Manager").SendMessage ("SkipQtyUpdate", true);
			}
			else if (CompleteProject.Purchaser.nCAdRemoval.Equals(args.purchasedProduct.definition.id, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
					// Setting ads off again has the same effect, so a repeated or restored
					// delivery of this non-consumable does no harm.
					gD.SetAds (false);
			}
			else
			{
				// Unknown ids are only logged; the method still returns Complete for them.
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}
		
			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
			// saving purchased products to the cloud, and when that save is delayed. 
			return PurchaseProcessingResult.Complete;
		}
		
		
		/// <summary>
		/// Logs the store-specific id, which can differ from the general ids used above.
		/// </summary>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
			// this reason with the user to guide their troubleshooting actions.
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}
	}
}
