using UnityEngine;

/// <summary>
/// Rijndael 256 (AES.cs) text for the invitation links: the cipher goes into a URL, so its Base64
/// uses '-' and '_' and drops the padding.
/// </summary>
public static class Encryption
{
	/// <summary>
	/// The 32-character key, set by the player and the tests; empty: AES's shared key.
	/// </summary>
	public static string Key = string.Empty;

	public static string EncryptRJ256(string text)
	{
		string cipher = string.IsNullOrEmpty(Key) ? AES.Encrypt(text) : AES.Encrypt(text, Key);
		return cipher.TrimEnd('=').Replace('+', '-').Replace('/', '_');
	}

	public static string DecryptRJ256(string cipher)
	{
		string base64 = cipher.Trim().Replace('-', '+').Replace('_', '/');
		base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
		return string.IsNullOrEmpty(Key) ? AES.DecryptSharedKey(base64) : AES.Decrypt(base64, Key);
	}

	/// <summary>
	/// Logs the text, its cipher and what the cipher decrypts to.
	/// </summary>
	public static void EncryptionCheck(string text)
	{
		string cipher = EncryptRJ256(text);
		string plain = DecryptRJ256(cipher);
		Debug.Log("Encryption: " + text + " -> " + cipher + " -> " + plain + (plain == text ? " (ok)" : " (mismatch)"));
	}
}
