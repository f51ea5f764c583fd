/*
 * Shows the current and next rank with their images, plus progress toward the next rank. The
 * display is rebuilt on opening, on each rank upgrade and when the inventory finishes parsing,
 * through subscriptions held only while the object is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RanksViewController : FMGUIViewController<RanksViewController>
{
    public Image currentRankImage;
    public Text currentRankName;
    public Image nextRankImage;
    public Text nextRankName;
    public Text moneyRequiredLabel;
    public Text tapcountRequiredLabel;
    public Text casesOpenedLabel;
    public Text moneySpentLabel;
    
    private void OnDisable()
    {
        RankSystem.ERankUpgraded -= HandleERankUpgraded;
        Inventory.EInventoryParseFinished -= HandleEInventoryParseFinished;
    }

    private void OnEnable()
    {
        RankSystem.ERankUpgraded += HandleERankUpgraded;
        Inventory.EInventoryParseFinished += HandleEInventoryParseFinished;
    }
    
    private void HandleEInventoryParseFinished()
    {
        SetRanks();
    }

    void HandleERankUpgraded(Rank currentRank)
    {
       SetRanks();
    }

    protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, Action callback)
    {
    }

    /// <summary>
    /// Key F calls RankSystem.UpgradeRank and key G erases every PlayerPrefs key, including the
    /// "rate" flag the main menu checks.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
           RankSystem.UpgradeRank();
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            PlayerPrefs.DeleteAll();
        }
    }

    protected override void OnViewControllerOpened()
    {
        base.OnViewControllerOpened();
        SetRanks();
    }

    /// <summary>
    /// A missing current rank hides its image and blanks its name, and a missing next rank does the
    /// same; in the latter case the progress labels keep their last text.
    /// </summary>
    void SetRanks()
    {
        //current rank icon + name
        if (RankSystem.currentRank != null)
        {
            currentRankImage.gameObject.SetActive(true);
            currentRankImage.sprite = UnityEngine.Sprite.Create(RankSystem.currentRank.image,
                new Rect(0, 0, RankSystem.currentRank.image.width, RankSystem.currentRank.image.height),
                Vector2.one / 2);
            currentRankName.text = RankSystem.currentRank.name;
        }
        else
        {
            currentRankImage.gameObject.SetActive(false);
            currentRankName.text = string.Empty;
        }

        if (RankSystem.NextRank != null)
        {
            nextRankImage.gameObject.SetActive(true);
            nextRankImage.sprite = UnityEngine.Sprite.Create(RankSystem.NextRank.image,
                new Rect(0, 0, RankSystem.NextRank.image.width, RankSystem.NextRank.image.height),
                Vector2.one / 2);
            nextRankName.text = RankSystem.NextRank.name;

            var greenColorString = "<color=#66BB55>";
            var whiteColorString = "<color=#ffffff>";
            // The count turns green once it reaches the requirement: 10 opened of 10 is green, 9
            // of 10 is white.
            var finalString = RankSystem.CaseOpened >= RankSystem.NextRank.casesOpenedRequirement
                ? greenColorString
                : whiteColorString;
            casesOpenedLabel.text = finalString + RankSystem.CaseOpened.ToString() + "/" +
                                    RankSystem.NextRank.casesOpenedRequirement + "</color>";
            // "F" formats with the current culture's default number of decimal digits.
            moneySpentLabel.text = "$" + DataHolder.AllMoneySpent.ToString("F");
        }
        else
        {
            nextRankImage.gameObject.SetActive(false);
            nextRankName.text = string.Empty;
        }
    }
}
