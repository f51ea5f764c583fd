/*
 * Fills the inventory with every Blue and Red skin from both cases plus one sticker, then picks
 * skins on the Skins tab for a trade-up. Clicking the sticker or a Red skin selects nothing. Once
 * a Blue skin is picked, the list shows only Blue skins and selection stops at ten. Accepting the
 * trade replaces those ten with one Purple award.
 */
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Ten skins of one rarity traded up for one of the next.
/// </summary>
public class TradeUpTests {
    /// <summary>
    /// Lists the reachable skin icon paths in one content panel by cutting each screen line between
    /// "&gt; " and the quoted label; the icons' Sell buttons are skipped.
    /// </summary>
    static string[] Icons(string content) {
        return Play.Screen.Split('\n').Where(l => l.Contains("> Inventory/" + content + "/SkinIcon(Clone)") && !l.Contains("/Sell"))
            .Select(l => l.Substring(l.IndexOf('>') + 2, l.IndexOf("  \"") - l.IndexOf('>') - 2)).ToArray();
    }

    static ItemData ItemOf(string path) {
        return Player.Find(path).GetComponent<SkinIcon>().itemData;
    }

    static bool Selected(string path) {
        return Player.Find(path).GetComponent<SkinIcon>().selectedImage.enabled;
    }

    [Fact]
    public void TenSkinsOfOneRarityTradeUpForOneOfTheNext() {
        Play.StartPlaying();
        var award = ZALVITIASingletonBase<ItemAwardView>.Instance;
        foreach (var name in new[] { "Alpha Case", "Bravo Case" }) {
            foreach (var skin in Inventory.Cases[name].Blue.Concat(Inventory.Cases[name].Red)) {
                award.PresentViewController(skin, name);
                award.CloseViewController(false);
            }
        }
        award.PresentViewController(Inventory.Stickers["Sticker Capsule"].Blue[0], "Sticker Capsule", CaseOpeningViewController.CaseType.Sticker);
        award.CloseViewController(false);
        Play.Click("Toolbar/Background/Inventory");

        Play.Click("Inventory/StickersTab");
        Play.Click(Icons("stickerContent")[0]);
        Assert.Contains("0 / 10", Play.Screen);
        Play.Click("Inventory/SkinsTab");
        // Together, both cases hold 16 Blue and Red skins.
        Assert.Equal(16, Icons("skinContent").Length);
        Play.Click(Icons("skinContent").First(p => ItemOf(p).rarity == ItemData.ITEMRARITY.RED));
        Assert.Contains("0 / 10", Play.Screen);

        for (int n = 1; n <= 10; n++) {
            Play.Click(Icons("skinContent").First(p => ItemOf(p).rarity == ItemData.ITEMRARITY.BLUE && !Selected(p)));
            Assert.Contains(n + " / 10", Play.Screen);
            Assert.All(Icons("skinContent"), p => Assert.Equal(ItemData.ITEMRARITY.BLUE, ItemOf(p).rarity));
        }
        // After the first pick, only the 12 Blue skins remain listed.
        Assert.Equal(12, Icons("skinContent").Length);
        var eleventh = Icons("skinContent").First(p => !Selected(p));
        // An eleventh pick is ignored: the icon stays unselected and the count holds at 10.
        Play.Click(eleventh);
        Assert.False(Selected(eleventh));
        Assert.Contains("10 / 10", Play.Screen);
        Play.Click("Inventory/TradeUp");
        Play.Press("Cancel");
        Assert.DoesNotContain("[Tradeup]", Play.Screen);
        Assert.Equal(16, Play.Records("Skins").Length);
        Play.Click("Inventory/TradeUp");
        Play.Press("Accept");
        Assert.Equal(ItemData.ITEMRARITY.PURPLE, award.itemIcon.itemData.rarity);
        Assert.Contains("[Award]", Play.Screen);
        Assert.DoesNotContain("[Tradeup]", Play.Screen);
        // Seven records remain: the 2 Blue skins not picked, the 4 Red skins and the new Purple
        // one.
        Assert.Equal(2 + 4 + 1, Play.Records("Skins").Length);
        // The selection count is back to zero after the trade.
        Assert.Contains("0 / 10", Play.Screen);
    }
}
