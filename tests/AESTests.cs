/*
 * Checks that AES round trips return exactly the input: text with the shared key and with Key, raw
 * bytes, and zlib-compressed bytes that Decrypt(..., true) inflates back to text.
 */
using System;
using System.Text;
using Ionic.Zlib;
using Xunit;

public class AESTests
{
    private const string Key = "0123456789abcdef0123456789abcdef";

    [Fact]
    public void TextComesBackWithoutTrailingBytes()
    {
        // The kana take three UTF-8 bytes each, so the byte count and the character count differ.
        string text = "ねこ island {\"money\":120}";
        Assert.Equal(text, AES.DecryptSharedKey(AES.Encrypt(text)));
        Assert.Equal(text, AES.Decrypt(AES.Encrypt(text, Key), Key));
    }

    [Fact]
    public void BytesComeBackWithTheirOwnLength()
    {
        byte[] data = Encoding.UTF8.GetBytes("save data");
        Assert.Equal(data, AES.Decrypt(AES.Encrypt(data, Key), Key));
    }

    [Fact]
    public void CompressedTextIsInflatedAfterDecrypting()
    {
        string text = "{\"items\":[1,2,3],\"name\":\"たま\"}";
        byte[] packed = ZlibStream.CompressBuffer(Encoding.UTF8.GetBytes(text));
        string cipher = Convert.ToBase64String(AES.Encrypt(packed, Key));
        Assert.Equal(text, AES.Decrypt(cipher, Key, true));
    }
}
