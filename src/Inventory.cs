using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's catalogue of cases, sticker capsules, souvenir cases and knives, loaded from the bundled data
/// when the scene starts, and the player's saved records under LocalInventory.
/// </summary>
public class Inventory : MonoBehaviour {
    public static event Action EInventoryParseFinished;

    public static Dictionary<string, Case> Cases = new Dictionary<string, Case>();
    public static Dictionary<string, Sticker> Stickers = new Dictionary<string, Sticker>();
    public static Dictionary<string, SouvenirCase> Souvenirs = new Dictionary<string, SouvenirCase>();
    /// <summary>
    /// Keyed by the family name without spaces, the key the award view and the case opening form.
    /// </summary>
    public static Dictionary<string, List<KnifeData>> Knives = new Dictionary<string, List<KnifeData>>();

    /// <summary>
    /// Loads in Start, when every screen has subscribed in its OnEnable.
    /// </summary>
    void Start() {
        Cases = ByName(new ZALVITIAJsonParser<Case>("Cases", "case").ParseJsonData());
        Stickers = ByName(new ZALVITIAJsonParser<Sticker>("Stickers", "sticker").ParseJsonData());
        Souvenirs = ByName(new ZALVITIAJsonParser<SouvenirCase>("Souvenirs", "souvenir").ParseJsonData());
        Knives = new Dictionary<string, List<KnifeData>>();
        foreach (var knife in new ZALVITIAJsonParser<Knife>("Knives", "knife").ParseJsonData()) {
            Knives[knife.knifeFamilyName.Replace(" ", string.Empty)] = knife.items;
        }
        if (EInventoryParseFinished != null) {
            EInventoryParseFinished();
        }
    }

    static Dictionary<string, T> ByName<T>(List<T> cases) where T : Case {
        var byName = new Dictionary<string, T>();
        foreach (var c in cases) {
            byName[c.caseName] = c;
        }
        return byName;
    }

    public static Case GetRandomCase() {
        var cases = new List<Case>(Cases.Values);
        return cases[UnityEngine.Random.Range(0, cases.Count)];
    }

    /// <summary>
    /// One item of that rarity from a random case that has some, and that case.
    /// </summary>
    public static ItemData GetRandomSkinByRarity(ItemData.ITEMRARITY rarity, out Case parent) {
        var candidates = new List<Case>(Cases.Values).FindAll(c => ItemsOf(c, rarity).Count > 0);
        parent = candidates[UnityEngine.Random.Range(0, candidates.Count)];
        var items = ItemsOf(parent, rarity);
        return items[UnityEngine.Random.Range(0, items.Count)];
    }

    static List<ItemData> ItemsOf(Case c, ItemData.ITEMRARITY rarity) {
        switch (rarity) {
            case ItemData.ITEMRARITY.BLUE:
                return c.Blue;
            case ItemData.ITEMRARITY.PURPLE:
                return c.Purple;
            case ItemData.ITEMRARITY.PINK:
                return c.Pink;
            case ItemData.ITEMRARITY.RED:
                return c.Red;
            default:
                return c.Gold;
        }
    }

    public static KnifeData GetRandomKnife() {
        var families = new List<List<KnifeData>>(Knives.Values);
        var family = families[UnityEngine.Random.Range(0, families.Count)];
        return family[UnityEngine.Random.Range(0, family.Count)];
    }

    public static void RemoveLocalInventoryData(string fullPath) {
        File.Delete(fullPath);
    }

    public static void RemoveAllLocalInventoryData() {
        var folder = Path.Combine(Application.persistentDataPath, "LocalInventory");
        if (Directory.Exists(folder)) {
            Directory.Delete(folder, true);
        }
    }
}
