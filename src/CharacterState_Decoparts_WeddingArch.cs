using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character walking through the wedding arch: under it a heart rises on its side, the
/// bell rings and the cat bows, then it walks on out.
/// </summary>
public class CharacterState_Decoparts_WeddingArch : CharacterState_DecopartsBase
{
	private WeddingArch.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_WeddingArch(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_WeddingArch)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if (decoparts != null)
		{
			((WeddingArch)decoparts).ForceStopBellAction();
		}
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		// The points come on the map already.
		m_Param = (WeddingArch.RoutineParam)param_;
		WeddingArch arch = (WeddingArch)decoparts;

		GotoWalkLinerNoNormalize(m_Param.thresholdPoint);
		yield return null;

		// Under the arch.
		playing = true;
		if (m_Param.isLeft)
		{
			arch.RequestLeftHeartAnimation();
		}
		else
		{
			arch.RequestRightHeartAnimation();
		}
		arch.StartBellAction();
		character.SetFront();
		animeManager.UpdateImage();
		PlayAnimeAsync(CharaAnime.BrideBow, false);
		yield return null;
		playing = false;

		GotoWalkLinerNoNormalize(m_Param.exitPoint);
		yield return null;
		SetNormalizePosition();
		_Finish();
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
		((WeddingArch)decoparts).Finish(m_Param.index, m_Param.useMask);
	}
}
