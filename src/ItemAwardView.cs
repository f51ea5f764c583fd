/*
 * Presents an awarded case, knife or skin and saves a record of it through ORJsonSerializer into
 * the LocalInventory folder that InventoryViewController reads back. A case record stores only the
 * case name. An item record stores rarity, skin name and container name, which the inventory uses
 * as catalogue keys.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemAwardView : FMGUIViewController<ItemAwardView>
{
    public ItemIcon itemIcon;

    public override string ResourceName => nameof(ItemAwardView);

    public override void PresentViewController()
    {
        base.PresentViewController();
    }

    /// <summary>
    /// Builds the icon sprite from the whole case texture with a centred pivot, and blanks the skin
    /// label because a case has no skin name.
    /// </summary>
    public void PresentViewController(Case withCaseData)
    {
        base.PresentViewController();
        itemIcon.itemImage.sprite = Sprite.Create(withCaseData.icons.CaseIconImage,
            new Rect(0, 0, withCaseData.icons.CaseIconImage.width, withCaseData.icons.CaseIconImage.height),
            Vector2.one / 2);
        itemIcon.weaponTypeLabel.text = withCaseData.caseName;
        itemIcon.skinNameLabel.text = string.Empty;
        itemIcon.ribbonImage.color = Color.white;

        var lc = new LocalCase();
        lc.name = withCaseData.caseName;
        var localDataSerializer = new ORJsonSerializer<LocalCase>();
        // Keyed by the case name alone, unlike the item records.
        localDataSerializer.SerializeData(withCaseData.caseName, "LocalInventory/Cases", lc);
    }

    protected override void OnViewControllerClosed()
    {
        base.OnViewControllerClosed();
    }

    /// <summary>
    /// The container name is saved with spaces, '*' and '?' stripped, and the record is keyed
    /// "Knife_" plus the skin name; FilterSkins looks knives up by that stripped name.
    /// </summary>
    public void PresentViewController(string knifeTypeName, ItemData withItemData)
    {
        base.PresentViewController();
        itemIcon.InitWithData(withItemData);
        var localKnife = new LocalSkin();
        localKnife.isKnife = true;
        localKnife.parentContainerName = knifeTypeName;
        localKnife.parentContainerName = localKnife.parentContainerName.Replace(" ", string.Empty);
        localKnife.parentContainerName = localKnife.parentContainerName.Replace("*", string.Empty);
        localKnife.parentContainerName = localKnife.parentContainerName.Replace("?", string.Empty);
        localKnife.skinName = withItemData.skinName;
        Debug.Log("PresentViewController knife knifetypename: " + knifeTypeName);
        localKnife.rarity = withItemData.rarity;
        var localDataSerializer = new ORJsonSerializer<LocalSkin>();
        localDataSerializer.SerializeData("Knife_" + withItemData.skinName, "LocalInventory/Skins", localKnife);
    }

    public void PresentViewController(ItemData withItemData, string parentCaseName)
    {
        // Defaults to a regular case, so the record goes to the Skins folder.
        PresentViewController(withItemData, parentCaseName, CaseOpeningViewController.CaseType.Regular);
    }

    public void PresentViewController(ItemData withItemData, string parentCaseName,
        CaseOpeningViewController.CaseType caseType)
    {
        base.PresentViewController();
        itemIcon.InitWithData(withItemData);
        var localSkin = new LocalSkin();
        localSkin.isKnife = false;
        localSkin.skinName = withItemData.skinName;
        localSkin.parentContainerName = parentCaseName;
        localSkin.rarity = withItemData.rarity;
        var localDataSerializer = new ORJsonSerializer<LocalSkin>();
        // Regular goes to Skins and Sticker to Stickers; every other case type is saved as a
        // souvenir. Keys join weapon type and skin name, so weapon type "AK" with skin "Redline"
        // gives "AK_Redline".
        if (caseType == CaseOpeningViewController.CaseType.Regular)
        {
            localDataSerializer.SerializeData(withItemData.weaponType + "_" + withItemData.skinName,
                "LocalInventory/Skins", localSkin);
        }
        else if (caseType == CaseOpeningViewController.CaseType.Sticker)
        {
            localDataSerializer.SerializeData(withItemData.weaponType + "_" + withItemData.skinName,
                "LocalInventory/Stickers", localSkin);
        }
        else
        {
            localDataSerializer.SerializeData(withItemData.weaponType + "_" + withItemData.skinName,
                "LocalInventory/Souvenirs", localSkin);
        }
    }
}

/// <summary>
/// Adds no members; the award view saves stickers and souvenirs as LocalSkin.
/// </summary>
public class LocalSticker : LocalSkin
{
    
}

public class LocalSouvenirSkin : LocalSkin
{
    
}

/// <summary>
/// Saved record of one awarded item. When the inventory resolves it, rarity picks the tier list and
/// parentContainerName picks the case or knife entry.
/// </summary>
public class LocalSkin
{
    public ItemData.ITEMRARITY rarity;
    public string skinName;
    public string parentContainerName;
    public bool isKnife;
    /// <summary>
    /// The award view never sets this; the inventory copies the parsed record's value onto the item
    /// it shows.
    /// </summary>
    public string dataFullPath;
}

public class LocalCase
{
    public string name;
    public string dataFullPath;
}
