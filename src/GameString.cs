using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the game by key, in the language of Property.LanguageIndex. The texts are MessageData
/// tables under Resources: "Message/MessageKey" lists the keys, and "Message/Message_" plus the
/// language suffix (MessageData.GetCurrentSuffix) holds the texts in the same order. A text that
/// a language lacks comes from the Japanese table.
/// </summary>
public static class GameString
{
	private const string KEY_PATH = "Message/MessageKey";
	private const string TEXT_PATH = "Message/Message_";

	private static Dictionary<string, int> s_KeyIndex;
	private static Dictionary<MessageData.LANGUAGE, MessageData> s_Texts = new Dictionary<MessageData.LANGUAGE, MessageData>();

	/// <summary>
	/// The text of key. A missing key is logged unless logMissing is false, and gives the key
	/// itself when keyIfMissing is true, else an empty string.
	/// </summary>
	public static string GetString(string key, bool logMissing = true, bool keyIfMissing = false)
	{
		string text;
		if (key != null && TryGetText(key, Property.LanguageIndex, out text))
		{
			return text;
		}
		if (key != null && Property.LanguageIndex != MessageData.LANGUAGE.JAPAN && TryGetText(key, MessageData.LANGUAGE.JAPAN, out text))
		{
			return text;
		}
		if (logMissing)
		{
			Debug.LogWarning("GameString: no text for key " + key);
		}
		return keyIfMissing && key != null ? key : string.Empty;
	}

	private static bool TryGetText(string key, MessageData.LANGUAGE language, out string text)
	{
		text = null;
		int index;
		if (!GetKeyIndex().TryGetValue(key, out index))
		{
			return false;
		}
		MessageData texts = GetTexts(language);
		if (texts == null || texts.data == null || index >= texts.data.Count || texts.data[index] == null)
		{
			return false;
		}
		text = texts.GetString(index);
		return true;
	}

	// Tables are kept once loaded; one that is not there yet is looked for again on the next call.
	private static Dictionary<string, int> GetKeyIndex()
	{
		if (s_KeyIndex != null)
		{
			return s_KeyIndex;
		}
		Dictionary<string, int> keyIndex = new Dictionary<string, int>();
		MessageData keys = Resources.Load(KEY_PATH) as MessageData;
		if (keys == null || keys.data == null)
		{
			return keyIndex;
		}
		for (int i = 0; i < keys.data.Count; i++)
		{
			// The first of two equal keys wins.
			if (keys.data[i] != null && !keyIndex.ContainsKey(keys.data[i]))
			{
				keyIndex.Add(keys.data[i], i);
			}
		}
		s_KeyIndex = keyIndex;
		return s_KeyIndex;
	}

	private static MessageData GetTexts(MessageData.LANGUAGE language)
	{
		MessageData texts;
		if (!s_Texts.TryGetValue(language, out texts) || texts == null)
		{
			texts = Resources.Load(TEXT_PATH + MessageData.GetCurrentSuffix(language)) as MessageData;
			if (texts != null)
			{
				s_Texts[language] = texts;
			}
		}
		return texts;
	}
}
