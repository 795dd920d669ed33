using UnityEngine;

/// <summary>
/// Typed access to the values the game keeps in PlayerPrefs.
/// </summary>
public static class PrefsAccessor
{
	private const string KEY_FIRST_ACTIVE = "FirstActive";
	private const string KEY_ADVANCED = "Advanced";
	private const string KEY_SAVING_DECO = "SavingDeco";
	private const string KEY_EASY_DRAW = "EasyDraw";
	private const string KEY_USE_BGM = "UseBGM";
	private const string KEY_USE_PUSH = "UsePush";
	private const string KEY_FINISH_TIME = "FinishTime";
	private const string KEY_ACCESSORY_VERSION = "AccessoryVersion";
	private const string KEY_MOVE_PANCAKE_FINISH = "MovePancakeFinish";
	private const string KEY_MOVE_BREAD_FINISH = "MoveBreadFinish";
	private const string KEY_MOVE_SANDWICH_FINISH = "MoveSandwichFinish";
	private const string KEY_BUTTERFLY_TERM = "ButterflyTerm";
	private const string KEY_BUTTERFLY_COUNT = "ButterflyCount";
	private const string KEY_FUNASSYI_MOLE_TERM = "FunassyiMoleTerm";
	private const string KEY_FUNASSYI_MOLE_COUNT = "FunassyiMoleCount";

	private static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	private static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	/// <summary>
	/// True until the first start has placed the island's starting objects.
	/// </summary>
	public static bool GetFirstActive()
	{
		return !GetBool(KEY_FIRST_ACTIVE, false);
	}

	/// <summary>
	/// True: the first start is done (also after save data came from the server).
	/// </summary>
	public static void SetFirstActive(bool done)
	{
		SetBool(KEY_FIRST_ACTIVE, done);
	}

	// The account has been moved to the advanced (transferable) login.
	public static void SetAdvanced(bool advanced)
	{
		SetBool(KEY_ADVANCED, advanced);
	}

	// Decorations are drawn from compressed atlases to save memory.
	public static bool GetSavingDeco()
	{
		return GetBool(KEY_SAVING_DECO, false);
	}

	// Fewer effects are drawn.
	public static bool GetEasyDraw()
	{
		return GetBool(KEY_EASY_DRAW, false);
	}

	public static bool GetUseBGM()
	{
		return GetBool(KEY_USE_BGM, true);
	}

	public static void SetUseBGM(bool use)
	{
		SetBool(KEY_USE_BGM, use);
	}

	public static bool GetUsePush()
	{
		return GetBool(KEY_USE_PUSH, true);
	}

	public static void SetUsePush(bool use)
	{
		SetBool(KEY_USE_PUSH, use);
	}

	/// <summary>
	/// Time the game was last left, as ticks in a string; empty when never stored.
	/// </summary>
	public static string GetFinishTime()
	{
		return PlayerPrefs.GetString(KEY_FINISH_TIME, string.Empty);
	}

	public static void SetFinishTime(string ticks)
	{
		PlayerPrefs.SetString(KEY_FINISH_TIME, ticks);
	}

	/// <summary>
	/// Last accessory release the player has been shown; 0 when none.
	/// </summary>
	public static int GetAccessoryVersion()
	{
		return PlayerPrefs.GetInt(KEY_ACCESSORY_VERSION, 0);
	}

	public static void SetAccessoryVersion(int version)
	{
		PlayerPrefs.SetInt(KEY_ACCESSORY_VERSION, version);
	}

	// The facility tutorials' speeches have been shown.
	public static bool GetMovePancakeFinish()
	{
		return GetBool(KEY_MOVE_PANCAKE_FINISH, false);
	}

	public static void SetMovePancakeFinish(bool finish)
	{
		SetBool(KEY_MOVE_PANCAKE_FINISH, finish);
	}

	public static bool GetMoveBreadFinish()
	{
		return GetBool(KEY_MOVE_BREAD_FINISH, false);
	}

	public static void SetMoveBreadFinish(bool finish)
	{
		SetBool(KEY_MOVE_BREAD_FINISH, finish);
	}

	public static bool GetMoveSandwichFinish()
	{
		return GetBool(KEY_MOVE_SANDWICH_FINISH, false);
	}

	public static void SetMoveSandwichFinish(bool finish)
	{
		SetBool(KEY_MOVE_SANDWICH_FINISH, finish);
	}

	/// <summary>
	/// Date and time slot the butterfly count belongs to, e.g. "20240101" + "2".
	/// </summary>
	public static string GetButterflyTerm()
	{
		return PlayerPrefs.GetString(KEY_BUTTERFLY_TERM, string.Empty);
	}

	public static void SetButterflyTerm(string date, string term)
	{
		PlayerPrefs.SetString(KEY_BUTTERFLY_TERM, date + term);
	}

	public static int GetButterflyCount()
	{
		return PlayerPrefs.GetInt(KEY_BUTTERFLY_COUNT, 0);
	}

	public static void SetButterflyCount(int count)
	{
		PlayerPrefs.SetInt(KEY_BUTTERFLY_COUNT, count);
	}

	/// <summary>
	/// Date and time slot the mole count belongs to, as for the butterflies.
	/// </summary>
	public static string GetFunassyiMoleTerm()
	{
		return PlayerPrefs.GetString(KEY_FUNASSYI_MOLE_TERM, string.Empty);
	}

	public static void SetFunassyiMoleTerm(string date, string term)
	{
		PlayerPrefs.SetString(KEY_FUNASSYI_MOLE_TERM, date + term);
	}

	public static int GetFunassyiMoleCount()
	{
		return PlayerPrefs.GetInt(KEY_FUNASSYI_MOLE_COUNT, 0);
	}

	public static void SetFunassyiMoleCount(int count)
	{
		PlayerPrefs.SetInt(KEY_FUNASSYI_MOLE_COUNT, count);
	}
}
