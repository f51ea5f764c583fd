/*
 * Runs the start-of-session reward once Inventory raises EInventoryParseFinished, and listens only
 * while enabled. On a first run it grants a $10 welcome gift and skips the daily check. Otherwise
 * CheckForReward compares the saved UTC date with today and records today when they differ.
 * AwardRandomReward then grants a case, money or a skin. ERewardManagerFinished is raised when the
 * flow ends: directly when no reward is due, after the alert is accepted for money rewards, or
 * after ItemAwardView closes for case and skin rewards.
 */
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

public class DailyRewardManager : MonoBehaviour {

    //set once the manager has checked whether the player has already been granted his daily reward or not
    public static event Action ERewardManagerFinished;

    private void OnDisable() {
        Inventory.EInventoryParseFinished -= HandleEInventoryParseFinished;
    }

    private void OnEnable() {
        Inventory.EInventoryParseFinished += HandleEInventoryParseFinished;
    }

    private void HandleEInventoryParseFinished() {

        // Returning here leaves lastRewardDate unsaved, so the next run that is not a first run
        // qualifies for a daily reward.
        if (SessionTracker.isFirstRun) {

            //award $10
            ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView(false, true, (btn, idx) => {
                // The alert closes without animation, the money is added, and only then is the
                // finished event raised.
                ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.CloseViewController(false);

                DataHolder.AddMoney(10f);



                if (ERewardManagerFinished != null) {
                    ERewardManagerFinished();
                }

            } , " Thank you for downloading the game here is $10 you can use to buy stuff in the game!\nEnjoy!", 1, "Thank You for playing!", new string[] { "Accept" });

            return;
        }

        if (CheckForReward()) {
            AwardRandomReward();
        } else {
            if (ERewardManagerFinished != null) {
                ERewardManagerFinished();
            }
        }

    }

    bool CheckForReward() {
        // The Unix epoch serves as the default for a player with no saved date.
        DateTime dateZero = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);

        // With no saved date, 1970 is used so a new player qualifies at once. The string is
        // written and read with the invariant culture, so a change of the device's locale reads it
        // the same.
        DateTime savedDateTime = DateTime.Parse(PlayerPrefs.GetString("lastRewardDate", dateZero.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

        //current Utc time
        if (savedDateTime.Date < DateTime.UtcNow.Date) {
            //award with random reward

       
            //set the other time
            PlayerPrefs.SetString("lastRewardDate" , DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
            // The date is saved before any reward is granted, so a second parse on the same UTC
            // day returns false.
            PlayerPrefs.Save();

            // Only the UTC calendar day counts. A reward claimed at 23:50 UTC makes the player
            // eligible again at 00:00 UTC, ten minutes later.
            return true;
        }

            return false;
    }

    public void AwardRandomReward() {
        
		// The integer Range excludes its upper bound, so randomIndex is 0, 1 or 2, and the default
		// branch is never taken.
		int randomIndex = UnityEngine.Random.Range (0, 3);
		// A player who has reached no rank yet counts as rank 0.
		int rankId = RankSystem.currentRank != null ? RankSystem.currentRank.rankId : 0;

		switch (randomIndex) {
		case 0:

            Case rewardCase = Inventory.GetRandomCase();

			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView (true, true, (btn, idx) => {

				ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.CloseViewController ();

				ZALVITIASingletonBase<ItemAwardView>.Instance.PresentViewController(rewardCase);
                // The handler unsubscribes itself after one call, so each award view raises the
                // finished event once.
                ZALVITIASingletonBase<ItemAwardView>.Instance.EViewControllerClosed += HandleEViewControllerClosed;


			} , "Your daily random reward was a " + rewardCase.caseName + " crack it Open in the Cases and Skins menu ! Enjoy!", 1, "Your Daily Reward", new string[] { "Accept" });
			break;

		case 1:

			// The money reward equals the rank id. For example, rank 5 pays $5 and rank 0 pays $0.
			int rewardMoney = rankId;

			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView (false, true, (btn, idx) => {

				ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.CloseViewController (false);

				DataHolder.AddMoney(rewardMoney);

			
                if (ERewardManagerFinished != null) {
                    ERewardManagerFinished();
                }

			} , "Your daily random reward was " + rewardMoney + " $ ! You can receive more and more daily reward money once you rank up so make sure you track your progress at the Ranks menu !\nEnjoy!", 1, "Your Daily Reward", new string[] { "Accept" });
			break;

		case 2:

			// Default objects keep rewardSkin and parentCase valid if no rank range matches.
			ItemData rewardSkin = new ItemData ();
			Case parentCase = new Case ();

			// The rank picks the rarity: below 7 gives BLUE, 7 to 9 gives PURPLE, 10 to 16 gives
			// PINK and 17 or more gives RED.
			if( rankId < 7){
				rewardSkin = Inventory.GetRandomSkinByRarity( ItemData.ITEMRARITY.BLUE , out parentCase);
			}

			if( rankId >= 7 && rankId < 10 ){
				rewardSkin = Inventory.GetRandomSkinByRarity( ItemData.ITEMRARITY.PURPLE , out parentCase);
			}

			if (rankId >= 10 && rankId < 15) {
				rewardSkin = Inventory.GetRandomSkinByRarity( ItemData.ITEMRARITY.PINK , out parentCase);
			}

			// For ranks 10 to 14 this draws a second PINK skin that replaces the one drawn just
			// above. Ranks 15 and 16 get PINK only from here.
			if (rankId >= 10 && rankId < 17) { // gold is disabled
				rewardSkin = Inventory.GetRandomSkinByRarity( ItemData.ITEMRARITY.PINK,out parentCase);
			}

			if (rankId >= 17) {
				rewardSkin = Inventory.GetRandomSkinByRarity( ItemData.ITEMRARITY.RED , out parentCase);
			}
				
			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView (true, true, (btn, idx) => {

				ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.CloseViewController ();

				// parentCase here is the case filled by the out parameter, or the empty default
				// object when no rank range matched.
				ZALVITIASingletonBase<ItemAwardView>.Instance.PresentViewController (rewardSkin, parentCase.caseName);
                ZALVITIASingletonBase<ItemAwardView>.Instance.EViewControllerClosed += HandleEViewControllerClosed;


			} , "Congrats your daily random reward was a " + rewardSkin.weaponType +  " " + rewardSkin.skinName + " skin! Remember you can receive rarer items once you rank up so make sure you track your progress at the Ranks menu !\nEnjoy" , 1, "Your Daily Reward" , new string[]{"Accept"});
			break;
		
		default:
			break;
		}
	}

    void alertviewClosed(IViewController obj) {


        if (ERewardManagerFinished != null) {
            ERewardManagerFinished();
        }

        ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.EViewControllerClosed -= alertviewClosed;
    }

    /// <summary>
    /// The handler raises the finished event, then unsubscribes itself, so a later award view
    /// closing does not raise the event again.
    /// </summary>
    void HandleEViewControllerClosed(IViewController obj) {
        
        if (ERewardManagerFinished != null) {
            ERewardManagerFinished();
        }

        ZALVITIASingletonBase<ItemAwardView>.Instance.EViewControllerClosed -= HandleEViewControllerClosed;
    }
}
