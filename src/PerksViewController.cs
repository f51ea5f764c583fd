/*
 * Reacts to perk upgrades while enabled: announces the new level, copies that level's value into
 * the matching DataHolder step, then refreshes the main menu's labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PerksViewController : FMGUIViewController<PerksViewController>
{
    public Perk[] perks;

    public override string ResourceName => nameof(PerksViewController);

    public override void PresentViewController()
    {
        base.PresentViewController();
    }

    private void OnDisable()
    {
        Perk.EPerkUpgraded -= HandleEPerkUpgraded;
    }

    private void OnEnable()
    {
        Perk.EPerkUpgraded += HandleEPerkUpgraded;
    }

    protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, Action callback)
    {
    }

    /// <summary>
    /// levelValues is indexed by currentLevel, so level 2 reads levelValues[2]. An unknown perk
    /// type throws after the alert is shown and before the menu refreshes.
    /// </summary>
    private void HandleEPerkUpgraded(Perk perk)
    {
        ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView(perk.perkType.ToString() + " was Upgraded successfully to lvl " + perk.currentLevel);
        switch (perk.perkType)
        {
            case Perk.PerkType.HackSpeed:
                DataHolder.HackClickStep = perk.levelValues[perk.currentLevel];
                break;
            case Perk.PerkType.HackManager:
                DataHolder.HackManagerStep = perk.levelValues[perk.currentLevel];
                break;
            case Perk.PerkType.DefuseSpeed:
                DataHolder.DefuseClickStep = perk.levelValues[perk.currentLevel];
                break;
            case Perk.PerkType.DefuseKit:
                DataHolder.DefuseKitStep= perk.levelValues[perk.currentLevel];
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        ZALVITIASingletonBase<MainMenuViewController>.Instance.UpdateUI();
    }
}
