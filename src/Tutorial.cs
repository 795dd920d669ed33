using System;

/// <summary>
/// One tutorial of the game: its name (the one IsTutorialEnd asks for), the step class that runs
/// it (a TutorialBase2 named Tutorial_...), the island it runs on and when it starts: after
/// another tutorial has ended, once an item is unlocked, when a condition holds, or only when the
/// game calls it (ByCall). Also the kinds of speakers, popups, buildings and buttons the steps name.
/// </summary>
public class Tutorial
{
	/// <summary>Who speaks; each has its speech balloon and its text keys.</summary>
	public enum SpeechCatType
	{
		CAT,
		AKINDO,
		TAILOR,
		RED_EPRON_CAT,
		CUSTOMER_PATTERN006,
		CUSTOMER_PATTERN006_NO_IMG,
	}

	/// <summary>The popups over the island: a tree's, and a facility's panel.</summary>
	public enum PopupType
	{
		TREE,
		FACILITY,
	}

	public enum BuildingType
	{
		FACILITY,
	}

	public enum ButtonType
	{
		FACILITY_COOK,
	}

	public readonly string Name;
	public readonly string ClassName;
	public readonly MAP_TYPE Map;
	public readonly string After;
	public readonly ItemList UnlockItem;
	public readonly bool ByCall;
	/// <summary>The tutorial guides an order itself, so the order's items are not dragged meanwhile.</summary>
	public readonly bool IsOrder;
	private readonly Func<bool> m_Condition;

	public Tutorial(string name, string className, MAP_TYPE map, string after, ItemList unlockItem, Func<bool> condition = null, bool byCall = false, bool isOrder = false)
	{
		Name = name;
		ClassName = className;
		Map = map;
		After = after;
		UnlockItem = unlockItem;
		m_Condition = condition;
		ByCall = byCall;
		IsOrder = isOrder;
	}

	public Type StepType
	{
		get { return Type.GetType(ClassName); }
	}

	/// <summary>Whether the tutorial may start now on this island (its end is checked by the caller).</summary>
	public bool CanStart(MAP_TYPE map)
	{
		if (map != Map)
		{
			return false;
		}
		if (!string.IsNullOrEmpty(After) && !TutorialController.IsTutorialEnd(After))
		{
			return false;
		}
		if (UnlockItem != ItemList.NONE && !IsUnlockedItem(UnlockItem))
		{
			return false;
		}
		return m_Condition == null || m_Condition();
	}

	/// <summary>The item is in the shop for the player: its level is reached and its function unlocked.</summary>
	public static bool IsUnlockedItem(ItemList item)
	{
		ItemListParam.InnerClass param = GameController.GetItemParam(item);
		return param != null && param.IsUnlocked() && FunctionController.I.IsFunctionUnlocked(param.FunctionType);
	}

	/// <summary>
	/// The text key of a speech: the speaker's prefix and the speech's name or number, e.g.
	/// AKINDOSPEECH43, TAILORSPEECH1, CUSTOMERSPEECH2, SPEECH60.
	/// </summary>
	public static string GetSpeechKey(SpeechCatType type, string name)
	{
		switch (type)
		{
		case SpeechCatType.AKINDO:
			return "AKINDOSPEECH" + name;
		case SpeechCatType.TAILOR:
			return "TAILORSPEECH" + name;
		case SpeechCatType.CUSTOMER_PATTERN006:
		case SpeechCatType.CUSTOMER_PATTERN006_NO_IMG:
			return "CUSTOMERSPEECH" + name;
		}
		return "SPEECH" + name;
	}
}
