using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the sounds an object makes and plays one of them at random when asked.
/// </summary>
public class TapSound : MonoBehaviour
{
	[SerializeField]
	private List<SoundManager.SE> m_SEList = new List<SoundManager.SE>();

	/// <summary>Plays one of the sounds at random, starting it over if it already plays.</summary>
	public void PlayForceRandomSE()
	{
		if (m_SEList == null || m_SEList.Count == 0)
		{
			return;
		}
		SoundManager.SE se = m_SEList[Random.Range(0, m_SEList.Count)];
		EL_Singleton<SoundManager>.GetInstance().Play(se, SoundManager.ObjectManagerToSubIndex(GetComponent<ObjectManager>()));
	}
}
