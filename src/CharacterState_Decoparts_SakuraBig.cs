using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character at the big cherry tree: it sits under the tree, climbs up to sit in it,
/// jumps up and off it, or runs round it, as its route says, and leaves by the route's exit.
/// </summary>
public class CharacterState_Decoparts_SakuraBig : CharacterState_DecopartsBase
{
	private SakuraBig.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_SakuraBig(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SakuraBig)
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
		m_Param = (SakuraBig.RoutineParam)param_;
		SakuraBig tree = (SakuraBig)decoparts;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 exitPos = basePos + m_Param.exitPoint;
		var points = m_Param.actionPoint;
		var type = (SakuraBig.ActionType)m_Param.entryIndex;
		playing = true;

		switch (type)
		{
			case SakuraBig.ActionType.SIT_UNDER_TREE:
				foreach (var point in points)
				{
					GotoWalkLinerNoNormalize(basePos + point);
					yield return null;
				}
				RunAsyncAndBlockedResume(_Sit(false));
				yield return null;
				GotoRunningOrWalkNoNormalizeIfAbort(exitPos);
				yield return null;
				break;

			case SakuraBig.ActionType.SIT_TOP_TREE:
			case SakuraBig.ActionType.JUMP_TOP_TREE:
				// Up the tree from branch to branch.
				HideShadow();
				foreach (var point in points)
				{
					PlayJumpMotionAsync(basePos + point, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
					yield return null;
					WaitForSecond(tree.m_ActionTimeJumpStone * 0.5f);
					yield return null;
				}
				if (type == SakuraBig.ActionType.SIT_TOP_TREE)
				{
					RunAsyncAndBlockedResume(_Sit(true));
					yield return null;
				}
				else
				{
					PlayAnimeAsync(CharaAnime.Glad);
					yield return null;
				}
				// Down in one leap.
				PlayJumpMotionAsync(exitPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
				yield return null;
				RestoreShadow();
				break;

			default:
				// Round the tree at a run.
				foreach (var point in points)
				{
					GotoRunningLinerNoNormalize(basePos + point, false);
					yield return null;
				}
				GotoRunningLinerNoNormalize(exitPos, false);
				yield return null;
				break;
		}
		playing = false;
		SetNormalizePosition();
		_Finish();
		if (type == SakuraBig.ActionType.RUNNING)
		{
			character.ForceTryUseDcopartsFrame = 3;
		}
	}

	/// <summary>Sits a while looking at the blossoms.</summary>
	private IEnumerator _Sit(bool onBranch)
	{
		SetDirection(Random.Range(0, 2) == 0);
		PlayAnimeAsync(CharaAnime.Sitdown);
		yield return null;
		HideShadow();
		PlayLoop(CharaAnime.Sit);
		WaitForSecondWithRequestingAbort(Random.Range(5f, 10f));
		yield return null;
		PlayAnimeAsync(CharaAnime.Situp);
		yield return null;
		if (!onBranch)
		{
			RestoreShadow();
		}
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((SakuraBig)decoparts).Finish(m_Param.entryIndex);
	}
}
