/*
 * Wraps Unity IAP. It builds a purchasing configuration from the inspector-set consumable and
 * non-consumable ID lists and initializes it with itself as the store listener. It caches the
 * controller and extension provider in static fields and raises the static OnIAPInitialized event.
 * Buy methods go through BuyProductID, which needs initialization and a purchasable product.
 * Results arrive in ProcessPurchase or OnPurchaseFailed, which forward them to static events.
 */
using UnityEngine;
using UnityEngine.Purchasing;

using System.Collections.Generic;
using System;

[Singleton ("IAPManager")]
public class IAPManager : ZALVITIASingletonBase<IAPManager>, IStoreListener
{
	public List<string> ConsumableProductIDs = new List<string>();
	public List<string> NonConsumableProductIDs = new List<string>();
	static IStoreController m_StoreController;
	static IExtensionProvider m_StoreExtensionProvider;

	public override string ResourceName { get { return "IAPManager";} }


	// Dirty hack to solve issue that OnIAPInitialized is raised before alle Wigets subcribed to it.
	void OnEnable() {

		// The first enable starts initialization; later enables replay the event to any current
		// subscribers with the cached controller.
		if (m_StoreController == null) {
		
			InitializePurchasing ();
		
		} else if(OnIAPInitialized != null){

			OnIAPInitialized (m_StoreController);

		}

	}

	public IStoreController GetCachedStore() {
		return m_StoreController;
	}

	public void InitializePurchasing()
	{
		// Prevents a second initialization once both cached objects are set.
		if (IsInitialized())
		{
			return;
		}
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		for (int i = 0; i < ConsumableProductIDs.Count; i++) {
			builder.AddProduct (ConsumableProductIDs [i], ProductType.Consumable);
		}
		for (int j = 0; j < NonConsumableProductIDs.Count; j++) {
			builder.AddProduct (NonConsumableProductIDs [j], ProductType.NonConsumable);
		}

		UnityPurchasing.Initialize(this, builder);
	}

	public bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void	BuyConsumable(string id) {
		// Accepts only IDs listed in ConsumableProductIDs, matched with case-sensitive ordinal
		// comparison; any other ID only logs a warning.
		int productIDIndex = ConsumableProductIDs.FindIndex (x => String.Equals(x, id));

		if (productIDIndex > -1) {
			BuyProductID (ConsumableProductIDs [productIDIndex]);
		} else {
			Debug.LogWarning ("Couldn't find index of id in consumable id array");
		}

	}
	public void BuyNonConsumable(string productID)
	{ 
		BuyProductID (productID);
	}

	public void BuyNonConsumable(Product p)
	{ 
		BuyProductID (p.definition.storeSpecificId);
	}

	void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			// Looks the product up by ID and buys only if it exists and is available; the result
			// arrives asynchronously in ProcessPurchase or OnPurchaseFailed.
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Restore runs only on iPhone and macOS players, and the callback result is only logged.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");

			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions((result) => {
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public static event Action <IStoreController> OnIAPInitialized;
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		if (OnIAPInitialized != null) {
			OnIAPInitialized (m_StoreController);
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public static event Action <PurchaseEventArgs> EOnPurchaseProcessed;
	public static event Action<Product, PurchaseFailureReason> EOnPurchaseFailed;
	/// <summary>
	/// Subscribers to EOnPurchaseProcessed run synchronously before the success alert. Returning
	/// Complete tells Unity IAP the purchase is fully handled.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs productInfos)
	{
		Debug.Log ("@IAPManager -> PurchaseProcessingResult");
		Debug.Log ("@PurchaseProcessingResult purchasedProduct Id: " + productInfos.purchasedProduct.definition.id);
		if (EOnPurchaseProcessed != null) {
			EOnPurchaseProcessed.Invoke (productInfos);
		}
		ZALVITIAAlertViewController.Instance.PresentAlertView ("Purchase of product - " + productInfos.purchasedProduct.metadata.localizedTitle + " - was succesful!", "Close", "Succesful");
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Forwards the failure to subscribers, then logs the store-specific ID and the reason.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		if (EOnPurchaseFailed != null) {
			EOnPurchaseFailed.Invoke (product, failureReason);
		}
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
