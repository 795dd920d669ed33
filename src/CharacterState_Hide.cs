/*
 * Turns off every renderer under the cat when the routine starts and keeps them off until an abort
 * is requested. OnFinished then turns back on those that still exist.
 */
using System.Collections;
using UnityEngine;

/// <summary>The cat is not shown (nor stands in the way) until asked to do something else.</summary>
public class CharacterState_Hide : CharacterStateBase
{
	private Renderer[] m_Renderers;

	public CharacterState_Hide(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Hide, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		m_Renderers = character.GetComponentsInChildren<Renderer>();
		foreach (var renderer in m_Renderers)
		{
			renderer.enabled = false;
		}
		while (!RequestingAbort())
		{
			yield return null;
		}
	}

	public override void OnFinished()
	{
		if (m_Renderers == null)
		{
			return;
		}
		foreach (var renderer in m_Renderers)
		{
			if (renderer != null)
			{
				renderer.enabled = true;
			}
		}
		// Once this is cleared, a second OnFinished call returns early.
		m_Renderers = null;
	}
}
