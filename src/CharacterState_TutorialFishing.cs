using System.Collections;
using UnityEngine;

/// <summary>
/// The cat of the fishing tutorial: it walks the spot's route to the fishing point, waits there,
/// and casts (float and line shown) when StartFishing is called.
/// </summary>
public class CharacterState_TutorialFishing : CharacterStateBase
{
	private TutorialFishingPoint m_Point;
	private bool m_StartFishing;

	public CharacterState_TutorialFishing(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.TutorialFishing, CharacterStateType.Work)
	{
		m_Point = param as TutorialFishingPoint;
	}

	/// <summary>Back to the start of the route, rod not cast.</summary>
	public void Reset()
	{
		m_StartFishing = false;
		if (m_Point != null && m_Point.Routes != null && m_Point.Routes.Length > 0)
		{
			SetPosition(m_Point.Routes[0]);
		}
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	public void StartFishing()
	{
		m_StartFishing = true;
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		if (m_Point == null)
		{
			yield break;
		}
		if (m_Point.Routes != null && m_Point.Routes.Length > 0)
		{
			SetPosition(m_Point.Routes[0]);
			GotoMapPath(m_Point.Routes, false, false);
			yield return null;
		}
		GotoWalkLinerNoNormalize(m_Point.fishingPoint);
		yield return null;
		character.SetFront();
		animeManager.PlayLoop(CharaAnime.Wait);
		while (!m_StartFishing && !RequestingAbort())
		{
			yield return null;
		}
		if (RequestingAbort())
		{
			yield break;
		}
		PlayAnimeAsync(CharaAnime.FishingStart, 1, false);
		yield return null;
		if (m_Point.fishingFloat != null)
		{
			m_Point.fishingFloat.gameObject.SetActive(true);
		}
		if (m_Point.line != null)
		{
			m_Point.line.gameObject.SetActive(true);
		}
		animeManager.PlayLoop(CharaAnime.FishingWait);
		while (!RequestingAbort())
		{
			yield return null;
		}
	}
}
