/*
 * Handles IAPManager purchase events while enabled. A processed purchase sets DataHolder unlock
 * and ad flags by product id and shows a thank-you alert, and a failed one shows the product title
 * and the failure reason. Purchases and restores are started through IAPManager.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class ShopViewController : FMGUIViewController<ShopViewController>
{
    /// <summary>
    /// Taken from the scene object's name rather than the class name the other views use.
    /// </summary>
    public override string ResourceName => gameObject.name;

    private void OnDisable()
    {
        IAPManager.OnIAPInitialized -= InitStoreItems;
        IAPManager.EOnPurchaseProcessed -= IAPManager_OnProcessPurchased;
        IAPManager.EOnPurchaseFailed -= IAPManager_EOnPurchaseFailed;
    }

    private void OnEnable()
    {
        IAPManager.OnIAPInitialized += InitStoreItems;
        IAPManager.EOnPurchaseProcessed += IAPManager_OnProcessPurchased;
        IAPManager.EOnPurchaseFailed += IAPManager_EOnPurchaseFailed;
    }

    private void IAPManager_EOnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView("Purchase of product named: " + product.metadata.localizedTitle + " failed because of reason : " + failureReason.ToString()
            , "Close", "Purchase Failed");
    }

    public void IAPManager_OnProcessPurchased(PurchaseEventArgs purchaseInfos)
    {
        // An id not listed here sets no flags and shows no alert. The unlock-all and special-offer
        // ids set the same three unlock flags and turn ads off.
        switch (purchaseInfos.purchasedProduct.definition.id)
        {
            case "com.csgocasesimulator.unlockall":
                DataHolder.isAllUnlockPurchased = true;
                DataHolder.IsSouvenirUnlocked = true;
                DataHolder.IsStickerUnlocked = true;
                string unlockAllSuccessfulMsg ="Thank you for your purchase ! You Sucessfully unlocked Souvenir Cases, Sticker Capsules and removed all ads !";
                ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView(unlockAllSuccessfulMsg, "OK",
                    "Successful Purchase");
                DataHolder.CanShowAds = false;
                break;
            case "com.csgocasesimulator.souvenir":
                DataHolder.IsSouvenirUnlocked = true;
                string souvenirSuccessfulMsg ="Thank you for your purchase ! You Sucessfully unlocked Souvenir Cases !";
                ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView(souvenirSuccessfulMsg, "OK",
                    "Successful Purchase");
                break;
            case "com.csgocasesimulator.stickers":
                DataHolder.IsStickerUnlocked = true;
                string stickerSuccessfulMsg ="Thank you for your purchase ! You Sucessfully unlocked Sticker Capsules !";
                ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView(stickerSuccessfulMsg, "OK",
                    "Successful Purchase");
                break;
            case "com.csgocasesimulator.removeads":
                DataHolder.CanShowAds = false;
                ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView("Thank You for your purchase ! You Successfully bought Remove Ads ,ads beetween menus are now disabled!","OK", "Successful Purchase");   
                break;
            case "com.casesimulator.specialoffer":
                DataHolder.isAllUnlockPurchased = true;
                DataHolder.IsSouvenirUnlocked = true;
                DataHolder.IsStickerUnlocked = true;
                string specialOfferMsg ="Thank you for your purchase ! You Sucessfully unlocked Souvenir Cases, Sticker Capsules and removed all ads !";
                ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView(specialOfferMsg, "OK",
                    "Successful Purchase");
                DataHolder.CanShowAds = false;
                break;
        }
    }

    public void RestorePurchases()
    {
        ZALVITIASingletonBase<IAPManager>.Instance.RestorePurchases();
    }

    public void InitiatePurchase(string id)
    {
        // Every product is bought as a non-consumable through IAPManager.
        ZALVITIASingletonBase<IAPManager>.Instance.BuyNonConsumable(id);
    }

    public void InitStoreItems(IStoreController iStore)
    {
        
    }
}
