using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Writes a record as JSON to persistentDataPath/folderName/fileName.json. A record whose type serializes a
/// dataFullPath carries its own file's full path there, which is what the inventory later removes.
/// </summary>
public class ORJsonSerializer<T> {
    public void SerializeData(string fileName, string folderName, T data) {
        SerializeData(fileName, folderName, data, false, true, false);
    }

    public void SerializeData(string fileName, string folderName, T data, bool indented, bool createFolder, bool encrypt) {
        var folder = Path.Combine(Application.persistentDataPath, folderName);
        if (createFolder) {
            Directory.CreateDirectory(folder);
        }
        var fullPath = Path.Combine(folder, fileName + ".json");
        var json = JObject.FromObject(data);
        if (json.ContainsKey("dataFullPath")) {
            json["dataFullPath"] = fullPath;
        }
        var text = json.ToString(indented ? Formatting.Indented : Formatting.None);
        if (encrypt) {
            text = OREncryption.EncryptText(text, ZALVITIAJsonParser<T>.aesKey);
        }
        File.WriteAllText(fullPath, text);
    }
}
