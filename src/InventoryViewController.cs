/*
 * Shows the player's saved inventory in four grids under one scroll view: skins, stickers,
 * souvenirs and cases, one grid per tab. Each Filter method empties its grid and list, then reads
 * the saved records from a LocalInventory folder through ZALVITIAJsonParser and resolves each
 * record against the Inventory catalogue. It then creates one icon per entry, points the scroll
 * view at that grid and sizes the grid from the entry count. The local lists mirror the icons on
 * show, and FilterSkins(rarity) narrows whatever FilterSkins() last loaded rather than reading
 * saved data. ItemAwardView writes the records, and DeleteAllLocalItems clears grids, lists and
 * stored data together.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryViewController : FMGUIViewController<InventoryViewController>
{
    public RectTransform skinContent;
    public RectTransform stickerContent;
    public RectTransform souvenirContent;
    public RectTransform caseContent;
    public Toggle caseFilterButton;
    public Toggle skinFilterButton;

    public SkinIcon skinIconPrefab;
    public CaseIcon casIconPrefab;

    public ScrollRect scrollView;
    public Toggle regular;

    /// <summary>
    /// Each list holds the entries behind its grid's icons and is rebuilt by the matching Filter
    /// method; item entries carry their record's dataFullPath.
    /// </summary>
    private List<Case> localCases = new List<Case>();
    private List<ItemData> localSkins = new List<ItemData>();
    private List<ItemData> localSouvenirs = new List<ItemData>();
    private List<ItemData> localStickers = new List<ItemData>();

    public override string ResourceName => nameof(InventoryViewController);

    protected override void OnViewControllerOpened()
    {
        base.OnViewControllerOpened();
        // Selecting the toggle and sending it a submit event runs its submit handlers as a user's
        // press would, so each opening starts from that toggle's state rather than the tab last
        // shown.
        regular.Select();
        var data = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(regular.gameObject, data, ExecuteEvents.submitHandler);
    }

    /// <summary>
    /// The empty override replaces the base behaviour, so presenting the view while it is already
    /// shown runs nothing here.
    /// </summary>
    protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, Action callback)
    {
    }

    public override void PresentViewController()
    {
        base.PresentViewController();
        // Any selection held in ContractManager is cleared on every presentation, and the scroll
        // goes back to the top, which is 1 in Unity's normalized vertical position.
        ZALVITIASingletonBase<ContractManager>.Instance.DeselectAll();
        scrollView.verticalNormalizedPosition = 1.0f;
    }

    public void OpenCaseShop()
    {
        ZALVITIASingletonBase<CaseShopViewController>.Instance.PresentViewController();
    }

    /// <summary>
    /// Narrows the loaded skin grid to one rarity without reading saved data; only FilterSkins()
    /// brings back the skins removed here.
    /// </summary>
    public void FilterSkins(ItemData.ITEMRARITY rarity)
    {
        // Shows the skin grid and hides the sticker and souvenir grids; the case grid's active
        // state is left as it is.
        skinContent.gameObject.SetActive(true);
        stickerContent.gameObject.SetActive(false);
        souvenirContent.gameObject.SetActive(false);
        if (localSkins != null)
        {
            // Destroy only takes effect at the end of the frame, so childCount and the child
            // indices stay fixed while this loop runs.
            for (int i = 0; i < skinContent.childCount; i++)
            {
                var child = skinContent.GetChild(i).gameObject;
                var skinIcon = child.GetComponent<SkinIcon>();
                if (skinIcon.itemData.rarity != rarity)
                {
                    Destroy(child);
                    // List.Remove drops the first entry equal to this icon's item, which keeps the
                    // list count in step with the surviving icons used for the height below.
                    localSkins.Remove(skinIcon.itemData);
                    localSkins.TrimExcess();
                }
            }

            // Height is 720 plus 400 per three entries in integer arithmetic, with the multiply
            // done before the divide: 7 skins give 720 + 2800 / 3 = 720 + 933 = 1653.
            skinContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720 + 400 * localSkins.Count / 3);
            scrollView.content = skinContent;
        }
    }

    /// <summary>
    /// Lists the saved cases, each resolved by name in the catalogue and carrying its record's path for
    /// selling or opening. The case grid stands beside the other tabs' grids, so the case shop can refresh
    /// it when it closes without changing the tab on show.
    /// </summary>
    public void FilterCases()
    {
        for (int i = 0; i < caseContent.childCount; i++)
        {
            // Destroy is deferred, so every old icon is still a child while this loop indexes
            // them.
            Destroy(caseContent.GetChild(i).gameObject);
        }

        // TrimExcess gives back the spare capacity left after clearing.
        localCases.Clear();
        localCases.TrimExcess();
        // Each parsed record supplies a case name and a dataFullPath; a null result leaves the
        // list empty and the grid sized to 720.
        var casesJsonParser = new ZALVITIAJsonParser<LocalCase>("LocalInventory/Cases");
        var parsedCases = casesJsonParser.ParseJsonData();
        if (parsedCases != null)
        {
            for (int i = 0; i < parsedCases.Count; i++)
            {
                // The indexer throws on a name missing from Inventory.Cases, which ends the load
                // with the grid already emptied. No Copy is taken here, so the path is written
                // onto the object the catalogue lookup returns.
                var caseData = Inventory.Cases[parsedCases[i].name];
                caseData.dataFullPath = parsedCases[i].dataFullPath;
                localCases.Add(caseData);
            }
        }

        scrollView.content = caseContent;
        for (int i = 0; i < localCases.Count; i++)
        {
            var caseInstance = Instantiate(casIconPrefab);
            caseInstance.InitWithData(localCases[i]);
            caseInstance.GetComponent<RectTransform>().SetParent(caseContent, false);
        }

        // Same sizing as the other grids: 3 cases give 720 + 1200 / 3 = 1120.
        caseContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720 + 400 * localCases.Count / 3);
        scrollView.verticalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// Rebuilds the souvenir tab from saved records. Each record's rarity picks a tier list in its
    /// souvenir container, the named item is copied, and the copy is shown.
    /// </summary>
    public void FilterSouvenirs()
    {
        skinContent.gameObject.SetActive(false);
        stickerContent.gameObject.SetActive(false);
        souvenirContent.gameObject.SetActive(true);
        for (int i = 0; i < souvenirContent.childCount; i++)
        {
            Destroy(souvenirContent.GetChild(i).gameObject);
        }

        localSouvenirs.Clear();
        localSouvenirs.TrimExcess();
        var souvenirsJsonParser = new ZALVITIAJsonParser<LocalSkin>("LocalInventory/Souvenirs");
        var parsedSouvenirs = souvenirsJsonParser.ParseJsonData();
        if (parsedSouvenirs != null)
        {
            for (int i = 0; i < parsedSouvenirs.Count; i++)
            {
                var ls = parsedSouvenirs[i];
                ItemData itemData;
                // A rarity outside the five handled tiers throws. The grid then stays empty,
                // because the old icons are already destroyed and no new ones have been built.
                switch (ls.rarity)
                {
                    case ItemData.ITEMRARITY.BLUE:
                        // Find returns null when no catalog entry has this skinName, and Copy
                        // would then throw; the dictionary indexer also throws on an unknown
                        // parentContainerName.
                        itemData = Inventory.Souvenirs[ls.parentContainerName].Blue
                            .Find(x => x.skinName == ls.skinName).Copy();
                        // The entry is a copy of the Inventory catalog's item, so setting
                        // dataFullPath leaves the catalog as it is.
                        itemData.dataFullPath = ls.dataFullPath;

                        break;
                    // Same lookup as BLUE but in the Purple tier; the tier branches differ only in
                    // which list they search.
                    case ItemData.ITEMRARITY.PURPLE:
                        itemData = Inventory.Souvenirs[ls.parentContainerName].Purple
                            .Find(x => x.skinName == ls.skinName).Copy();
                        itemData.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.PINK:
                        itemData = Inventory.Souvenirs[ls.parentContainerName].Pink
                            .Find(x => x.skinName == ls.skinName).Copy();
                        itemData.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.RED:
                        itemData = Inventory.Souvenirs[ls.parentContainerName].Red
                            .Find(x => x.skinName == ls.skinName).Copy();
                        itemData.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.GOLD:
                        itemData = Inventory.Souvenirs[ls.parentContainerName].Gold
                            .Find(x => x.skinName == ls.skinName).Copy();
                        itemData.dataFullPath = ls.dataFullPath;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                localSouvenirs.Add(itemData);
            }
        }

        scrollView.content = souvenirContent;
        if (localSouvenirs != null)
        {
            for (int i = 0; i < localSouvenirs.Count; i++)
            {
                var skinInstance = Instantiate(skinIconPrefab);
                skinInstance.InitWithData(localSouvenirs[i]);
                skinInstance.GetComponent<RectTransform>().SetParent(souvenirContent, false);
            }

            souvenirContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720 + 400 * localSouvenirs.Count / 3);
        }

        // Every Filter method ends by scrolling the grid it filled back to the top.
        scrollView.verticalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// Only button index 1 runs the deletion; any other index closes the alert and leaves the
    /// inventory untouched.
    /// </summary>
    public void PromptDelete()
    {
        string promptMessage = "Are yo sure want to remove every skin/sticker/souvenir you opened until now?";
        ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView((btn, idx) =>
        {
            if (idx == 1)
            {
                DeleteAllLocalItems();
            }
        }, promptMessage, 2, "Reset Inventory", "CANCEL", "DELETE");
    }

    /// <summary>
    /// Empties all four grids and lists and then erases the stored records, so a later Filter call
    /// reloads nothing.
    /// </summary>
    private void DeleteAllLocalItems()
    {
        for (int i = 0; i < stickerContent.childCount; i++)
        {
            Destroy(stickerContent.GetChild(i).gameObject);
        }

        for (int i = 0; i < souvenirContent.childCount; i++)
        {
            Destroy(souvenirContent.GetChild(i).gameObject);
        }

        for (int i = 0; i < skinContent.childCount; i++)
        {
            Destroy(skinContent.GetChild(i).gameObject);
        }

        for (int i = 0; i < caseContent.childCount; i++)
        {
            Destroy(caseContent.GetChild(i).gameObject);
        }

        localCases.Clear();
        localCases.TrimExcess();
        localStickers.Clear();
        localStickers.TrimExcess();
        localSkins.Clear();
        localSkins.TrimExcess();
        localSouvenirs.Clear();
        localSouvenirs.TrimExcess();
        // Runs last, after the on-screen and in-memory state has been cleared.
        Inventory.RemoveAllLocalInventoryData();
    }

    /// <summary>
    /// Same flow as FilterSouvenirs, but records are resolved against Inventory.Stickers and the
    /// sticker grid is rebuilt.
    /// </summary>
    public void FilterStickers()
    {
        skinContent.gameObject.SetActive(false);
        stickerContent.gameObject.SetActive(true);
        souvenirContent.gameObject.SetActive(false);
        for (int i = 0; i < stickerContent.childCount; i++)
        {
            Destroy(stickerContent.GetChild(i).gameObject);
        }

        localStickers.Clear();
        localStickers.TrimExcess();
        var stickersJsonParser = new ZALVITIAJsonParser<LocalSkin>("LocalInventory/Stickers");
        var parsedSkins = stickersJsonParser.ParseJsonData();
        if (parsedSkins != null)
        {
            for (int i = 0; i < parsedSkins.Count; i++)
            {
                var ls = parsedSkins[i];
                ItemData itemData;
                switch (ls.rarity)
                {
                    case ItemData.ITEMRARITY.BLUE:
                        itemData = Inventory.Stickers[ls.parentContainerName].Blue
                            .Find(x => x.skinName == ls.skinName).Copy();
                        itemData.dataFullPath = ls.dataFullPath;

                        break;
                    case ItemData.ITEMRARITY.PURPLE:
                        itemData = Inventory.Stickers[ls.parentContainerName].Purple
                            .Find(x => x.skinName == ls.skinName).Copy();
                        itemData.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.PINK:
                        itemData = Inventory.Stickers[ls.parentContainerName].Pink
                            .Find(x => x.skinName == ls.skinName).Copy();
                        itemData.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.RED:
                        itemData = Inventory.Stickers[ls.parentContainerName].Red
                            .Find(x => x.skinName == ls.skinName).Copy();
                        itemData.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.GOLD:
                        itemData = Inventory.Stickers[ls.parentContainerName].Gold
                            .Find(x => x.skinName == ls.skinName).Copy();
                        itemData.dataFullPath = ls.dataFullPath;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                localStickers.Add(itemData);
            }
        }

        scrollView.content = stickerContent;
        if (localStickers != null)
        {
            for (int i = 0; i < localStickers.Count; i++)
            {
                var skinInstance = Instantiate(skinIconPrefab);
                skinInstance.InitWithData(localStickers[i]);
                skinInstance.GetComponent<RectTransform>().SetParent(stickerContent, false);
            }

            stickerContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720 + 400 * localStickers.Count / 3);
        }

        scrollView.verticalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// Rebuilds the skin tab. Knife records skip the rarity switch and are resolved in
    /// Inventory.Knives; all other records come from the case catalogue by rarity tier.
    /// </summary>
    public void FilterSkins()
    {
        skinContent.gameObject.SetActive(true);
        stickerContent.gameObject.SetActive(false);
        souvenirContent.gameObject.SetActive(false);
        for (int i = 0; i < skinContent.childCount; i++)
        {
            Destroy(skinContent.GetChild(i).gameObject);
        }

        localSkins.Clear();
        localSkins.TrimExcess();
        var skinsJsonParser = new ZALVITIAJsonParser<LocalSkin>("LocalInventory/Skins");
        var parsedSkins = skinsJsonParser.ParseJsonData();
        if (parsedSkins != null)
        {
            for (int i = 0; i < parsedSkins.Count; i++)
            {
                var ls = parsedSkins[i];
                // ItemAwardView saves a knife's container name with spaces, '*' and '?' removed,
                // so Inventory.Knives is indexed by that stripped form; the knife's rarity is
                // never consulted.
                if (ls.isKnife)
                {
                    var itemData = Inventory.Knives[ls.parentContainerName].Find(x => x.skinName == ls.skinName).Copy();
                    itemData.dataFullPath = ls.dataFullPath;
                    localSkins.Add(itemData);
                    continue;
                }

                ItemData data;
                // Non-knife records take their item from a tier list of the case named by
                // parentContainerName, the name ItemAwardView saved as the parent case.
                switch (ls.rarity)
                {
                    case ItemData.ITEMRARITY.BLUE:
                        data = Inventory.Cases[ls.parentContainerName].Blue.Find(x => x.skinName == ls.skinName).Copy();
                        data.dataFullPath = ls.dataFullPath;

                        break;
                    case ItemData.ITEMRARITY.PURPLE:
                        data = Inventory.Cases[ls.parentContainerName].Purple.Find(x => x.skinName == ls.skinName).Copy();
                        data.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.PINK:
                        data = Inventory.Cases[ls.parentContainerName].Pink.Find(x => x.skinName == ls.skinName).Copy();
                        data.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.RED:
                        data = Inventory.Cases[ls.parentContainerName].Red.Find(x => x.skinName == ls.skinName).Copy();
                        data.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.GOLD:
                        data = Inventory.Cases[ls.parentContainerName].Gold.Find(x => x.skinName == ls.skinName).Copy();
                        data.dataFullPath = ls.dataFullPath;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                localSkins.Add(data);
            }
        }

        scrollView.content = skinContent;
        if (localSkins != null)
        {
            for (int i = 0; i < localSkins.Count; i++)
            {
                var skinInstance = Instantiate(skinIconPrefab);
                skinInstance.InitWithData(localSkins[i]);
                skinInstance.GetComponent<RectTransform>().SetParent(skinContent, false);
            }

            // With no skins the grid is 720 high; 3 skins give 1120.
            skinContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720 + 400 * localSkins.Count / 3);
        }

        scrollView.verticalNormalizedPosition = 1.0f;
    }
}
