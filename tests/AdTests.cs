/*
 * Drives the game through Play and Player as a user would, clicking the paths the screen text
 * lists, and checks AdManager's counters and flags against what the screen shows. Each test begins
 * with Play.StartPlaying. The third test also restarts on the same day, and the last one ends by
 * pressing Escape, which stops the player loop.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Rewarded videos and their daily limits, double earnings, interstitials, and Escape.
/// </summary>
public class AdTests {
    static AdManager Ads { get { return ZALVITIASingletonBase<AdManager>.Instance; } }

    [Fact]
    public void FreeCaseVideoAwardsACaseThatShowsInTheInventory() {
        Play.StartPlaying();
        Play.Click("MainMenu/FreeCaseVideo");
        Assert.Contains("[Award]", Play.Screen);
        Assert.Equal(1, Ads.CasesAwardedToday);
        // The award view's weapon label is kept so that, after the award closes, the inventory can
        // be checked for the same item.
        var won = ZALVITIASingletonBase<ItemAwardView>.Instance.itemIcon.weaponTypeLabel.text;
        Play.Click("Award/Close");
        Play.Click("Toolbar/Background/Inventory");
        Play.Click("Inventory/CasesTab");
        Assert.Contains("> Inventory/caseContent/CaseIcon(Clone)/Open", Play.Screen);
        Assert.Contains(won, Play.Screen);

        // A second video right away meets the cooldown message, and the count stays at 1.
        Play.Click("MainMenu/FreeCaseVideo");
        Assert.Contains("You already claimed this reward not too long ago", Play.Screen);
        Assert.Equal(1, Ads.CasesAwardedToday);
    }

    [Fact]
    public void DoubleEarningsRunTheirTimerDownToOff() {
        Play.StartPlaying();
        Play.Click("MainMenu/DoubleEarningsVideo");
        Assert.True(Ads.isDoubleEarningActive);
        Assert.Equal(1, Ads.DoubleEarningsAwardedToday);
        Assert.Contains("> MainMenu/DoubleEarnings", Play.Screen);
        // Screen text turns line breaks into " / ", so this is a two-line label showing a timer
        // one second short of an hour.
        Assert.Contains("DURATION / 00:59:59", Play.Screen);
        Play.Click("MainMenu/DoubleEarningsVideo");
        Assert.Contains("Double Earnings are already active!", Play.Screen);
        Play.Press("OK");

        // With one second left, 1.5 seconds of play must run the timer out and switch double
        // earnings off.
        Ads.DoubleEarningTimer = 1;
        Play.Wait(1.5f);
        Assert.False(Ads.isDoubleEarningActive);
        // The trailing space makes only the DoubleEarnings button's own path match, not
        // MainMenu/DoubleEarningsVideo, which starts with the same text.
        Assert.DoesNotContain("MainMenu/DoubleEarnings ", Play.Screen + " ");
        Assert.DoesNotContain("DURATION", Play.Screen);
    }

    [Fact]
    public void DailyLimitHoldsAcrossStartsOfTheSameDay() {
        Play.StartPlaying();
        // The counts are set high enough for both daily limits before the restart, so the limits
        // must hold across a start on the same day.
        Ads.CasesAwardedToday = 6;
        Ads.DoubleEarningsAwardedToday = 5;
        Play.RestartSameDay();
        Play.Click("MainMenu/FreeCaseVideo");
        Assert.Contains("You already claimed your daily limit, check back tomorrow for more free cases!", Play.Screen);
        Play.Press("OK");
        Play.Click("MainMenu/DoubleEarningsVideo");
        Assert.Contains("check back tomorrow for more double earning rewards!", Play.Screen);
        Assert.DoesNotContain("[Award]", Play.Screen);

        // Subtracting today's day of the month lands on the last day of the previous month (on the
        // 15th, 15 days back). That date is always before today, so the next start must reset the
        // counts to 0.
        var lastMonthsEnd = DateTime.UtcNow.AddDays(-DateTime.UtcNow.Day);
        PlayerPrefs.SetString("lastResetDate", lastMonthsEnd.ToString(CultureInfo.InvariantCulture));
        Play.RestartSameDay();
        Assert.Equal(0, Ads.CasesAwardedToday);
        Play.Click("MainMenu/FreeCaseVideo");
        Assert.Contains("[Award]", Play.Screen);
    }

    [Fact]
    public void InterstitialsFollowCasesAndToolbarPressesAndEscapeQuits() {
        Play.StartPlaying();
        var shown = Play.Log(() => {
            // The counter reaches 5 through an increment rather than a direct set, and half a
            // second of frames lets the ad appear.
            Ads.CasesOpened = 4;
            Ads.CasesOpened++;
            Player.Run(0.5f);
        }, true);
        Assert.Contains("(an interstitial ad ran)", shown);
        shown = Play.Log(() => {
            // Three more Perks presses show no ad, the fourth shows one, and the next four presses
            // include one.
            for (int i = 0; i < 3; i++) Play.Click("Toolbar/Background/Perks");
        }, true);
        Assert.DoesNotContain("interstitial", shown);
        Assert.Contains("(an interstitial ad ran)", Play.Log(() => Play.Click("Toolbar/Background/Perks"), true));
        shown = Play.Log(() => {
            for (int i = 0; i < 4; i++) Play.Click("Toolbar/Background/Perks");
        }, true);
        Assert.Contains("(an interstitial ad ran)", shown);
        // Losing focus sends OnApplicationPause(true) and OnApplicationFocus(false), after which
        // lastTimeOpenDate must be saved.
        Player.Focus(false);
        Assert.NotEqual("", PlayerPrefs.GetString("lastTimeOpenDate"));
        // Escape is pressed for a single frame, and the loop must have stopped by the time Key
        // returns.
        Player.Key(KeyCode.Escape);
        Assert.False(Player.running);
    }
}
