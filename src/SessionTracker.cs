/*
 * Keeps per-install session data in PlayerPrefs: a session counter raised in Start, a first-run
 * flag, and the first-run date used to count days. The first run ends when the app pauses, loses
 * focus or quits, unless R was pressed to wipe all prefs during this run.
 */
using UnityEngine;
using System;
using System.Globalization;
public class SessionTracker : MonoBehaviour {

  
  static int _currentDay = -1;
  static bool _isFirstRun;
  public static int CurrentDay{
    get{
      if(_currentDay == -1){
        // Reads the first-run date written by isFirstRun; before it is written the day is 0. The
        // value is computed once per run and cached.
        DateTime firstRunDate = DateTime.Parse(PlayerPrefs.GetString("fsdate", DateTime.UtcNow.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

        // The cast truncates, so 1.9 days since the first run counts as day 1.
        _currentDay = (int)(System.DateTime.UtcNow - firstRunDate).TotalDays;
        
      }
      return _currentDay;
    }
    set{
      _currentDay = value;
    }
  }

  public static int CurrentSession{
    get{
      return PlayerPrefs.GetInt("cr_session",0);
    }
    set{
      PlayerPrefs.SetInt("cr_session",value);
    }
  }

public static bool isFirstRun{
    get{
      
      // Every read while the firstRun flag is 0 rewrites fsdate to now, including the log reads in
      // SetFirstRun.
      if(PlayerPrefs.GetInt("firstRun") == 0){
        _isFirstRun = true;
        //Ok first run, try get the fsdate!
        PlayerPrefs.SetString("fsdate", DateTime.UtcNow .ToString(CultureInfo.InvariantCulture)); 
        PlayerPrefs.Save();
        
      } else {
        _isFirstRun = false;
      }
      return _isFirstRun;
    }
    set{
      if(value == false){
        PlayerPrefs.SetInt("firstRun",1);
        PlayerPrefs.Save();
        _isFirstRun = false;
      } 
              
    }
  }

  [HideInInspector]
  public bool deletePref;

  void OnApplicationPause(bool pause) {
    
    Debug.Log("@OnApplicationPause : " + pause);
    if(pause){
      SetFirstRun();
    }
   

  }

  void OnApplicationFocus(bool hasFocus){
    
    Debug.Log("@OnApplicationFocus : " + hasFocus);
    if(hasFocus == false){
      SetFirstRun();
    }
    
  }
  void Start(){
    // The setter calls no Save, so the new count persists only with a later PlayerPrefs save.
    CurrentSession++;
    Debug.Log("Current session : " + CurrentSession);

  }
  void OnApplicationQuit(){
    Debug.Log("@OnApplicationQuit");

    SetFirstRun();
     

  }

  void Update(){
    //press r to delete
    if (Input.GetKeyDown(KeyCode.R))
    {
      //delete
      PlayerPrefs.DeleteAll();
      // Stops SetFirstRun from setting the flag again after the wipe.
      deletePref = true;
    }
  }

  void SetFirstRun(){
    Debug.LogWarning("Set first run 0 - " + isFirstRun);
    Debug.LogWarning("Set first run deletepref  - " + deletePref);
    // Setting the flag makes later isFirstRun reads return false and stops the fsdate rewrites.
    if(isFirstRun && deletePref == false){
      isFirstRun = false;
    }

    Debug.LogWarning("Set first run 1 - " + isFirstRun);
  }

}
