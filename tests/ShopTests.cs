/*
 * Exercises purchasing through the UnityPurchasing.ApprovePurchases switch, which Play.Start
 * clears, so purchases fail unless a test sets it. The case shop lists cases with their prices and
 * sizes its content to fit them. Dragging the locked switch offers the shop and sends the knob
 * back. Approved purchases set the DataHolder unlock and ad flags and let the switch show the
 * sticker and souvenir capsules. Unpaid purchases show Purchase Failed, and restore logs itself as
 * unsupported. The store screen lists every product id in GameScene.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The case shop and its locked switch, the shop, the store screen and the special offer.
/// Purchases are unpaid but where a test approves them itself.
/// </summary>
public class ShopTests {
    [Fact]
    public void CaseShopListsCasesAndItsLockedSwitchOffersTheShop() {
        Play.StartPlaying();
        Play.Click("Toolbar/Background/Main");
        Assert.Contains("\"Alpha Case\"", Play.Screen);
        Assert.Contains("$1.32", Play.Screen);
        Assert.Contains("\"Bravo Case\"", Play.Screen);
        Assert.Contains("$3.74", Play.Screen);
        var shop = ZALVITIASingletonBase<CaseShopViewController>.Instance;
        // Content height is 300 with the two cases listed here and 320 with the two capsules
        // listed later.
        Assert.Equal(300f, shop.content.rect.height);

        // A 100-unit drag reaches the far end, unlike the 30-unit drag in ControlTests. While
        // locked, it raises the alert and the knob returns to state 0.
        Assert.True(Player.Drag("CaseShop/Switch/Knob", 100, 0));
        Play.Wait(0.5f);
        Assert.Contains("Souvenirs and Stickers locked", Play.Screen);
        Play.Press("Shop");
        Assert.Contains("[Shop]", Play.Screen);
        var uiSwitch = shop.uiSwitch;
        Assert.Equal(0, uiSwitch.currentState);
        Assert.Equal(uiSwitch.startPos, uiSwitch.switchBtn.anchoredPosition);
    }

    [Fact]
    public void ApprovedPurchasesUnlockStickersAndSouvenirsInTheCaseShop() {
        Play.StartPlaying();
        UnityPurchasing.ApprovePurchases = true;
        Play.Click("Toolbar/Background/Shop");
        Play.Click("Shop/Stickers/Buy");
        Assert.Contains("Purchase of product - com.csgocasesimulator.stickers - was succesful!", Play.Screen);
        Assert.True(DataHolder.IsStickerUnlocked);
        Play.Press("Close");
        Play.Click("Shop/Souvenirs/Buy");
        // Each unlock is kept: stickers stay unlocked after souvenirs are bought, and ads stay on
        // until RemoveAds is bought.
        Assert.True(DataHolder.IsStickerUnlocked && DataHolder.IsSouvenirUnlocked);
        Assert.True(DataHolder.CanShowAds);
        Play.Press("Close");
        Play.Click("Shop/RemoveAds/Buy");
        Assert.False(DataHolder.CanShowAds);
        // Buying RemoveAds alone does not count as the unlock-all purchase.
        Assert.False(DataHolder.isAllUnlockPurchased);
        Play.Press("Close");

        Play.Click("Toolbar/Background/Main");
        Assert.True(Player.Drag("CaseShop/Switch/Knob", 100, 0));
        Play.Wait(0.5f);
        Assert.Contains("\"Sticker Capsule\"", Play.Screen);
        Assert.Contains("\"Souvenir Package\"", Play.Screen);
        Assert.DoesNotContain("Alpha Case", Play.Screen);
        Assert.Equal(320f, ZALVITIASingletonBase<CaseShopViewController>.Instance.content.rect.height);
        Play.Click(Play.Button("\"Sticker Capsule\""));
        Play.Click("Singleton_CaseOpeningViewController/Open");
        // 7.5 seconds lets the opening run to its end, when the won sticker is saved.
        Play.Wait(7.5f);
        Assert.Single(Play.Records("Stickers"));
    }

    [Fact]
    public void ShopLabelsFillAndUnpaidPurchasesFail() {
        Play.StartPlaying();
        Play.Click("Toolbar/Background/Shop");
        Assert.Contains("com.csgocasesimulator.unlockall", Play.Screen);
        Play.Click("Shop/UnlockAll/Buy");
        Assert.Contains("Purchase Failed", Play.Screen);
        Assert.False(DataHolder.IsSouvenirUnlocked || DataHolder.IsStickerUnlocked || DataHolder.isAllUnlockPurchased);
        Play.Press("Close");
        // Restore writes its unsupported message to the standard error that Play.Log captures.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Play.Log(() => Play.Click("Shop/Restore")));
    }

    [Fact]
    public void StoreScreenListsProductsAndTheSpecialOfferUnlocksAll() {
        Play.StartPlaying();
        Play.Click("Toolbar/Background/Shop");
        Play.Click("Shop/Store");
        // Each product id must appear as a quoted label on the store screen.
        foreach (var id in GameScene.ProductIds) Assert.Contains("\"" + id + "\"", Play.Screen);
        Play.Click(Play.Button("\"com.csgocasesimulator.souvenir\""));
        Assert.Contains("Purchase Failed", Play.Screen);
        Assert.False(DataHolder.IsSouvenirUnlocked);
        Play.Press("Close");
        Play.Click("Store/Close");
        Play.Click("Shop/Close");

        Play.Click("MainMenu/SpecialOffer");
        Play.Click("SpecialOffer/Buy");
        Assert.Contains("Purchase Failed", Play.Screen);
        Play.Press("Close");
        // The same button succeeds once approval is on, setting all three unlock flags and turning
        // ads off.
        UnityPurchasing.ApprovePurchases = true;
        Play.Click("SpecialOffer/Buy");
        Assert.True(DataHolder.isAllUnlockPurchased && DataHolder.IsSouvenirUnlocked && DataHolder.IsStickerUnlocked);
        Assert.False(DataHolder.CanShowAds);
    }
}
