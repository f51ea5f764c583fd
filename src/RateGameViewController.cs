using UnityEngine;

public class RateGameViewController : FMGUIViewController<RateGameViewController>
{
    public const string iosappnumid = "";
    public const string androidappnumid = "YOUR_ANDROID_APP_ID";
    
    public void RateGame()
    {
        // The flag is saved before the store opens so the prompt stays hidden even if the app is
        // left.
        NeverShowAgain();
        CloseViewController();
        Application.OpenURL ("market://details?id=" + androidappnumid);
        // The $5 reward is granted when the store link opens, whether or not the player actually
        // rates.
        DataHolder.AddMoney(5);
    }

    public void Later()
    {
        CloseViewController();
    }

    public void NeverShowAgain()
    {
        PlayerPrefs.SetInt("rate", 1);
        PlayerPrefs.Save();
        CloseViewController();
    }
}
