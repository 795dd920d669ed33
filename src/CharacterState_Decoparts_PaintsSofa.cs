using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character sitting on the paint-can sofa: the cap opens and paint splashes out while
/// it sits, and Finish puts the can back.
/// </summary>
public class CharacterState_Decoparts_PaintsSofa : CharacterState_DecopartsBase
{
	private PaintsSofa.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_PaintsSofa(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_PaintsSofa)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (PaintsSofa.RoutineParam)param_;
		PaintsSofa sofa = (PaintsSofa)decoparts;
		Vector3 basePosition = decoparts.transform.localPosition;
		Vector3 entryPosition = basePosition + m_Param.entryPoint;
		Vector3 sitPosition = basePosition + m_Param.actionPoint;
		Vector3 sitStartPosition = Vector3.Lerp(entryPosition, sitPosition, m_Param.actionStartTiming);

		GotoWalkLinerNoNormalize(sitStartPosition);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}

		// Turns its back to the seat and sits down.
		character.Direction = character.GetDirectionByVector(entryPosition - sitPosition);
		animeManager.UpdateImage();
		playing = true;
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPosition, m_Param.actionTime);
		yield return null;
		HideShadow();
		PlayLoop(CharaAnime.Sit);

		// The weight of the cat pops the cap: paint wells up and splashes.
		sofa.PlayOpenCapAnimation();
		sofa.PlayPaintsParticle();
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minSitTime, m_Param.maxSitTime));
		yield return null;

		RestoreShadow();
		PlayAnimeAndMoveAsync(CharaAnime.Situp, sitStartPosition, m_Param.situpTime);
		yield return null;
		playing = false;
		_Finish();
		GotoRunningOrWalkNoNormalizeIfAbort(entryPosition);
		yield return null;
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
		}
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((PaintsSofa)decoparts).Finish(m_Param.useFlag);
	}
}
