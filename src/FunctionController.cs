using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which of the game's functions are unlocked. The server's function notes release them; an
/// unlocked function is kept in PlayerPrefs. Older versions kept one flag per function
/// ("Function" + name), which HasPrefsAccessorFunction still reads so that such a function can be
/// taken over as unlocked.
/// </summary>
public class FunctionController : EL_Singleton<FunctionController>
{
	private const string KEY_UNLOCKED = "UnlockedFunctions";
	private const string KEY_PREFS_FUNCTION = "Function";
	private const string API_FUNCTION_NOTE = "/function/note";

	private HashSet<FunctionType> m_UnlockedFunctions = new HashSet<FunctionType>();

	public static FunctionController I
	{
		get { return GetInstance(); }
	}

	protected override void Initialize()
	{
		Load();
	}

	public bool IsFunctionUnlocked(FunctionType type)
	{
		return type == FunctionType.NONE || m_UnlockedFunctions.Contains(type);
	}

	public bool HasPrefsAccessorFunction(FunctionType type)
	{
		return type != FunctionType.NONE && PlayerPrefs.GetInt(KEY_PREFS_FUNCTION + type, 0) != 0;
	}

	public void AddUnlockedFunction(FunctionType type)
	{
		if (type == FunctionType.NONE || !m_UnlockedFunctions.Add(type))
		{
			return;
		}
		Save();
	}

	/// <summary>
	/// On the player's own island: the unlocked functions are read again, the islands' objects are
	/// told, and the server is asked for newly released functions.
	/// </summary>
	public void OnSaveDataLoaded()
	{
		Load();
		NotifyFunctionLoaded();
		RequestFunctionNote();
	}

	/// <summary>
	/// On a friend's island only the explorer's place follows the released functions.
	/// </summary>
	public void OnFriendSaveDataLoaded()
	{
		if (ExplorerController.sInstance != null)
		{
			ExplorerController.sInstance.OnFriendFunctionInfoLoaded();
		}
	}

	private void NotifyFunctionLoaded()
	{
		if (GameController.sInstance != null && GameController.sInstance.m_ItemList != null)
		{
			GameController.sInstance.m_ItemList.OnFunctionInfoLoaded();
		}
		if (ExplorerController.sInstance != null)
		{
			ExplorerController.sInstance.OnFunctionInfoLoaded();
		}
		// The tram of the second island stands on the first island.
		if (MapController.sInstance != null && PlayerController.sInstance != null && PlayerController.sInstance.IsFirstMap())
		{
			MapController.sInstance.OnFunctionLoaded();
		}
	}

	private void RequestFunctionNote()
	{
		Singleton<HTTPRequest2>.I.RequestAPI<FunctionNoteRecvModel>(API_FUNCTION_NOTE,
			new APISuccess<FunctionNoteRecvModel>(delegate(FunctionNoteRecvModel result)
			{
				if (SetFunctionNote(result))
				{
					NotifyFunctionLoaded();
				}
			}),
			delegate
			{
				Debug.Log("FunctionController: function note not received");
			},
			null,
			false);
	}

	/// <summary>
	/// Unlocks the functions the notes release; true when one was newly unlocked. A function is
	/// never locked again.
	/// </summary>
	private bool SetFunctionNote(FunctionNoteRecvModel note)
	{
		if (note == null || note.elements == null)
		{
			return false;
		}
		bool added = false;
		foreach (FunctionNoteElementModel element in note.elements)
		{
			if (element == null || !element.isEnable || string.IsNullOrEmpty(element.functionKey)
			||	!Enum.IsDefined(typeof(FunctionType), element.functionKey))
			{
				continue;
			}
			FunctionType type = (FunctionType)Enum.Parse(typeof(FunctionType), element.functionKey);
			if (!IsFunctionUnlocked(type))
			{
				AddUnlockedFunction(type);
				added = true;
			}
		}
		return added;
	}

	private void Load()
	{
		m_UnlockedFunctions.Clear();
		foreach (string name in PlayerPrefs.GetString(KEY_UNLOCKED, string.Empty).Split(','))
		{
			if (name.Length > 0 && Enum.IsDefined(typeof(FunctionType), name))
			{
				m_UnlockedFunctions.Add((FunctionType)Enum.Parse(typeof(FunctionType), name));
			}
		}
	}

	private void Save()
	{
		List<string> names = new List<string>();
		foreach (FunctionType type in m_UnlockedFunctions)
		{
			names.Add(type.ToString());
		}
		PlayerPrefs.SetString(KEY_UNLOCKED, string.Join(",", names.ToArray()));
	}
}
