/*
 * Exercises the shared UI layer and the JSON data parser inside the running game. Alerts report
 * the index of the pressed button, show at most four buttons, and can open another alert from
 * their callback. The welcome popup hides the toolbar until it is accepted. The parser copies
 * bundled data into the data folder and reads it back, in plain or encrypted form. Screens present
 * and close with or without their scale animation, and an animated close still finishes when an
 * alert opens during it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The UI framework and the data parser the game rests on, through the game running on the stand-in.
/// </summary>
public class FrameworkTests {
    [Fact]
    public void AlertCallsBackWithThePressedIndexAndCloses() {
        Play.StartPlaying();
        var pressed = new List<int>();
        // The labels come after the title, so "No" is index 0 and "Yes" is index 1; the number
        // before the title is how many labels follow.
        ZALVITIAAlertViewController.Instance.PresentAlertView((button, index) => pressed.Add(index), "Pick one", 2, "Choice", "No", "Yes");
        Player.Run(0.5f);
        Assert.Contains("Pick one", Play.Screen);
        Play.Click(Play.Button("\"Yes\""));
        Assert.Equal(new[] { 1 }, pressed);
        Assert.DoesNotContain("Pick one", Play.Screen);
        Assert.False(ZALVITIAAlertViewController.Instance.IsPresent);

        // The callback opens a second alert while the first is closing. The new alert must appear,
        // and once it is dismissed no alert may remain present.
        ZALVITIAAlertViewController.Instance.PresentAlertView((button, index) => ZALVITIAAlertViewController.Instance.PresentAlertView("Next one"), "First", 1, "Chain", "Go");
        Player.Run(0.5f);
        Play.Press("Go");
        Assert.Contains("Next one", Play.Screen);
        Play.Press("OK");
        // pressed still holds only the earlier 1, because this round's callback does not add to
        // it.
        Assert.Equal(new[] { 1 }, pressed);
        Assert.False(ZALVITIAAlertViewController.Instance.IsPresent);
    }

    [Fact]
    public void AlertButtonCountIsClampedToFour() {
        Play.StartPlaying();
        ZALVITIAAlertViewController.Instance.PresentAlertView(null, "Many", 6, "Title", "a", "b", "c", "d", "e", "f");
        Player.Run(0.5f);
        // Each reachable alert button gets its own line containing "> Alert/Buttons/", so counting
        // those lines counts the buttons: six are requested and four are drawn.
        Assert.Equal(4, Play.Screen.Split('\n').Count(l => l.Contains("> Alert/Buttons/")));
        ZALVITIAAlertViewController.Instance.PresentAlertView(null, "None", 0, "Title");
        Player.Run(0.5f);
        Assert.Equal(0, Play.Screen.Split('\n').Count(l => l.Contains("> Alert/Buttons/")));
    }

    [Fact]
    public void PopupBlocksTheScreensBelowAndGivesThemBack() {
        Play.Start();
        // Before Accept, the welcome popup blocks the toolbar, so its Shop button is not listed as
        // reachable.
        Assert.DoesNotContain("> Toolbar/Background/Shop", Play.Screen);
        Play.Press("Accept");
        Assert.Contains("> Toolbar/Background/Shop", Play.Screen);
        Assert.Contains("> MainMenu/RateGame", Play.Screen);
        Assert.DoesNotContain("[Alert]", Play.Screen);
    }

    [Fact]
    public void ParserCopiesBundledDataOnFirstRunAndReadsItBack() {
        Play.UseDataFolder(Directory.CreateTempSubdirectory("game").FullName);
        // With ReserializeWithProvidedFilename, each record is written as "rank_" plus a two-digit
        // index, so 18 ranks give rank_00 through rank_17.
        var parser = new ZALVITIAJsonParser<Rank>("Ranks", "Ranks", "rank", null, ReserializeSettings.ReserializeWithProvidedFilename);
        var ranks = parser.ParseJsonData();
        Assert.Equal(18, ranks.Count);
        var files = Directory.GetFiles(Path.Combine(Play.DataFolder, "Ranks")).Select(Path.GetFileName).ToList();
        Assert.Contains("rank_00.json", files);
        Assert.Contains("rank_17.json", files);
        // A second parse finds the copied files and must still yield 18.
        Assert.Equal(18, parser.ParseJsonData().Count);
    }

    [Fact]
    public void ParserReadsBackWhatItWroteEncrypted() {
        Play.UseDataFolder(Directory.CreateTempSubdirectory("game").FullName);
        var parser = new ZALVITIAJsonParser<Case>("Cases", "Cases", "case", null, ReserializeSettings.EncryptWhenReserializing);
        var cases = parser.ParseJsonData();
        var written = File.ReadAllText(Directory.GetFiles(Path.Combine(Play.DataFolder, "Cases"))[0]);
        // Encryption is checked by absence: the field name must not appear in plain text in the
        // written file.
        Assert.DoesNotContain("caseName", written);
        Assert.Equal(new[] { "Alpha Case", "Bravo Case" }, cases.Select(c => c.caseName).OrderBy(n => n));
        // The second parse, called with true, must still find both cases in the written files.
        Assert.Equal(2, parser.ParseJsonData(true).Count);
    }

    [Fact]
    public void ScreensPresentAndCloseWithAndWithoutAnimation() {
        Play.StartPlaying();
        var award = ZALVITIASingletonBase<ItemAwardView>.Instance;
        award.PresentViewController(true);
        Assert.True(award.IsPresent);
        // 0.3 seconds is enough for the opening scale animation to finish at scale one.
        Player.Run(0.3f);
        Assert.Equal(Vector3.one, award.ParentUIElement.localScale);
        award.CloseViewController(true);
        Player.Run(0.1f);
        // 0.1 seconds into the animated close, the screen still counts as present; it clears only
        // once the animation ends, which is checked 0.2 seconds later.
        Assert.True(award.IsPresent);
        Player.Run(0.2f);
        Assert.False(award.IsPresent);
        Assert.DoesNotContain("[Award]", Play.Screen);
        var shown = false;
        // Without animation, the screen shows at full scale and the callback has already run by
        // the time PresentViewController returns.
        award.PresentViewController(false, () => shown = true);
        Assert.Contains("[Award]", Play.Screen);
        Assert.Equal(Vector3.one, award.ParentUIElement.localScale);
        Assert.True(shown);
        award.CloseViewController(false);
        Assert.False(award.IsPresent);

        award.PresentViewController(true);
        Player.Run(0.3f);
        award.CloseViewController(true);
        // An alert presented during the award's animated close must not stop that close from
        // finishing.
        ZALVITIAAlertViewController.Instance.PresentAlertView("Meanwhile");
        Player.Run(0.5f);
        Assert.False(award.IsPresent);
        Assert.Contains("Meanwhile", Play.Screen);
    }
}
