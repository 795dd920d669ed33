using UnityEngine;

/// <summary>
/// The early game's set purchase: until the player has more fields than the island starts with,
/// a field is bought as a set of four (at four times the price) and placed one after another.
/// Once passed, it stays ended.
/// </summary>
public static class ForceDispositionManager
{
	/// <summary>Fields the first island starts with.</summary>
	private const int START_FIELD_COUNT = 4;

	private static bool s_Ended = false;

	public static bool IsEnded
	{
		get
		{
			if (!s_Ended && FieldCount() > START_FIELD_COUNT)
			{
				s_Ended = true;
			}
			return s_Ended;
		}
	}

	/// <summary>Looks at the loaded island once it is set up.</summary>
	public static void Apply()
	{
		s_Ended = IsEnded;
	}

	private static int FieldCount()
	{
		if (GameController.sInstance == null || GameController.sInstance.m_FieldBox == null)
		{
			return 0;
		}
		return GameController.sInstance.m_FieldBox.transform.childCount + PlayerController.GetCountInBox(ItemList.FIELD);
	}
}
