/*
 * Activates its GameObject each frame while the static m_FishStatus is ESCAPE; every instance
 * reads that same shared status.
 */
using UnityEngine;

public class TargetFishManager : MonoBehaviour 
{
	public enum FishStatus{
		NONE = -1,
		ESCAPE,
	}

	public static FishStatus m_FishStatus;

	void Update () 
	{
		FishStatus state = m_FishStatus;

		switch(state)
		{
		case FishStatus.ESCAPE:
			Escape();
			break;
		}
	}

	public void SetState()
	{

	}

	private void Escape()
	{
		gameObject.SetActive(true);
	}
}
