/*
 * Checks the rate-game prompt and session tracking across restarts on the same data folder. Later
 * keeps the button; Rate pays $5 and Never pays nothing, and after either one the button is gone
 * on the next start. Sessions count up with each start, key R makes the next start a first run
 * again, and losing focus ends the first run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Rating the game, and sessions with their first-run flag.
/// </summary>
public class SessionTests {
    [Fact]
    public void RatingGivesFiveDollarsAndTheButtonIsGoneNextStart() {
        Play.StartPlaying();
        Play.Click("MainMenu/RateGame");
        Play.Press("Later");
        Assert.DoesNotContain("[RateGame]", Play.Screen);
        Play.Click("MainMenu/RateGame");
        Play.Press("Rate");
        // Rating adds $5 to the $10 welcome gift, and the button stays until the next start.
        Assert.Equal(15f, DataHolder.Money);
        Assert.Contains("> MainMenu/RateGame", Play.Screen);
        Play.RestartSameDay();
        Assert.DoesNotContain("RateGame", Play.Screen);
    }

    [Fact]
    public void NeverCloses() {
        Play.StartPlaying();
        Play.Click("MainMenu/RateGame");
        Play.Press("Never");
        Assert.DoesNotContain("[RateGame]", Play.Screen);
        Assert.Equal(10f, DataHolder.Money);
        Play.RestartSameDay();
        Assert.DoesNotContain("RateGame", Play.Screen);
    }

    [Fact]
    public void SessionsCountAndKeyRMakesTheNextStartAFirstRun() {
        Play.StartPlaying();
        Assert.Equal(1, SessionTracker.CurrentSession);
        Play.RestartSameDay();
        Assert.Equal(2, SessionTracker.CurrentSession);
        Assert.DoesNotContain("Thank you for downloading", Play.Screen);
        // R marks the game for a first run, so the next start shows the welcome gift again and
        // counts as session 1.
        Player.Key(KeyCode.R);
        Play.RestartSameDay();
        Assert.Contains("Thank you for downloading", Play.Screen);
        Assert.Equal(1, SessionTracker.CurrentSession);
    }

    [Fact]
    public void FirstRunEndsWhenTheGameLosesFocus() {
        Play.Start();
        Assert.Equal(0, PlayerPrefs.GetInt("firstRun"));
        // Started without accepting the gift, firstRun stays 0 until focus is lost.
        Player.Focus(false);
        Assert.Equal(1, PlayerPrefs.GetInt("firstRun"));
    }
}
