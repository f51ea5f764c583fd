/*
 * Tracks player progress stats in PlayerPrefs and promotes the player through ranks loaded once
 * from JSON. The MoneyEarned and CaseOpened setters check for promotion. Each promotion moves up
 * one rank, shows an alert whose Ok presents a random skin or knife, saves the new rank and fires
 * ERankUpgraded. Only the cases-opened requirement decides promotion here.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;
public class RankSystem : MonoBehaviour {
  public enum RankName{
    SilverI,
    SilverII,
    SilverIII,
    SilverIV,
    SilverElite,
    SilverEliteMaster,
    GoldNovaI,
    GoldNovaII,
    GoldNovaIII,
    GoldNovaMaster,
    MasterGuardianI,
    MasterGuardianII,
    MasterGuardianElite,
    DistinguishedMasterGuardian,
    LegendaryEagle,
    LegendaryEagleMaster,
    SupremeMasterFirstClass,
    TheGlobalElite
  }
  static Rank _currentRank;
  /// <summary>
  /// -1 marks a stat not yet read from PlayerPrefs; each getter loads its stat on first use and
  /// caches it.
  /// </summary>
  static float _moneyEarned = -1;
  static int _clickCount = -1;
  static int _caseOpened = -1;
  public int maximumRank = 15;
  static Rank[] _ranks;
  static bool initialized;
  public static event Action<Rank> ERankUpgraded;
  public static float MoneyEarned{
    get{
      if(_moneyEarned == -1){
        _moneyEarned = PlayerPrefs.GetFloat("MoneyEarned",0f);
      }
      return _moneyEarned;
    }
    set{
      _moneyEarned = value;
      PlayerPrefs.SetFloat("MoneyEarned",_moneyEarned);
      PlayerPrefs.Save();
      
      CheckForRankUpgrade();
    }
  }
  public static int ClickCount{
    get{ 
      if(_clickCount == -1){ 
        _clickCount = PlayerPrefs.GetInt("ClickCount",0); 
      }
      return _clickCount;
    }
    set{
      _clickCount = value; 
      PlayerPrefs.SetInt("ClickCount",_clickCount); 
      PlayerPrefs.Save();

    }
  }
  public static int CaseOpened{
    get{ 
      if(_caseOpened == -1){ 
        _caseOpened = PlayerPrefs.GetInt("CaseOpened",0); 
      }
      return _caseOpened;
    }
    set{ _caseOpened = value; 
      PlayerPrefs.SetInt("CaseOpened",_caseOpened); 
      PlayerPrefs.Save(); 
      
      CheckForRankUpgrade();
    }
  }

  public static Rank currentRank{
    get{
      
        // A stored 0, or no stored value, means no rank yet, so null is returned; stored ids are
        // 1-based, so id 3 selects index 2.
        if(_currentRank == null && PlayerPrefs.GetInt("currentRank") > 0){
          int parsedRank = PlayerPrefs.GetInt("currentRank");
          //clamp it just ot be safe
        parsedRank = Mathf.Clamp(parsedRank - 1,0,RankSystem.Ranks.Length - 1);
        _currentRank = Ranks[parsedRank];

      }
      return _currentRank;
    }
    private set{
      if(value == null){
        return;
      }
      _currentRank = value;
      PlayerPrefs.SetInt("currentRank",_currentRank.rankId);
      PlayerPrefs.Save();
    }
  }

  public static Rank NextRank{
    get{

      if(currentRank == null){
        return Ranks[0];
      } else{
        // Ranks[rankId] is the entry after the current one when ids run 1, 2, 3 in sorted order;
        // at the last id, null means there is no further rank.
        if(currentRank.rankId < RankSystem.Ranks.Length){

        

        return Ranks[currentRank.rankId];
      } else{
        return null;
      }
      }
      
      
    }
  }

  public static Rank[] Ranks{
    get{
      if(initialized == false){
        InitRankSystem();
      }

      return _ranks;
    }
  }
  public static void UpgradeRank(){

    if(NextRank == null){
      return;
    }
    ItemData reward = null;
    string rarityStr = string.Empty;
    Case parentCase = new Case();
    bool isKnife = false;
    // Reward bands by next rank id: 1–6 blue, up to 10 purple, up to 13 pink, up to 16 red, and
    // above 16 a knife; an id of 0 or below falls into the purple band.
    if(NextRank.rankId > 0 && NextRank.rankId <= 6){
      reward = Inventory.GetRandomSkinByRarity(ItemData.ITEMRARITY.BLUE,out parentCase);
      rarityStr = "Mil-Spec";
    } else if(NextRank.rankId <= 10){
      reward = Inventory.GetRandomSkinByRarity(ItemData.ITEMRARITY.PURPLE,out parentCase);
      rarityStr = "Restrticted";
    } else if(NextRank.rankId <= 13){
      reward = Inventory.GetRandomSkinByRarity(ItemData.ITEMRARITY.PINK,out parentCase);
      rarityStr = "Classified";
    } else if(NextRank.rankId <= 16){
      reward = Inventory.GetRandomSkinByRarity(ItemData.ITEMRARITY.RED,out parentCase);
      rarityStr = "Covert";
    } else if(NextRank.rankId > 16){
      reward = Inventory.GetRandomKnife();
      rarityStr = "Knife";
      isKnife = true;
    }
    
    // NextRank is read before currentRank changes, so the message names the rank being entered.
    string message = "Congrats you achieved Rank: \n" + NextRank.name + " and received a random " + rarityStr + " skin\n  Click Ok to get it";
    ZALVITIAAlertViewController.Instance.PresentAlertView((btn,idx)=>{
        if(isKnife){
          string weaponName = reward.weaponType;
          // Knife weapon names are reduced to a key for the award view by dropping "? " and all
          // whitespace.
          weaponName = weaponName.Replace("? ",string.Empty);
          weaponName = System.Text.RegularExpressions.Regex.Replace(weaponName,@"\s+",string.Empty);
          ItemAwardView.Instance.PresentViewController(weaponName,reward);  
        } else{
          ItemAwardView.Instance.PresentViewController(reward,parentCase.caseName);  
        }        
    },message,1,"Rank Achieved",new string[]{"Ok"});

    // After this assignment NextRank moves one further, so a single check promotes at most one
    // rank.
    currentRank = NextRank;
    if(ERankUpgraded != null){
      ERankUpgraded(currentRank);
    }

  }

  static void CheckForRankUpgrade(){
    // Example: with 25 cases opened and a next rank needing 20, one rank is gained; any further
    // rank waits for the next setter call.
    if(NextRank != null && CaseOpened >= NextRank.casesOpenedRequirement){
      UpgradeRank();
      
    }
  }

  public static void InitRankSystem(){
    if(initialized == false){
      var parser = new ZALVITIAJsonParser<Rank>("Ranks","rank");
      var ranks = parser.ParseJsonDataWithoutReserialize();
      //sort them by Id so if we want to add new rank in the middle to be easy
      ranks.Sort((x, y) => x.rankId.CompareTo(y.rankId));
      _ranks = ranks.ToArray();
      initialized = true;
    }
  }
}

public class Rank{
  public string name;
  public string base64imgData;
  Texture2D _image;
  [JsonIgnore]
  public Texture2D image{
    get{
      if(_image == null){
        Texture2D tex = new Texture2D(2,2);
        var bytes = System.Convert.FromBase64String(base64imgData);
        tex.LoadImage(bytes);
        _image = tex;
      }
      return _image;
    }
  }
  public int rankId;
  public string rankRequirementsText;
  public float moneyRequirement;
  public int casesOpenedRequirement;
  public uint clicksCountRequirement;
}
