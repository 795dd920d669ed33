/*
 * Static helpers for friend invitations. Builds an invite URL by appending the encrypted user id
 * to the request URL scheme, and reverses that by decrypting whatever follows the marker in a
 * scheme. Also reads, checks and clears a stored partner token in PlayerPrefs.
 */
using UnityEngine;
using System;

/// <summary>
/// LINEフレンド追加ロジック.
/// マッチングサービスが一度停止したため、主にLINEへのインストール処理.
/// </summary>
public class LINEMatching : MonoBehaviour
{
	public const string AppOpenURL = "http://links.example/r/h/";
	
	private const string PLAYER_PREFS_KEY_FOR_LOBBY_TOKEN = "lt";
	public string m_UserId;
	
	public static string GetInvitationUrl(string userId)
	{
		// The encrypted id is appended with no separator, so the scheme must already end where the
		// id belongs.
		var encryptedId = Encryption.EncryptRJ256 (userId);
		var urlScheme = HTTPRequest2.GetURLScheme ();
		return urlScheme + encryptedId;
	}
	
	public static string GetPartnerLineToken ()
	{
		// Unity returns an empty string when the key is missing.
		var val = PlayerPrefs.GetString (PLAYER_PREFS_KEY_FOR_LOBBY_TOKEN);
		return val;
	}
	
	public static void ClearPartnerLineToken ()
	{
		PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_FOR_LOBBY_TOKEN);
		// Saves right away so that the deletion persists.
		PlayerPrefs.Save ();
	}
	
	public static string GetUserIdInScheme (string scheme)
	{
		// A scheme without the marker holds no ID.
		var index = scheme.LastIndexOf ("k=lt&v=");
		if (index < 0) {
			return null;
		}
		// LastIndexOf uses the last marker, and everything after it is decrypted. Example:
		// "…k=lt&v=ABC" decrypts "ABC".
		var result = Encryption.DecryptRJ256 (scheme.Substring (index + "k=lt&v=".Length));
		return result;
	}
	
	public static bool CheckLineMatchingToken ()
	{
		// True only when a non-empty token is stored.
		return !string.IsNullOrEmpty (GetPartnerLineToken ());
	}

	/// <summary>
	///  状態に応じてボタンの処理を行う
	/// </summary>
	public static void ActionLineMatching ()
	{
	}
	
}
