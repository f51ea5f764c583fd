/*
 * Main menu screen that shows the four DataHolder speed values as coloured labels and counts
 * finished daily-reward runs. On enable it destroys its rate button once the "rate" preference is
 * 1, which RateGameViewController sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuViewController : FMGUIViewController<MainMenuViewController>
{
    public override string ResourceName => nameof(MainMenuViewController);
    public Text hackManagerSpeedLabel;
    public Text defuseKitSpeedLabel;
    public Text defuseSpeedLabel;
    public Text hackingSpeedLabel;

    public GameObject rateGameBtn;
    /// <summary>
    /// Removes the handler that OnEnable adds, so a disabled menu receives no reward events and the
    /// handler is never added twice.
    /// </summary>
    private void OnDisable()
    {
        DailyRewardManager.ERewardManagerFinished -=OnRewardManagerFinished;
    }

    private void OnEnable()
    {
        DailyRewardManager.ERewardManagerFinished += OnRewardManagerFinished;
        if (PlayerPrefs.GetInt("rate") == 1)
            Destroy(rateGameBtn);
    }
    
    void OnRewardManagerFinished()
    {
        Debug.Log("@OnRewardManagerFinished");
        DataHolder.StartUpCount++;
    }
    
    void Start()
    {
        UpdateUI();
    }
    
    public void OpenRateGame()
    {
        ZALVITIASingletonBase<RateGameViewController>.Instance.PresentViewController();
    }

    protected override void OnViewControllerOpened()
    {
        base.OnViewControllerOpened();
    }

    protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, Action callback)
    {
    }

    public void UpdateUI()
    {
        // "0.0" shows one decimal, so 2.34 becomes "2.3"; the kit and manager speeds use four
        // decimals. PerksViewController calls this after each upgrade.
        defuseSpeedLabel.text = string.Format("Defuse Speed: <color=#25d250>{0:0.0}%</color>", DataHolder.DefuseClickStep);
        hackingSpeedLabel.text = "Money Per Tap: <color=#25d250>$" + DataHolder.HackClickStep + "</color>";
        defuseKitSpeedLabel.text = string.Format("Defuse Kit Speed: <color=#25d250>{0:0.0000}%/sec</color>", DataHolder.DefuseKitStep);
        hackManagerSpeedLabel.text = string.Format("Hack Manager Speed: <color=#25d250>{0:0.0000}$/sec</color>", DataHolder.HackManagerStep);
    }
}
