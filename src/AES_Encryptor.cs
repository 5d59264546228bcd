/*
 * Encrypts and decrypts byte arrays with RijndaelManaged in its default CBC mode with PKCS7
 * padding. The key string is turned into ASCII bytes, and the IV is a fixed 16-byte literal. The
 * public Encrypt and Decrypt check the key and IV, then hand off to the static byte helpers that
 * do the stream work. Any failure in either step is logged and becomes a null result. The string
 * helpers do the same round trip for text through a StreamWriter and StreamReader.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using SELVEVIK;
using UnityEngine;

public class AES_Encryptor : MonoBehaviour
{
    /// <summary>
    /// Static and readonly, so every instance sees the same value; used as a key, it must encode to
    /// 16, 24 or 32 ASCII bytes.
    /// </summary>
    public static readonly string ENCRYPTION_KEY = "YOUR_32_CHARACTER_ENCRYPTION_KEY";

    /// <summary>
    /// Returns null, with the cause only logged, when the key length is not accepted, the input is
    /// null or empty, or the padding check fails, as it does with a wrong key.
    /// </summary>
    public byte[] Decrypt(byte[] soup, string key)
    {
        byte[] value = null;
        try
        {
            // Sixteen ASCII characters give 16 bytes, which matches the 128-bit block size the IV
            // must have.
            byte[] IV = System.Text.Encoding.ASCII.GetBytes("1234567890123456");
            byte[] Key = System.Text.Encoding.ASCII.GetBytes(key);

            using (RijndaelManaged rijAlg = new RijndaelManaged())
            {
                // Assigning Key throws for any length other than 16, 24 or 32 bytes, so a bad key
                // fails here before any decryption.
                rijAlg.Key = Key;
                rijAlg.IV = IV;

                value = DecryptBytesFromBytes(soup, rijAlg.Key, rijAlg.IV);
            }
        }
        catch (Exception e)
        {
            Debug.LogFormat("Error: {0}", e.Message);
        }

        return value;
    }

    /// <summary>
    /// Uses the same IV as Decrypt, so its output only round-trips through Decrypt with the same
    /// key; returns null on any failure.
    /// </summary>
    public byte[] Encrypt(byte[] soup, string key)
    {
        byte[] value = null;
        try
        {
            byte[] IV = System.Text.Encoding.ASCII.GetBytes("1234567890123456");
            byte[] Key = System.Text.Encoding.ASCII.GetBytes(key);

            using (RijndaelManaged rijAlg = new RijndaelManaged())
            {
                rijAlg.Key = Key;
                rijAlg.IV = IV;

                value = EncryptBytesToBytes(soup, rijAlg.Key, rijAlg.IV);
            }
        }
        catch (Exception e)
        {
            Debug.LogFormat("Error: {0}", e.Message);
        }

        return value;
    }

    /// <summary>
    /// The StreamWriter encodes the text (UTF-8 by default) into the crypto stream; null or empty
    /// text throws.
    /// </summary>
    static byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV)
    {
        if (plainText == null || plainText.Length <= 0)
        {
            throw new ArgumentNullException("plainText");
        }

        if (Key == null || Key.Length == 0)
        {
            throw new ArgumentNullException("Key");
        }

        if (IV == null || IV.Length == 0)
        {
            throw new ArgumentNullException("IV");
        }

        byte[] encrypted;

        using (RijndaelManaged rijAlg = new RijndaelManaged())
        {
            rijAlg.Key = Key;
            rijAlg.IV = IV;

            ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                {
                    swEncrypt.Write(plainText);
                }

                // Disposing the writer closes the crypto stream, which writes the padded final
                // block, so the array is read only after that inner using ends.
                encrypted = msEncrypt.ToArray();
            }
        }

        return encrypted;
    }

    static byte[] EncryptBytesToBytes(byte[] data, byte[] Key, byte[] IV)
    {
        if (data == null || data.Length == 0)
        {
            throw new ArgumentNullException("plainText");
        }

        if (Key == null || Key.Length == 0)
        {
            throw new ArgumentNullException("Key");
        }

        if (IV == null || IV.Length == 0)
        {
            throw new ArgumentNullException("IV");
        }

        using (RijndaelManaged rijAlg = new RijndaelManaged())
        {
            rijAlg.Key = Key;
            rijAlg.IV = IV;

            ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    csEncrypt.Write(data, 0, data.Length);
                    // Without this, the padded last block stays in the transform, and ToArray,
                    // which runs before the CryptoStream is disposed, would return a short result.
                    csEncrypt.FlushFinalBlock();
                    return msEncrypt.ToArray();
                }
            }
        }
    }


    static string DecryptStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV)
    {
        if (cipherText == null || cipherText.Length == 0)
        {
            throw new ArgumentNullException("cipherText");
        }

        if (Key == null || Key.Length == 0)
        {
            throw new ArgumentNullException("Key");
        }

        if (IV == null || IV.Length == 0)
        {
            throw new ArgumentNullException("IV");
        }

        string plaintext = null;
        using (RijndaelManaged rijAlg = new RijndaelManaged())
        {
            rijAlg.Key = Key;
            rijAlg.IV = IV;

            ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
            {
                plaintext = srDecrypt.ReadToEnd();
            }
        }

        return plaintext;
    }

    static byte[] DecryptBytesFromBytes(byte[] data, byte[] Key, byte[] IV)
    {
        if (data == null || data.Length == 0)
        {
            throw new ArgumentNullException("cipherText");
        }

        if (Key == null || Key.Length == 0)
        {
            throw new ArgumentNullException("Key");
        }

        if (IV == null || IV.Length == 0)
        {
            throw new ArgumentNullException("IV");
        }

        using (RijndaelManaged rijAlg = new RijndaelManaged())
        {
            rijAlg.Key = Key;
            rijAlg.IV = IV;

            ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

            using (MemoryStream msDecrypt = new MemoryStream(data))
            using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
            {
                // Removing padding only shrinks the data, so the plaintext never exceeds the
                // ciphertext length and this buffer is always large enough.
                var value = new byte[data.Length];
                
                // Reads until the stream ends: a single Read may return only part of the data.
                var bytesRead = csDecrypt.ReadAtLeast(value, data.Length, false);

                // Example: a 32-byte ciphertext of a 20-byte plaintext reads 20 bytes, and the 12
                // unused zero bytes are dropped.
                return value.Take(bytesRead).ToArray();
            }
        }
    }
}
