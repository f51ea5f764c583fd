/*
 * Loads a list of T from JSON files. ParseJsonData first looks for .json files under
 * persistentDataPath/FolderName, newest first, and decrypts each when asked. If that folder is
 * missing or empty, it reads the TextAssets under Resources/FolderName instead. It hands each one
 * to ORJsonSerializer.SerializeData with a file name chosen from the ReserializeSettings, then
 * calls itself again. The recursive call carries an encrypted flag that the settings may have
 * turned on.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class ZALVITIAJsonParser<T> {
    /// <summary>
    /// This is null when the object is built through the shorter constructors; ParseJsonData copies
    /// it into a new list for each asset.
    /// </summary>
    public ReserializeSettings[] Settings;
    public const string aesKey = "AES_KEY_PLACEHOLDER";

    /// <summary>
    /// The shorter constructors reuse folderName as the resources folder name and pass null for the
    /// file name, the URL and the settings array.
    /// </summary>
    public ZALVITIAJsonParser(string folderName) : this(folderName, folderName, null, null, null) {
    }

    public ZALVITIAJsonParser(string folderName, string fileName) : this(folderName, folderName, fileName, null, null) {
    }

    public ZALVITIAJsonParser(string folderName, string resourcesFolderName, string fileName) : this(folderName, resourcesFolderName, fileName, null, null) {
    }

    public ZALVITIAJsonParser(string folderName, string resourcesFolderName, string fileName, string serverDataURL, params ReserializeSettings[] settings) {
        FolderName = folderName;
        ResourcesFolderName = resourcesFolderName;
        FileName = fileName;
        ServerDataURL = serverDataURL;
        Settings = settings;
        Debug.Log(string.Format("@ZALVITIAJsonParser ctor:\nFolderName: {0}\nResourcesFolderName: {1}\nFileName: {2}\nServerDataUrl: {3}\nAddDigitsToFileName: {4}",FolderName, ResourcesFolderName, FileName, ServerDataURL, Settings));
    }

    private string FolderName { get; set; }
    private string ResourcesFolderName { get; set; }
    private string FileName { get; set; }
    private string ServerDataURL { get; set; } 

    /// <summary>
    /// Not to be used anymore.
    /// </summary>
    /// <returns>Parsed list</returns>
    public virtual List<T> ParseJsonDataWithoutReserialize() {
        // Reads every TextAsset under Resources/FolderName and returns null, not an empty list,
        // when none are found.
        TextAsset[] assets = Resources.LoadAll<TextAsset>(FolderName);
        var parsedList = new List<T>();

        if (assets == null || assets.Length == 0) {
            Debug.LogWarning("ZALVITIADataParser: No json found @ folder : " + FolderName);
            return null;
        }
        for (var i = 0; i < assets.Length; i++) {
            var parsedItem = JsonConvert.DeserializeObject<T>(assets[i].text);
            parsedList.Add(parsedItem);
        }
        return parsedList;
    }

    public virtual List<T> ParseJsonData(bool encrypted) {
        List<T> parsedList = new List<T>();

        if (string.IsNullOrEmpty(FolderName)) {
            Debug.LogWarning("ZALVITIADataParser: FolderName can't be null or empty!");
            return null;
        }
        
        var assetPath = Application.persistentDataPath + "/" + FolderName;
        if (Directory.Exists(assetPath) && Directory.GetFiles(assetPath).Length > 0) {
            DirectoryInfo dir = new DirectoryInfo(assetPath);
            FileInfo[] info = dir.GetFiles();
            // Comparing f2 to f1 sorts in descending creation time, so the newest file is parsed
            // first.
            System.Array.Sort(info, (f1,f2) => f2.CreationTime.CompareTo(f1.CreationTime));
            if (info.Length <= 0) {
                Debug.LogError("Filepaths length: 0");
                return null;
            }
            for (int i = 0; i < info.Length; i++) {
                string extension = info[i].Extension;
                // The comparison is exact and case-sensitive, so a file ending in .JSON is logged
                // and skipped.
                if(!extension.Equals(".json")) {
                    Debug.Log("Extension : " + extension); continue;
                }
                string json = File.ReadAllText(info[i].FullName); 
                var settings = new JsonSerializerSettings();
                if (encrypted) {
                    // Decryption happens before deserialization; the serializer settings stay at
                    // their defaults.
                    json = OREncryption.DecryptText(json, aesKey);
                }
                var parsedItem = JsonConvert.DeserializeObject<T>(json, settings);
                // A file whose content deserializes to null, such as the literal null, is skipped.
                if (parsedItem == null) {
                    Debug.Log("Not valid json");
                    continue;
                }
                parsedList.Add(parsedItem);
            }
            // Returns an empty list when the folder holds no .json files, unlike the Resources
            // path, which returns null.
            return parsedList;
        }

        TextAsset[] assets = Resources.LoadAll<TextAsset>(FolderName);
        if (assets == null || assets.Length == 0) {
            Debug.LogWarning("ZALVITIADataParser: No json found @ folder : " + FolderName);
            return null;
        }
        for (var x = 0; x < assets.Length; x++) {
            var settings = new JsonSerializerSettings();
            var settingsType = new List<ReserializeSettings>();
            
            if (Settings != null) {
                settingsType.AddRange(Settings);
            }
            var parsedItem = JsonConvert.DeserializeObject<T>(assets[x].text, settings);
            string path;
            // For example, with ReserializeWithProvidedFilename and three assets, the files are
            // named FileName_00, FileName_01 and FileName_02; with a single asset the name is just
            // FileName unless AddDigitsToFileName is set.
            if (settingsType.Contains(ReserializeSettings.ReserializeWithProvidedFilename)) {
                path = FileName;
                if (assets.Length > 1) {
                    if (settingsType == null || !settingsType.Contains(ReserializeSettings.AddDigitsToFileName)) {
                        settingsType.Add(ReserializeSettings.AddDigitsToFileName);
                    }
                }
            }
            else {
                path = assets[x].name;
            }
            // Once set, encrypted stays true for the later assets and for the recursive call, so
            // the reread decrypts what was written encrypted.
            if (settingsType.Contains(ReserializeSettings.EncryptWhenReserializing))
                encrypted = true;
            if (settingsType.Contains(ReserializeSettings.AddDigitsToFileName)) {
                // For x below 10 the format string becomes "{0}" followed by the digit, so 3 gives
                // "03"; x = 12 gives "12".
                var suffix = x >= 10? x.ToString() : string.Format("{0}" + x, 0);
                ORJsonSerializer<T> reSerializer = new ORJsonSerializer<T>();
                reSerializer.SerializeData(path + "_" + suffix, FolderName, parsedItem, false, true, encrypted);
            }
            else {
                ORJsonSerializer<T> reSerializer = new ORJsonSerializer<T>();
                reSerializer.SerializeData(path, FolderName, parsedItem, false, true, encrypted);
            }
        }
        // The written files are read back through the persistent-folder branch when SerializeData
        // places them under persistentDataPath/FolderName.
        return ParseJsonData(encrypted);
    }

    public virtual List<T> ParseJsonData() {
        return ParseJsonData(false);
    }
}
