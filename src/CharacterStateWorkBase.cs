using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the jobs the cat controller hands out: the cat is counted as working while the state
/// runs (CatController.BeginWork / EndWork) and goes back to walking when WorkRoutine ends.
/// </summary>
public class CharacterStateWorkBase : CharacterStateBase
{
	private bool m_Working;
	private Renderer[] m_HiddenRenderers;

	public CharacterStateWorkBase(Character chara, CharacterAnimeManager anime, CharacterState state)
		: base(chara, anime, state, CharacterStateType.Work)
	{
	}

	// Counted from the first step on: a cat resumed while the island loads stays in the wait box
	// until the free cats are made.
	public override IEnumerator Routine(object param_, bool resumed)
	{
		if (State != CharacterState.Purchase)
		{
			CatController.BeginWork(character, State, param_, resumed);
		}
		m_Working = true;
		IEnumerator work = WorkRoutine(param_, resumed);
		while (work.MoveNext())
		{
			yield return work.Current;
		}
	}

	protected virtual IEnumerator WorkRoutine(object param_, bool resumed)
	{
		yield break;
	}

	public override void OnFinished()
	{
		SetVisible(true);
		SetRotate(0f);
		RestoreShadow();
		if (m_Working)
		{
			m_Working = false;
			CatController.EndWork(character, State);
		}
	}

	/// <summary>Shows or hides the cat (while a building shows it at work).</summary>
	protected void SetVisible(bool visible)
	{
		if (!visible)
		{
			if (m_HiddenRenderers == null)
			{
				m_HiddenRenderers = character.GetComponentsInChildren<Renderer>();
				foreach (var renderer in m_HiddenRenderers)
				{
					renderer.enabled = false;
				}
			}
			return;
		}
		if (m_HiddenRenderers != null)
		{
			foreach (var renderer in m_HiddenRenderers)
			{
				if (renderer != null)
				{
					renderer.enabled = true;
				}
			}
			m_HiddenRenderers = null;
		}
	}

	/// <summary>Goes over the map to the cell beside the thing at target and faces it.</summary>
	protected void GotoBeside(Vector3 target, bool run)
	{
		RunAsyncAndBlockedResume(_GotoBeside(target, run));
	}

	private IEnumerator _GotoBeside(Vector3 target, bool run)
	{
		List<Vector3> path = FindMapPath(GetPosition(), target);
		if (path.Count > 0)
		{
			GotoMapPath(path.ToArray(), run, true);
			yield return null;
		}
		SetLookDirection(target);
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	/// <summary>Where the cat stands for the thing at p (a map object sits on its cell's tile point).</summary>
	protected static Vector3 GetStandPosition(Vector3 p)
	{
		var map = MapController.sInstance;
		if (map == null)
		{
			return NormalizePosition(p);
		}
		return map.GetCharaWalkPositionByCoord(map.Position2NearCoord(p + new Vector3(-2f, 0f, 0f)));
	}

	/// <summary>Plays the work animation count times, or until an abort is asked for.</summary>
	protected void PlayWork(CharaAnime anime, int count = 1)
	{
		PlayAnimeAsync(anime, count, true);
	}

	/// <summary>Goes to the object and works on it until it is gone (or an abort is asked for), then rejoices.</summary>
	protected IEnumerator WorkUntilGone(GameObject target, CharaAnime anime)
	{
		if (!IsAlive(target))
		{
			yield break;
		}
		GotoBeside(target.transform.localPosition, true);
		yield return null;
		while (IsAlive(target) && !RequestingAbort())
		{
			PlayWork(anime);
			yield return null;
		}
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.Glad, 2);
			yield return null;
		}
	}

	/// <summary>True while the object still stands on the map.</summary>
	protected static bool IsAlive(GameObject target)
	{
		return target != null && target.activeInHierarchy;
	}
}
