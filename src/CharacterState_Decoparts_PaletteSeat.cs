using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character on the palette: it sits in its colour well, leaves its colour in the
/// paint puddle at the centre, and slips on the puddle once colours have mixed there.
/// </summary>
public class CharacterState_Decoparts_PaletteSeat : CharacterState_DecopartsBase
{
	/// <summary>Colours of the puddle; each entry point brings one.</summary>
	private const int COLOR_COUNT = 3;

	private PaletteSeat.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_PaletteSeat(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_PaletteSeat)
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
		// The points come on the map already.
		m_Param = (PaletteSeat.RoutineParam)param_;
		PaletteSeat seat = (PaletteSeat)decoparts;
		int colorIndex = _EntryIndex(m_Param.useFlag) % COLOR_COUNT;

		GotoWalkLinerNoNormalize(m_Param.middlePoint);
		yield return null;
		GotoWalkLinerNoNormalize(m_Param.actionPoint);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}

		// Sits in its colour well.
		playing = true;
		SetLookDirectionLR(m_Param.centerPoint);
		PlayAnimeAsync(CharaAnime.Sitdown);
		yield return null;
		HideShadow();
		PlayLoop(CharaAnime.Sit);
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minSitTime, m_Param.maxSitTime));
		yield return null;
		RestoreShadow();
		PlayAnimeAsync(CharaAnime.Situp);
		yield return null;

		if (RequestingAbort())
		{
			playing = false;
			_Finish();
			GotoRunningOrWalkNoNormalizeIfAbort(m_Param.entryPoint);
			yield return null;
			yield break;
		}

		// Steps into the puddle with paint on its paws.
		GotoWalkLinerNoNormalize(m_Param.centerPoint);
		yield return null;
		seat.SetPaint(colorIndex);
		PlayAnimeAsync(CharaAnime.PaintNonBlush);
		yield return null;

		if (seat.GetMixedColorCount() >= 2)
		{
			// The mixed paint is slippery: it skids off and tumbles.
			GotoRunningLinerNoNormalize(m_Param.tumblePoint, false);
			yield return null;
			GotoTumbleLiner(m_Param.slipPoint);
			yield return null;
			PlayAnimeAsync(CharaAnime.Surprise, false);
			yield return null;
			playing = false;
			_Finish();
			GotoWalkLinerNoNormalize(m_Param.exitPoint);
			yield return null;
		}
		else
		{
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
			playing = false;
			_Finish();
			GotoWalkLinerNoNormalize(m_Param.middlePoint);
			yield return null;
			GotoRunningOrWalkNoNormalizeIfAbort(m_Param.entryPoint);
			yield return null;
		}
	}

	private static int _EntryIndex(int useFlag)
	{
		int index = 0;
		while (useFlag > 1)
		{
			useFlag >>= 1;
			index++;
		}
		return index;
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((PaletteSeat)decoparts).Finish(m_Param.useFlag);
	}
}
