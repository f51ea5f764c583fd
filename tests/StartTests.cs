/*
 * Checks what a start shows before and after the welcome gift, and the daily reward offered when
 * the saved lastRewardDate falls on an earlier day. The dates are written in invariant format, and
 * the last start reads them under a different current culture; the finally block restores the
 * original culture.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The first start with its welcome gift, and the daily reward of a later day.
/// </summary>
public class StartTests {
    [Fact]
    public void FirstStartShowsTheMenuTheToolbarAndTheWelcomeGift() {
        Play.Start();
        var screen = Play.Screen;
        Assert.Contains("[MainMenu]", screen);
        Assert.Contains("Money Per Tap: $0.05", screen);
        Assert.Contains("Defuse Speed: 1.0%", screen);
        // The hack manager and defuse kit speeds start at zero because no perks have been bought.
        Assert.Contains("Hack Manager Speed: 0.0000$/sec", screen);
        Assert.Contains("Defuse Kit Speed: 0.0000%/sec", screen);
        Assert.Contains("[Toolbar]", screen);
        Assert.Contains("Thank you for downloading the game here is $10", screen);
        Play.Press("Accept");
        Assert.Equal(10f, DataHolder.Money);
        // Accepting the gift sets the money to $10 and counts the first start.
        Assert.Equal(1, DataHolder.StartUpCount);
        Assert.DoesNotContain("[Alert]", Play.Screen);
    }

    [Fact]
    public void LaterDayGivesTheDailyRewardOnAccept() {
        var culture = CultureInfo.CurrentCulture;
        try {
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Play.StartPlaying();
            // Five restarts, each with the saved date set a day back, must each offer the reward
            // again.
            for (int day = 0; day < 5; day++) {
                PlayerPrefs.SetString("lastRewardDate", DateTime.UtcNow.AddDays(-1).ToString(CultureInfo.InvariantCulture));
                Play.Restart();
                Assert.Contains("Your Daily Reward", Play.Screen);
            }
            PlayerPrefs.SetInt("currentRank", 1);
            // The date is written in invariant format and read under de-DE, and it must still
            // count as an earlier day.
            PlayerPrefs.SetString("lastRewardDate", new DateTime(2026, 1, 20).ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Play.Restart();
        }
        finally {
            CultureInfo.CurrentCulture = culture;
        }
        var offer = Play.Screen;
        Assert.Contains("Your Daily Reward", offer);
        Assert.DoesNotContain("Thank you for downloading", offer);
        Play.Press("Accept");
        // The reward is random. A money reward's text contains " $ !" and pays rankId dollars on
        // top of the $10; otherwise a skin or a case is awarded and saved.
        if (offer.Contains(" $ !")) {
            Assert.Equal(10f + RankSystem.currentRank.rankId, DataHolder.Money);
        }
        else {
            Assert.Contains("[Award]", Play.Screen);
            Assert.Single(Play.Records(offer.Contains("skin!") ? "Skins" : "Cases"));
        }
        Assert.Equal("Recruit I", RankSystem.currentRank.name);
    }
}
