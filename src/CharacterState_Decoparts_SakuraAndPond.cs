using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character at the cherry tree by the pond: it crosses the bridge, hops over the
/// stepping stones, or strolls under the blossoms, as its route says, and leaves by the route's exit.
/// </summary>
public class CharacterState_Decoparts_SakuraAndPond : CharacterState_DecopartsBase
{
	private SakuraAndPond.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_SakuraAndPond(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SakuraAndPond)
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
		m_Param = (SakuraAndPond.RoutineParam)param_;
		SakuraAndPond pond = (SakuraAndPond)decoparts;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 exitPos = basePos + m_Param.exitPoint;
		playing = true;

		switch ((SakuraAndPond.ActionType)m_Param.entryIndex)
		{
			case SakuraAndPond.ActionType.WALK_BRIDGE:
				// Over the bridge at a stroll.
				foreach (var point in m_Param.actionPoint)
				{
					GotoWalkLinerNoNormalize(basePos + point);
					yield return null;
				}
				break;

			case SakuraAndPond.ActionType.JUMP_STONE:
				// Stone to stone, a hop each, looking at the water between hops.
				foreach (var point in m_Param.actionPoint)
				{
					PlayJumpMotionAsync(basePos + point, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
					yield return null;
					WaitForSecond(pond.m_ActionTimeJumpStone);
					yield return null;
				}
				break;

			default:
				// Strolls under the blossoms and sits a while at the end to look at them.
				foreach (var point in m_Param.actionPoint)
				{
					GotoWalkLinerNoNormalize(basePos + point);
					yield return null;
				}
				SetDirection(Random.Range(0, 2) == 0);
				PlayAnimeAsync(CharaAnime.Sitdown);
				yield return null;
				PlayLoop(CharaAnime.Sit);
				WaitForSecondWithRequestingAbort(Random.Range(5f, 10f));
				yield return null;
				PlayAnimeAsync(CharaAnime.Situp);
				yield return null;
				break;
		}
		playing = false;

		if ((SakuraAndPond.ActionType)m_Param.entryIndex == SakuraAndPond.ActionType.JUMP_STONE)
		{
			PlayJumpMotionAsync(exitPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
		}
		else
		{
			GotoRunningOrWalkNoNormalizeIfAbort(exitPos);
		}
		yield return null;
		SetNormalizePosition();
		_Finish();
		if (!RequestingAbort() && Random.Range(0, 2) == 0)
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
		((SakuraAndPond)decoparts).Finish(m_Param.entryIndex);
	}
}
