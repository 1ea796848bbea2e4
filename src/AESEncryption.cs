/*
 * Opens the downloaded model bundles. A bundle is sent AES-128 encrypted (CBC mode, PKCS7
 * padding); the key is the 16 UTF-8 bytes of CommData.key and the IV is the same 16 bytes.
 * AESDecrypt returns the plain bundle bytes, or null (with an error logged) when there is no data,
 * no 16-byte key, or the data does not decrypt with it.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class AESEncryption
{
    public static byte[] AESDecrypt(byte[] data, string key)
    {
        byte[] keyBytes = key == null ? null : Encoding.UTF8.GetBytes(key);
        if (keyBytes == null || keyBytes.Length != 16 || data == null)
        {
            Debug.LogError(data == null ? "AESDecrypt: no data" : "AESDecrypt: no 16-byte bundle key (Assets/StreamingAssets/bundle.key)");
            return null;
        }
        using (Aes aes = Aes.Create())
        {
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = keyBytes;
            aes.IV = keyBytes;
            try
            {
                using (ICryptoTransform dec = aes.CreateDecryptor())
                    return dec.TransformFinalBlock(data, 0, data.Length);
            }
            catch (CryptographicException e)
            {
                Debug.LogError("AESDecrypt: " + e.Message);
                return null;
            }
        }
    }
}
