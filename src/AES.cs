/*
 * Encrypts and decrypts data with Rijndael in CBC mode, a 256-bit key size, a 256-bit block size
 * and PKCS7 padding. The key comes from the UTF-8 bytes of a caller string or of m_SharedKey, and
 * the IV always comes from m_SharedIV. The string overloads wrap ciphertext in Base64, and
 * Encrypt(string) pairs with DecryptSharedKey or Decrypt(string, ...). The byte-array overloads
 * pair only with each other. Each method builds its own cipher object, so the two static strings
 * are the only shared state.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Ionic.Zlib;

public class AES
{
    /// <summary>
    /// Used when Encrypt(string) gets a null or empty ckey, and always by DecryptSharedKey; its
    /// UTF-8 bytes become the key as they are.
    /// </summary>
    private static string m_SharedKey = "REPLACE_WITH_32_CHAR_SHARED_KEY!";
    /// <summary>
    /// Every method uses this as the IV, so its UTF-8 bytes must number 32 to match the 256-bit
    /// block size.
    /// </summary>
    private static string m_SharedIV = "REPLACE_WITH_32_CHAR_SHARED_IV!!";
    /// <summary>
    /// Returns Base64 text, and a null or empty ckey falls back to m_SharedKey. Example: a 5-byte
    /// UTF-8 message pads to one 32-byte block, which encodes to 44 Base64 characters.
    /// </summary>
    public static string Encrypt(string baseString, string ckey = "")
    {
        string message = baseString;
        RijndaelManaged encryptor = new RijndaelManaged();
        encryptor.Padding = PaddingMode.PKCS7;
        encryptor.Mode = CipherMode.CBC;
        encryptor.KeySize = 256;
        encryptor.BlockSize = 256;
        byte[] convertedBytes;
        byte[] encryptedBytes;
        byte[] key = new byte[0];
        byte[] iv = new byte[0];
        if (String.IsNullOrEmpty(ckey))
        {
            ckey = m_SharedKey;
        }
        key = System.Text.Encoding.UTF8.GetBytes(ckey);
        iv = System.Text.Encoding.UTF8.GetBytes(m_SharedIV);

        ICryptoTransform encryptorTransform = encryptor.CreateEncryptor(key, iv);
        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptorTransform, CryptoStreamMode.Write);
        convertedBytes = System.Text.Encoding.UTF8.GetBytes(message);
        cryptoStream.Write(convertedBytes, 0, convertedBytes.Length);
        // Writes the padded last block; calling ToArray before this would return the data without
        // that block.
        cryptoStream.FlushFinalBlock();
        encryptedBytes = memoryStream.ToArray();
        return Convert.ToBase64String(encryptedBytes);
    }

    /// <summary>
    /// Reverses Encrypt(string) in this order: Base64-decode, decrypt with the key string and the
    /// shared IV, optionally decompress, then UTF-8 decode. Bad Base64 throws FormatException
    /// before any decryption starts.
    /// </summary>
    private static string DecryptInner(string baseString, string keyHash, bool withGzDecompress = false)
    {
        string key = keyHash;
        string message = baseString;
        RijndaelManaged encryptor = new RijndaelManaged();
        encryptor.Padding = PaddingMode.PKCS7;
        encryptor.Mode = CipherMode.CBC;
        encryptor.KeySize = 256;
        encryptor.BlockSize = 256;
        byte[] _key = new byte[0];
        byte[] _iv = new byte[0];

        _key = System.Text.Encoding.UTF8.GetBytes(key);
        _iv = System.Text.Encoding.UTF8.GetBytes(m_SharedIV);

        ICryptoTransform encryptorTransform = encryptor.CreateDecryptor(_key, _iv);
        byte[] convertedBytes = Convert.FromBase64String(message);
        // Plaintext with its padding removed is never longer than the ciphertext, so this size is
        // enough, and the resize trims it to the count Read returns.
        byte[] origin_byte_arr = new byte[convertedBytes.Length];
        MemoryStream memoryStream = new MemoryStream(convertedBytes);
        CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptorTransform, CryptoStreamMode.Read);

        Array.Resize(ref origin_byte_arr, cryptoStream.Read(origin_byte_arr, 0, origin_byte_arr.Length));

        // Decompression runs on the decrypted bytes, so this flag fits only data that was
        // compressed before it was encrypted.
        if (withGzDecompress)
        {
            origin_byte_arr = GzDecompress(origin_byte_arr);
        }
        return System.Text.Encoding.UTF8.GetString(origin_byte_arr);
    }

    public static string DecryptSharedKey(string baseString, bool withGzDecompress = false)
    {
        return DecryptInner(baseString, m_SharedKey, withGzDecompress);
    }

    public static string Decrypt(string baseString, string keyHash, bool withGzDecompress = false)
    {
        return DecryptInner(baseString, keyHash, withGzDecompress);
    }

    /// <summary>
    /// Expects zlib-format input, because it is read through Ionic.Zlib's ZlibStream.
    /// </summary>
    public static byte[] GzDecompress(byte[] gzEncrypted)
    {
        byte[] origin_bytes_arr = ZlibStream.UncompressBuffer(gzEncrypted);
        return origin_bytes_arr;
    }

    /// <summary>
    /// Byte-array form with no Base64 step and no fallback to the shared key, so ckey must be
    /// supplied; its output is read back by Decrypt(byte[], string).
    /// </summary>
    public static byte[] Encrypt(byte[] baseBytes, string ckey)
    {
        RijndaelManaged encryptor = new RijndaelManaged();
        encryptor.Padding = PaddingMode.PKCS7;
        encryptor.Mode = CipherMode.CBC;
        encryptor.KeySize = 256;
        encryptor.BlockSize = 256;
        byte[] _key = System.Text.Encoding.UTF8.GetBytes(ckey);
        byte[] _iv = System.Text.Encoding.UTF8.GetBytes(m_SharedIV);

        ICryptoTransform encryptorTransform = encryptor.CreateEncryptor(_key, _iv);
        byte[] encryptedBytes;

        using (MemoryStream memoryStream = new MemoryStream())
        {
            using(CryptoStream crypStream = new CryptoStream(memoryStream, encryptorTransform, CryptoStreamMode.Write))
            {
                crypStream.Write(baseBytes, 0, baseBytes.Length);
                crypStream.FlushFinalBlock();
                // Read after FlushFinalBlock and inside the using blocks, while memoryStream still
                // holds the complete ciphertext.
                encryptedBytes = memoryStream.ToArray();
            }
        }


        return encryptedBytes;
    }

    public static byte[] Decrypt(byte[] encryptedBytes, string cKey)
    {
        RijndaelManaged encryptor = new RijndaelManaged();
        encryptor.Padding = PaddingMode.PKCS7;
        encryptor.Mode = CipherMode.CBC;
        encryptor.KeySize = 256;
        encryptor.BlockSize = 256;
        byte[] _key = System.Text.Encoding.UTF8.GetBytes(cKey);
        byte[] _iv = System.Text.Encoding.UTF8.GetBytes(m_SharedIV);

        ICryptoTransform decryptor = encryptor.CreateDecryptor(_key, _iv);
        byte[] decryptedBytes = new byte[encryptedBytes.Length];

        using(MemoryStream memoryStream = new MemoryStream(encryptedBytes))
        {
            using(CryptoStream crypStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
            {
                // Shrinks the ciphertext-sized buffer to the number of plaintext bytes Read
                // reports.
                Array.Resize(ref decryptedBytes, crypStream.Read(decryptedBytes, 0, decryptedBytes.Length));
            }
        }
        return decryptedBytes;
    }
}
