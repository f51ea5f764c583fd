/*
 * Covers the rank and perk screens. Key F grants the next rank along with its reward, and key G
 * resets the saved money and rank. Perk upgrades spend money, raise a stat and stop at a maximum
 * level. Rank and perk levels are set through PlayerPrefs and take effect on a same-day restart,
 * which skips the daily reward alert.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Ranks with their rewards and keys, and perks with their levels and prices.
/// </summary>
public class RankPerkTests {
    [Fact]
    public void RanksShowProgressAndKeyFRanksUpWithASkin() {
        Play.StartPlaying();
        Play.Click("Toolbar/Background/Ranks");
        Assert.Contains("Recruit I", Play.Screen);
        Assert.Contains("0/0", Play.Screen);
        // The cases-opened label is green at 0/0 and turns white at 0/1 after the rank up.
        Assert.StartsWith("<color=#66BB55>", ZALVITIASingletonBase<RanksViewController>.Instance.casesOpenedLabel.text);
        Assert.Contains("$0.00", Play.Screen);

        Player.Key(KeyCode.F);
        Play.Wait(0.5f);
        Assert.Contains("Rank Achieved", Play.Screen);
        Assert.Contains("received a random Mil-Spec skin", Play.Screen);
        Play.Press("Ok");
        Assert.Contains("[Award]", Play.Screen);
        Assert.Equal(ItemData.ITEMRARITY.BLUE, ZALVITIASingletonBase<ItemAwardView>.Instance.itemIcon.itemData.rarity);
        Assert.Single(Play.Records("Skins"));
        Play.Click("Award/Close");
        Assert.Contains("Recruit II", Play.Screen);
        Assert.Contains("0/1", Play.Screen);
        Assert.StartsWith("<color=#ffffff>", ZALVITIASingletonBase<RanksViewController>.Instance.casesOpenedLabel.text);
    }

    [Fact]
    public void TopRankRewardIsAKnifeAndKeyGWipesTheSavedData() {
        Play.StartPlaying();
        // Rank 17 is read on the restart, so the next rank up gives the top reward.
        PlayerPrefs.SetInt("currentRank", 17);
        Play.RestartSameDay();
        Player.Key(KeyCode.F);
        Play.Wait(0.5f);
        Assert.Contains("received a random Knife skin", Play.Screen);
        Play.Press("Ok");
        var knife = ZALVITIASingletonBase<ItemAwardView>.Instance.itemIcon.itemData;
        Assert.IsType<KnifeData>(knife);
        // The knife's record file name ends in "Knife_" plus the skin name.
        Assert.Single(Play.Records("Skins"), f => f.EndsWith("Knife_" + knife.skinName + ".json"));
        Play.Click("Award/Close");

        Play.Click("Toolbar/Background/Ranks");
        Player.Key(KeyCode.G);
        Assert.Equal(0f, DataHolder.Money);
        Assert.Equal(0, PlayerPrefs.GetInt("currentRank"));
    }

    [Fact]
    public void PerksUpgradeWithMoneyAndRefuseWithout() {
        Play.StartPlaying();
        Play.Click("Toolbar/Background/Perks");
        Assert.Contains("LvL: I", Play.Screen);
        Assert.Contains("Upgrade to Lvl II  / $5", Play.Screen);
        // The first upgrade costs $5, so 10 - 5 = 5, and money per tap rises from $0.05 to $0.1.
        Play.Click("Perks/HackSpeed/Upgrade");
        Assert.Contains("HackSpeed was Upgraded successfully to lvl 1", Play.Screen);
        Assert.Equal(5f, DataHolder.Money);
        Assert.Equal(0.1f, DataHolder.HackClickStep);
        Assert.Contains("Money Per Tap: $0.1", Play.Screen);
        Assert.Contains("LvL: II", Play.Screen);
        Play.Press("OK");

        Play.Click("Perks/HackSpeed/Upgrade");
        // The next level costs more than the $5 left, so nothing is charged.
        Assert.Contains("You don't have enough money to purchase this upgrade", Play.Screen);
        Assert.Equal(5f, DataHolder.Money);
        Play.Press("OK");

        // A saved DefuseKit level of 5 reads as the maximum on restart, so its Upgrade button is
        // no longer reachable.
        PlayerPrefs.SetInt("currentlevel_DefuseKit", 5);
        Play.RestartSameDay();
        Play.Click("Toolbar/Background/Perks");
        Assert.Contains("Max Lvl Reached", Play.Screen);
        Assert.DoesNotContain("> Perks/DefuseKit/Upgrade", Play.Screen);
        Assert.Contains("LvL: II", Play.Screen);
    }
}
