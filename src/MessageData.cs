/*
 * Holds one language's message strings by integer id, plus a suffix table ordered like the
 * LANGUAGE enum.
 */
using UnityEngine;
using System.Collections.Generic;


public class MessageData : DataClassBase
{
	/*
	 * Data list
	 * */

    public enum LANGUAGE : int 
    {
        JAPAN,
        ENGLISH,
        KOREAN,
        CHINESE,
        TAIWAN,
        MAX_NUM
    }

    /// <summary>
    /// Indexed by LANGUAGE value, so JAPAN gives "ja" and TAIWAN gives "tw".
    /// </summary>
    public static readonly string[] language_suffix = new string[]
    {
        "ja", "en", "kr", "ch", "tw"
    };

    public LANGUAGE language = LANGUAGE.JAPAN;
    public List<string> data = new List<string>();

    public static string GetCurrentSuffix(LANGUAGE lang = LANGUAGE.JAPAN)
    {
        return language_suffix[(int)lang];
    }

    public string GetString(int id)
    {
        // An id past the end of the list logs an error and returns an empty string.
        if (id >= data.Count)
        {

            Debug.LogError("Invalid Message Key:" + id);
            return string.Empty;
        }

        return data[id];
    }

}
