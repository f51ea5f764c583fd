/*
 * Builds the store screen. When IAPManager raises OnIAPInitialized, it instantiates a StoreButton
 * for each product under contentT and keeps the restore button last. It also shows alerts for
 * failed and processed purchases. Subscriptions exist only while the component is enabled.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Purchasing;

public class StoreViewController : FMGUIViewController<StoreViewController>  {
	// Unity inspectior assignment
	public GameObject parent;
	
	public GameObject restoreBtn;
	public StoreButton storeBtnPrefab;
	public RectTransform contentT;

	/// Sets the name of the view which is presented/displayed - REQUIRED.
	public override string ResourceName{ get { return this.gameObject.name;} }

	// We need to subscribe to this callback for the case that its being send before the StoreViewController is alive.
	void OnDisable() {
		IAPManager.OnIAPInitialized -= InitStoreItems;
		IAPManager.EOnPurchaseProcessed -= IAPManager_OnProcessPurchased;
		IAPManager.EOnPurchaseFailed -= IAPManager_EOnPurchaseFailed;
	}

	void OnEnable() {
		IAPManager.OnIAPInitialized += InitStoreItems;
		IAPManager.EOnPurchaseProcessed += IAPManager_OnProcessPurchased;
		IAPManager.EOnPurchaseFailed += IAPManager_EOnPurchaseFailed;
	}

	/// <summary>
	/// Shows the product's localized title and the failure reason in an alert.
	/// </summary>
	void IAPManager_EOnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
	{
		ZALVITIAAlertViewController.Instance.PresentAlertView ("Purchase of product named: " + product.metadata.localizedTitle + " failed because of reason : " + failureReason.ToString(), "Close", "Purchase Failed");
	}

	public void IAPManager_OnProcessPurchased (PurchaseEventArgs purchaseInfos)
	{
		ZALVITIAAlertViewController.Instance.PresentAlertView ("Purchase of product - " + purchaseInfos.purchasedProduct.metadata.localizedTitle + " - was succesful!", "Close", "Succesful");
	}


	/// <summary>
	/// Adds one button per store product, in the store's order, each time the event fires.
	/// SetAsLastSibling moves the restore button after the newly added buttons so it stays at the
	/// bottom.
	/// </summary>
	public void InitStoreItems(IStoreController iStore) {
		print ("@InitStoreItems " + iStore.products.all.Length);
		for (int i = 0; i < iStore.products.all.Length; i++) {
			Product p = iStore.products.all [i];
			StoreButton storeButton = Instantiate (storeBtnPrefab);
			storeButton.transform.SetParent (contentT, false);
			storeButton.InitButton(p);
		}
		restoreBtn.transform.SetAsLastSibling ();

	}

}
