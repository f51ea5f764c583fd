/*
 * Drives the running game through Play and Player to check four controls: the case shop switch
 * returns to its start after a short drag, AutoGridLayout divides its rect among its children,
 * ProgressBar maps a percentage onto its own width and stops at full width, and toolbar taps write
 * a sound line to standard error.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The switch, the layout and progress controls, and the sounds.
/// </summary>
public class ControlTests {
    [Fact]
    public void SwitchSnapsToTheNearerEnd() {
        Play.StartPlaying();
        Play.Click("Toolbar/Background/Main");
        var uiSwitch = ZALVITIASingletonBase<CaseShopViewController>.Instance.uiSwitch;
        // A 30-unit drag is short, so the knob returns to startPos and the state stays 0;
        // ShopTests drags 100 to reach the far end.
        Assert.True(Player.Drag("CaseShop/Switch/Knob", 30, 0));
        Play.Wait(0.5f);
        Assert.Equal(uiSwitch.startPos, uiSwitch.switchBtn.anchoredPosition);
        Assert.Equal(0, uiSwitch.currentState);
        Assert.DoesNotContain("[Alert]", Play.Screen);
    }

    [Fact]
    public void AutoGridLayoutSizesItsCellsFromItsChildCount() {
        Play.Start();
        var grid = new GameObject("Grid").AddComponent<AutoGridLayout>();
        grid.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400);
        grid.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 200);
        for (int i = 0; i < 4; i++) new GameObject("Cell").transform.SetParent(grid.transform, false);
        Player.Frame();
        // A width of 400 over four children gives 100 per cell, and each cell keeps the full 200
        // height.
        Assert.Equal(new Vector2(100, 200), grid.cellSize);
    }

    [Fact]
    public void ProgressBarFollowsThePercentage() {
        Play.Start();
        var go = new GameObject("Bar");
        go.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200);
        var bar = go.AddComponent<ProgressBar>();
        bar.progressBarImage = new GameObject("Fill").AddComponent<Image>();
        bar.progressText = new GameObject("Text").AddComponent<Text>();
        bar.UpdateProgress(25);
        // 25% of the 200-wide bar gives a 50-wide fill, and the label shows one decimal place.
        Assert.Equal(50, bar.progressBarImage.rectTransform.rect.width);
        Assert.Equal("25.0%", bar.progressText.text);
        bar.UpdateProgress(150);
        // 150% is held at the bar's full 200 width.
        Assert.Equal(200, bar.progressBarImage.rectTransform.rect.width);
    }

    [Fact]
    public void ToolbarButtonsPlayTheButtonSound() {
        Play.StartPlaying();
        // Play.Log with no second argument captures standard error, which is where the sound line
        // is written.
        Assert.Contains("(sound: button)", Play.Log(() => Play.Click("Toolbar/Background/Ranks")));
    }
}
