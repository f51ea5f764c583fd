using System.Text;
using UnityEngine;

/// <summary>
/// The player's money, purchases, start count and perk values, each kept under its own PlayerPrefs key.
/// </summary>
public static class DataHolder {
    public static float Money {
        get { return PlayerPrefs.GetFloat("money", 0f); }
        private set { SetFloat("money", value); }
    }

    public static void AddMoney(float amount) {
        Money += amount;
        Debug.Log("Money: $" + Money);
    }

    public static void RemoveMoney(float amount) {
        Money -= amount;
        Debug.Log("Money: $" + Money);
    }

    /// <summary>
    /// What every case opened would have cost, shown on the ranks screen.
    /// </summary>
    public static float AllMoneySpent {
        get { return PlayerPrefs.GetFloat("allMoneySpent", 0f); }
        set { SetFloat("allMoneySpent", value); }
    }

    /// <summary>
    /// Ads show until "remove ads" or an unlock-all is bought.
    /// </summary>
    public static bool CanShowAds {
        get { return PlayerPrefs.GetInt("canShowAds", 1) == 1; }
        set { SetBool("canShowAds", value); }
    }

    public static bool IsSouvenirUnlocked {
        get { return PlayerPrefs.GetInt("souvenirUnlocked", 0) == 1; }
        set { SetBool("souvenirUnlocked", value); }
    }

    public static bool IsStickerUnlocked {
        get { return PlayerPrefs.GetInt("stickerUnlocked", 0) == 1; }
        set { SetBool("stickerUnlocked", value); }
    }

    public static bool isAllUnlockPurchased {
        get { return PlayerPrefs.GetInt("allUnlockPurchased", 0) == 1; }
        set { SetBool("allUnlockPurchased", value); }
    }

    // The perk values; the defaults are the perks' first levels.
    public static float HackClickStep {
        get { return PlayerPrefs.GetFloat("hackClickStep", 0.05f); }
        set { SetFloat("hackClickStep", value); }
    }

    public static float HackManagerStep {
        get { return PlayerPrefs.GetFloat("hackManagerStep", 0f); }
        set { SetFloat("hackManagerStep", value); }
    }

    public static float DefuseClickStep {
        get { return PlayerPrefs.GetFloat("defuseClickStep", 1f); }
        set { SetFloat("defuseClickStep", value); }
    }

    public static float DefuseKitStep {
        get { return PlayerPrefs.GetFloat("defuseKitStep", 0f); }
        set { SetFloat("defuseKitStep", value); }
    }

    public static int StartUpCount {
        get { return PlayerPrefs.GetInt("startUpCount", 0); }
        set {
            PlayerPrefs.SetInt("startUpCount", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Roman numerals for the perk levels: 4 gives "IV".
    /// </summary>
    public static string ToRoman(int number) {
        int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
        var roman = new StringBuilder();
        for (int i = 0; i < values.Length; i++) {
            while (number >= values[i]) {
                roman.Append(numerals[i]);
                number -= values[i];
            }
        }
        return roman.ToString();
    }

    static void SetFloat(string key, float value) {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.Save();
    }

    static void SetBool(string key, bool value) {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }
}
