using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

/// <summary>
/// JSON encoding and the AES encryption of the web protocol, shared with the server.
/// </summary>
public static class Encoder
{
    // AES-256 key of the protocol; each message carries its own random IV in front of the cipher text.
    private static readonly byte[] _key = Encoding.UTF8.GetBytes("web-protocol-aes-256-shared-key!");

    public static string JsonEncode(Hashtable data)
    {
        return JsonSerializer.Serialize(data);
    }

    public static string AES_encrypt(string text)
    {
        using(Aes aes = Aes.Create())
        {
            aes.Key = _key;
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
            byte[] result = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(result, 0);
            cipher.CopyTo(result, aes.IV.Length);
            return Convert.ToBase64String(result);
        }
    }

    /// <summary>
    /// Null where the text can't be decrypted.
    /// </summary>
    public static string AES_decrypt(string base64)
    {
        try
        {
            byte[] data = Convert.FromBase64String(base64);
            using(Aes aes = Aes.Create())
            {
                aes.Key = _key;
                byte[] iv = data[..aes.IV.Length];
                return Encoding.UTF8.GetString(aes.DecryptCbc(data[aes.IV.Length..], iv));
            }
        }
        catch(Exception e) when(e is FormatException || e is CryptographicException || e is ArgumentException)
        {
            return null;
        }
    }
}
