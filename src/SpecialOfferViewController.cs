using ORUI;
using UnityEngine;

public class SpecialOfferViewController : ORUIViewController<SpecialOfferViewController>
{
    public void BuySpecial()
    {
        // Completion is handled by ShopViewController only while it is enabled and subscribed.
        ORSingletonBase<IAPManager>.Instance.BuyNonConsumable("com.casesimulator.specialoffer");
    }
}
