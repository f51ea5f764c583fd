/// <summary>
/// How ZALVITIAJsonParser writes bundled data to the device on the first run.
/// </summary>
public enum ReserializeSettings {
    ReserializeWithProvidedFilename,
    AddDigitsToFileName,
    EncryptWhenReserializing
}
