/*
 * Shows one upgradable perk and lets the player buy its next level; the level is kept in
 * PlayerPrefs under "currentlevel_" plus the perk type name, and each purchase fires
 * EPerkUpgraded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Perk : MonoBehaviour {

  public Text currentLevelLabel = null;
  public Text upgradeButtonLabel = null;
  public Button upgradeButton = null;

  public static event Action<Perk> EPerkUpgraded;

  public int currentLevel = 0;
  public int defaultLevel = 0;
  public int maxLevel;
  public int[] levelCosts;
  public float[] levelValues;
  public enum PerkType{
    HackSpeed,
    HackManager,
    DefuseSpeed,
    DefuseKit
  }
  public PerkType perkType;

  public void Start () {
 
    // Replaces the inspector value with the saved level, or 0 when none is saved.
    currentLevel = PlayerPrefs.GetInt("currentlevel_" + perkType.ToString());

    RefreshUI();
  }

  public void RefreshUI(){
    currentLevelLabel.text = "LvL: " + DataHolder.ToRoman(currentLevel + 1);

    if(currentLevel >= maxLevel){
      upgradeButton.enabled = false;
      upgradeButtonLabel.text = "Max Lvl Reached";
    } else{
      // levelCosts[k] is the price of reaching level k, so index 0 is never read; levels are shown
      // one higher, as Roman numerals.
      upgradeButtonLabel.text = "Upgrade to Lvl " + DataHolder.ToRoman(currentLevel + 2) + " \n$" + levelCosts[currentLevel+1];
    }

  
  }

  public void BuyUpgrade(){

    
    if(levelCosts == null || levelCosts.Length <= 0){
      Debug.LogError("Level costs are null or empty at Perk: " + this.perkType.ToString());
      return;
    }

    if(currentLevel == maxLevel){
      return;
    }

    
    // Example: at level 1 with levelCosts[2] = 500 and 600 money, 500 is paid and level 2 is
    // saved.
    int nextLevelCost = levelCosts[currentLevel+1];

    if(DataHolder.Money >= nextLevelCost){
      DataHolder.RemoveMoney(nextLevelCost);
      currentLevel++;
      PlayerPrefs.SetInt("currentlevel_" + perkType.ToString(),currentLevel);
      PlayerPrefs.Save();
      if(EPerkUpgraded != null){
        EPerkUpgraded(this);
      }
    } else {
      ZALVITIAAlertViewController.Instance.PresentAlertView("You don't have enough money to purchase this upgrade","OK","Buying Upgrade Failed");
    }

    RefreshUI();

  }
}
