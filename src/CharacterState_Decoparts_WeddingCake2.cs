/*
 * Jumps a character onto its cake tier and faces it left or right toward lookPoint. A roll from 0
 * to 99 picks what it does: below sleepPro it dozes, below sleepPro plus gladPro it sits and
 * cheers, and otherwise it just sits, each for a random time. It then jumps back to the entry
 * point, restores its shadow and normalizes its position. The cake is released once through
 * _Finish.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character sitting on a tier of the wedding cake, looking at the couple's spot: it
/// dozes, cheers with a heart, or just sits for a while.
/// </summary>
public class CharacterState_Decoparts_WeddingCake2 : CharacterState_DecopartsBase
{
	private WeddingCake2.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_WeddingCake2(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_WeddingCake2)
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
		m_Param = (WeddingCake2.RoutineParam)param_;
		WeddingCake2 cake = (WeddingCake2)decoparts;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;
		Vector3 lookPos = basePos + m_Param.lookPoint;

		HideShadow();
		PlayJumpMotionAsync(actionPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		playing = true;
		SetLookDirectionLR(lookPos);

		float time = Random.Range(m_Param.minActionTime, m_Param.maxActionTime);
		// With sleepPro 20 and gladPro 30, rolls 0 to 19 doze, 20 to 49 cheer and 50 to 99 only
		// sit, so both values act as percentages.
		int roll = Random.Range(0, 100);
		if (roll < m_Param.sleepPro)
		{
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			PlayLoop(CharaAnime.Sleeping);
			WaitForSecondWithRequestingAbort(time);
			yield return null;
			PlayAnimeAsync(CharaAnime.SleepEnd, false);
			yield return null;
		}
		else
		{
			PlayAnimeAsync(CharaAnime.Sitdown, false);
			yield return null;
			PlayLoop(CharaAnime.Sit);
			if (roll < m_Param.sleepPro + m_Param.gladPro)
			{
				// Cheers the couple on now and then.
				float t = 0f;
				while (t < time && !RequestingAbort())
				{
					cake.RequestHeartAnimation(m_Param.index);
					PlayAnimeAsync(CharaAnime.GladMute, false);
					yield return null;
					PlayLoop(CharaAnime.Sit);
					WaitForSecondWithRequestingAbort(2f);
					yield return null;
					t += 3f;
				}
			}
			else
			{
				WaitForSecondWithRequestingAbort(time);
				yield return null;
			}
			PlayAnimeAsync(CharaAnime.Situp, false);
			yield return null;
		}
		playing = false;

		PlayJumpMotionAsync(entryPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		RestoreShadow();
		SetNormalizePosition();
		_Finish();
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((WeddingCake2)decoparts).Finish(m_Param.useMask);
	}
}
