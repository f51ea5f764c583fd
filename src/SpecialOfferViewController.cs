/*
 * Buys the special offer as a non-consumable; ShopViewController applies its unlocks when the
 * processed-purchase event arrives.
 */
using UnityEngine;

public class SpecialOfferViewController : FMGUIViewController<SpecialOfferViewController>
{
    public void BuySpecial()
    {
        ZALVITIASingletonBase<IAPManager>.Instance.BuyNonConsumable("com.casesimulator.specialoffer");
    }
}
