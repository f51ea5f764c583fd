/*
 * Buys cases in the shop by their on-screen labels, spins the reel for the view's scrollingTime,
 * and checks the awarded item against the indicator, the saved skin records and the opening
 * counters. The last test samples GetRandomItem 20000 times to check how the rarities spread.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Buying a case opens it, the reel spins, the item under the indicator is awarded and saved, and
/// each opening is counted once.
/// </summary>
public class CaseOpeningTests {
    static CaseOpeningViewController BuyAlphaCase() {
        Play.Click("Toolbar/Background/Main");
        // Play.Button picks the button by its label in quotes, the way the screen prints it.
        Play.Click(Play.Button("\"Alpha Case\""));
        return ZALVITIASingletonBase<CaseOpeningViewController>.Instance;
    }

    static ItemData Spin(CaseOpeningViewController opening) {
        Play.Click("Singleton_CaseOpeningViewController/Open");
        Play.Wait(opening.scrollingTime);
        Assert.Contains("[Award]", Play.Screen);
        return ZALVITIASingletonBase<ItemAwardView>.Instance.itemIcon.itemData;
    }

    [Fact]
    public void OpeningAwardsTheItemUnderTheIndicatorAndCountsOnce() {
        Play.StartPlaying();
        var opening = BuyAlphaCase();
        Assert.Contains("Alpha Case", Play.Screen);
        Assert.Contains("$2.5", Play.Screen);
        Assert.Contains(Inventory.Cases["Alpha Case"].Purple[0].skinName, Play.Screen);
        // The two prices shown on screen must add up to the money spent so far, compared to 3
        // decimal places.
        Assert.Equal(1.2f + 2.5f, DataHolder.AllMoneySpent, 3);

        var prize = Spin(opening);
        // A knife is saved as Knife_<skin>.json and any other item as <weaponType>_<skin>.json,
        // with exactly one such record. Only a non-knife prize must be the very object under the
        // indicator.
        if (prize is KnifeData) {
            Assert.Single(Play.Records("Skins"), f => f.EndsWith("Knife_" + prize.skinName + ".json"));
        }
        else {
            Assert.Same(opening.indicator.GetCurrentItemData(), prize);
            Assert.Single(Play.Records("Skins"), f => f.EndsWith(prize.weaponType + "_" + prize.skinName + ".json"));
        }
        Play.Click("Award/Close");
        Assert.Equal(1, RankSystem.CaseOpened);
        Play.Press("Ok");
        Play.Click("Award/Close");
        Assert.Contains("$1.2", Play.Screen);
        Assert.Contains("$2.5", Play.Screen);

        Spin(opening);
        Play.Click("Award/Close");
        // After a second spin both counters must read 2, so each opening is counted once by each
        // of them.
        Assert.Equal(2, RankSystem.CaseOpened);
        Assert.Equal(2, ZALVITIASingletonBase<AdManager>.Instance.CasesOpened);
    }

    [Fact]
    public void GoldResultIsAKnife() {
        Play.StartPlaying();
        // The gold entry with an empty skin name goes into the Blue list of a new case that shares
        // Alpha Case's icons, and the spin must still award a knife.
        var gold = Inventory.Cases["Alpha Case"].Gold.Find(item => item.skinName == "");
        var goldCase = new Case { caseName = "Gold Case", icons = Inventory.Cases["Alpha Case"].icons };
        goldCase.Blue.Add(gold);
        Inventory.Cases[goldCase.caseName] = goldCase;
        // The shop's case list is rebuilt so that the new case gets a button to click.
        ZALVITIASingletonBase<CaseShopViewController>.Instance.FilterRegularCases();
        Play.Click("Toolbar/Background/Main");
        Play.Click(Play.Button("\"Gold Case\""));
        var prize = Spin(ZALVITIASingletonBase<CaseOpeningViewController>.Instance);
        Assert.IsType<KnifeData>(prize);
        Assert.Contains(prize.skinName, Play.Screen);
        Assert.Single(Play.Records("Skins"), f => f.EndsWith("Knife_" + prize.skinName + ".json"));
    }

    [Fact]
    public void DropsRunFromBlueDownToGold() {
        Play.StartPlaying();
        var opening = BuyAlphaCase();
        Play.Wait(0.1f);
        var counts = new Dictionary<ItemData.ITEMRARITY, int>();
        for (int i = 0; i < 20000; i++) {
            var rarity = opening.GetRandomItem().rarity;
            counts[rarity] = counts.GetValueOrDefault(rarity) + 1;
        }
        var order = new[] { ItemData.ITEMRARITY.BLUE, ItemData.ITEMRARITY.PURPLE, ItemData.ITEMRARITY.PINK, ItemData.ITEMRARITY.RED, ItemData.ITEMRARITY.GOLD };
        // Each rarity must come up more often than the next rarer one, and on failure the message
        // lists all the counts.
        for (int i = 1; i < order.Length; i++) Assert.True(counts[order[i - 1]] > counts[order[i]], string.Join(", ", counts));
        // Out of 20000 draws, 2600 to 3400 means 13% to 17% purple, and 100 to 320 means 0.5% to
        // 1.6% gold.
        Assert.InRange(counts[ItemData.ITEMRARITY.PURPLE], 2600, 3400);
        Assert.InRange(counts[ItemData.ITEMRARITY.GOLD], 100, 320);
    }
}
