using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The format of the game's encrypted save files: AES with a key derived from the key string, the random IV
/// written before the cipher text, all in base64.
/// </summary>
public static class OREncryption {
    static byte[] DeriveKey(string key) {
        return SHA256.HashData(Encoding.UTF8.GetBytes(key));
    }

    public static string EncryptText(string text, string key) {
        using (var aes = Aes.Create()) {
            aes.Key = DeriveKey(key);
            aes.GenerateIV();
            var plain = Encoding.UTF8.GetBytes(text);
            var cipher = aes.EncryptCbc(plain, aes.IV);
            var output = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(output, 0);
            cipher.CopyTo(output, aes.IV.Length);
            return Convert.ToBase64String(output);
        }
    }

    public static string DecryptText(string text, string key) {
        var input = Convert.FromBase64String(text);
        using (var aes = Aes.Create()) {
            aes.Key = DeriveKey(key);
            var iv = new byte[aes.BlockSize / 8];
            Array.Copy(input, iv, iv.Length);
            var plain = aes.DecryptCbc(new ReadOnlySpan<byte>(input, iv.Length, input.Length - iv.Length), iv);
            return Encoding.UTF8.GetString(plain);
        }
    }
}
