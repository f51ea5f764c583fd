/*
 * Fills an item view from one ItemData: InitWithData stores the data, sets both labels, wraps the
 * item's texture in a centre-pivoted sprite and tints the ribbon by rarity.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one item: its image, its weapon type and skin name, and a ribbon in the colour of its rarity.
/// </summary>
public class ItemIcon : MonoBehaviour {
    public Image itemImage;
    public Image ribbonImage;
    public Text weaponTypeLabel;
    public Text skinNameLabel;
    public ItemData itemData;

    public virtual void InitWithData(ItemData data) {
        itemData = data;
        weaponTypeLabel.text = data.weaponType;
        skinNameLabel.text = data.skinName;
        // data.image decodes the base64 data on first access and caches it, so the three reads
        // here decode it once.
        itemImage.sprite = Sprite.Create(data.image, new Rect(0, 0, data.image.width, data.image.height), Vector2.one / 2);
        ribbonImage.color = RarityColor(data.rarity);
    }

    static Color RarityColor(ItemData.ITEMRARITY rarity) {
        switch (rarity) {
            case ItemData.ITEMRARITY.BLUE:
                return new Color(0.29f, 0.41f, 1f);
            case ItemData.ITEMRARITY.PURPLE:
                return new Color(0.53f, 0.28f, 1f);
            case ItemData.ITEMRARITY.PINK:
                return new Color(0.83f, 0.17f, 0.9f);
            case ItemData.ITEMRARITY.RED:
                return new Color(0.92f, 0.29f, 0.29f);
            // GOLD and any other value fall to this colour.
            default:
                return new Color(0.89f, 0.68f, 0.22f);
        }
    }
}
