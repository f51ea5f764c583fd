/*
 * Checks the inventory screen against the files the game keeps under LocalInventory in the data
 * folder. A won case appears on the Cases tab with its key and sell prices. It can be sold or
 * opened after a confirming alert; if the player cannot afford the key, the shop is offered
 * instead. Skins, stickers and souvenirs each list on their own tab and sell one at a time. Delete
 * removes the whole LocalInventory folder. Every test starts from the $10 welcome gift.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The inventory's tabs, selling, opening a saved case, and deleting everything.
/// </summary>
public class InventoryTests {
    /// <summary>
    /// Path of the case icon on the Cases tab; each test keeps a single case there.
    /// </summary>
    const string CaseIcon = "Inventory/caseContent/CaseIcon(Clone)";

    /// <summary>
    /// Saves a case to the inventory the way a win does: the award screen is presented for it, its
    /// animation runs, and it is closed.
    /// </summary>
    static void WinCase(string name) {
        ZALVITIASingletonBase<ItemAwardView>.Instance.PresentViewController(Inventory.Cases[name]);
        Player.Run(0.5f);
        Play.Click("Award/Close");
    }

    static void OpenCasesTab() {
        Play.Click("Toolbar/Background/Inventory");
        Play.Click("Inventory/CasesTab");
    }

    [Fact]
    public void SavedCaseShowsAndSells() {
        Play.StartPlaying();
        WinCase("Alpha Case");
        OpenCasesTab();
        Assert.Contains("Alpha Case", Play.Screen);
        Assert.Contains("Buy key : $2.5", Play.Screen);
        Assert.Contains("Sell for : $1.2", Play.Screen);

        // The first Sell is cancelled, which must leave the $10 and the single case record
        // untouched.
        Play.Click(CaseIcon + "/Sell");
        Play.Press("Cancel");
        Assert.Equal(10f, DataHolder.Money);
        Assert.Single(Play.Records("Cases"));

        Play.Click(CaseIcon + "/Sell");
        Play.Press("Sell");
        // The sale adds 1.2, so 10 + 1.2 = 11.2, and the 1.2 also counts as money earned toward
        // the rank; both checks allow three decimals for float rounding.
        Assert.Equal(11.2f, DataHolder.Money, 3);
        Assert.Equal(1.2f, RankSystem.MoneyEarned, 3);
        Assert.Empty(Play.Records("Cases"));
        // Those 1.2 earned are enough to reach the next rank, whose skin reward is written to the
        // Skins folder once Ok is pressed.
        Assert.Contains("Rank Achieved", Play.Screen);
        Play.Press("Ok");
        Assert.Single(Play.Records("Skins"));
        Play.Click("Award/Close");
        // The tab is clicked again after the award closes, and the sold case's icon must be gone.
        Play.Click("Inventory/CasesTab");
        Assert.DoesNotContain("CaseIcon", Play.Screen);
    }

    [Fact]
    public void OpeningASavedCaseChargesTheKey() {
        Play.StartPlaying();
        WinCase("Alpha Case");
        OpenCasesTab();
        Play.Click(CaseIcon + "/Open");
        Assert.Contains("Opening Case", Play.Screen);
        Play.Press("Open");
        // Opening charges the $2.5 key shown on the tab, so 10 - 2.5 = 7.5, and the case record is
        // removed when the opening screen appears.
        Assert.Equal(7.5f, DataHolder.Money);
        Assert.Contains("[Singleton_CaseOpeningViewController]", Play.Screen);
        Assert.Empty(Play.Records("Cases"));
    }

    [Fact]
    public void OpeningWithoutMoneyForTheKeyOffersTheShop() {
        Play.StartPlaying();
        // Bravo Case's key costs more than the $10 held, so opening it brings up the Not Enough
        // Money alert.
        WinCase("Bravo Case");
        OpenCasesTab();
        Play.Click(CaseIcon + "/Open");
        Assert.Contains("Not Enough Money", Play.Screen);
        Play.Press("Shop");
        Assert.Contains("[Shop]", Play.Screen);
        // Going to the shop must neither charge the player nor remove the case.
        Assert.Equal(10f, DataHolder.Money);
        Assert.Single(Play.Records("Cases"));
    }

    [Fact]
    public void TabsListSkinsStickersAndSouvenirsAndDeleteEmptiesThem() {
        Play.StartPlaying();
        var award = ZALVITIASingletonBase<ItemAwardView>.Instance;
        var skin = Inventory.Cases["Alpha Case"].Red[0];
        var sticker = Inventory.Stickers["Sticker Capsule"].Blue[0];
        var souvenir = Inventory.Souvenirs["Souvenir Package"].Blue[0];
        // A copy with a different weaponType gives a second record for the same skin, so two sales
        // are needed to empty the tab.
        var twin = skin.Copy();
        twin.weaponType = "Twin";
        Inventory.Cases["Alpha Case"].Red.Add(twin);
        var souvenirTwin = souvenir.Copy();
        souvenirTwin.weaponType = "Twin";
        Inventory.Souvenirs["Souvenir Package"].Blue.Add(souvenirTwin);
        // Each item is presented and then closed without animation, which is enough to store it in
        // the inventory.
        foreach (var won in new[] { skin, twin }) {
            award.PresentViewController(won, "Alpha Case");
            award.CloseViewController(false);
        }
        award.PresentViewController(sticker, "Sticker Capsule", CaseOpeningViewController.CaseType.Sticker);
        award.CloseViewController(false);
        foreach (var won in new[] { souvenir, souvenirTwin }) {
            award.PresentViewController(won, "Souvenir Package", CaseOpeningViewController.CaseType.Souvenir);
            award.CloseViewController(false);
        }
        // Switching to Main and back to Inventory makes the tab show the items saved in the
        // meantime.
        Play.Click("Toolbar/Background/Main");
        Play.Click("Toolbar/Background/Inventory");
        Assert.Contains(skin.skinName, Play.Screen);
        Assert.Contains("Sell for $" + skin.skinPrice, Play.Screen);
        Play.Click("Inventory/StickersTab");
        Assert.Contains(sticker.skinName, Play.Screen);
        Assert.DoesNotContain(skin.skinName, Play.Screen);
        Play.Click("Inventory/SouvenirsTab");
        Assert.Contains(souvenir.skinName, Play.Screen);

        Play.Click("Inventory/SkinsTab");
        Play.Click(Play.Button("/Sell"));
        // The first skin sale earns enough for a new rank, so its alert and award are dismissed
        // before the second sale.
        Play.Press("Sell");
        Play.Press("Ok");
        Play.Click("Award/Close");
        Play.Click(Play.Button("/Sell"));
        Play.Press("Sell");
        // Each sale pays skinPrice, and the one skin record left is the rank reward.
        Assert.Equal(10f + 2 * skin.skinPrice, DataHolder.Money, 3);
        Assert.Single(Play.Records("Skins"));
        Play.Click("Inventory/SouvenirsTab");
        Play.Click(Play.Button("/Sell"));
        Play.Press("Sell");
        Play.Click(Play.Button("/Sell"));
        Play.Press("Sell");
        Assert.Empty(Play.Records("Souvenirs"));

        WinCase("Alpha Case");
        Play.Click("Inventory/CasesTab");
        // DELETE confirms removing all saved items: the LocalInventory folder is gone, and
        // stickers also disappear from their tab.
        Play.Click("Inventory/Delete");
        Play.Press("DELETE");
        Assert.DoesNotContain("CaseIcon", Play.Screen);
        Assert.False(Directory.Exists(Path.Combine(Play.DataFolder, "LocalInventory")));
        Play.Click("Inventory/StickersTab");
        Assert.DoesNotContain(sticker.skinName, Play.Screen);
    }
}
