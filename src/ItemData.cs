using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// One item of a case's catalogue. The image is stored as a base64 string and decoded on first access.
/// </summary>
public class ItemData {
    /// <summary>
    /// From most common to rarest; a trade-up gives the next value.
    /// </summary>
    public enum ITEMRARITY {
        BLUE,
        PURPLE,
        PINK,
        RED,
        GOLD
    }

    public string weaponType;
    public string skinName;
    public ITEMRARITY rarity;
    public float skinPrice;
    public string dataFullPath;
    public string base64imgData;
    Texture2D _image;

    [JsonIgnore]
    public Texture2D image {
        get {
            if (_image == null) {
                Texture2D tex = new Texture2D(2, 2);
                var bytes = System.Convert.FromBase64String(base64imgData);
                tex.LoadImage(bytes);
                _image = tex;
            }
            return _image;
        }
    }

    /// <summary>
    /// A copy for one saved record, so each record keeps its own dataFullPath and the catalogue stays as it is.
    /// </summary>
    public ItemData Copy() {
        return (ItemData)MemberwiseClone();
    }
}

public class KnifeData : ItemData {
}
