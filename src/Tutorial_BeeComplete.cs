/*
 * Holds one empty step, and IsAbort always returns true.
 */
using UnityEngine;

/// <summary>
/// ミツバチ成体化再チュートリアル
/// </summary>
public class Tutorial_BeeComplete : TutorialBase2<Tutorial_BeeComplete>
{
	public void DUMMY()
	{
	}

	public override bool IsAbort()
	{
		return true;
	}

	private enum StateList : int
	{
		DUMMY,
	}
}
