using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat in the sandbox. From the climbing frame it jumps down along the jump points,
/// sometimes tumbling in a puff of sand. From the edge it goes to its place and plays its chosen
/// actions one after another: digging, looking about, romping, napping, building or watering, with
/// sand flying as it goes. Then it walks back out.
/// </summary>
public class CharacterState_Decoparts_Bench : CharacterState_DecopartsBase
{
	private SandBox m_SandBox;
	private SandBox.RoutineParam m_Param;

	public CharacterState_Decoparts_Bench(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Bench)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_SandBox != null && m_Param != null)
		{
			m_SandBox.Finish(m_Param.useFlag);
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_SandBox = (SandBox)decoparts;
		m_Param = (SandBox.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;

		if (!m_Param.jumpMoveFlag)
		{
			GotoLinerAssignedCharaAnime(entryPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
			yield return null;
			GotoLinerAssignedCharaAnime(actionPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
			yield return null;
		}
		else
		{
			GotoRunningLinerNoNormalize(entryPos, false);
			yield return null;
		}

		playing = true;
		foreach (var action in m_Param.actionType)
		{
			if (action != SandBox.ActionType.JumpMove && RequestingAbort())
			{
				break;
			}
			float time = Random.Range(m_Param.minActionTime, m_Param.maxActionTime);
			switch (action)
			{
				case SandBox.ActionType.JumpMove:
					RunAsyncAndBlockedResume(_JumpDown(basePos, actionPos));
					yield return null;
					break;
				case SandBox.ActionType.Play:
					for (float t = 0f; t < time && !RequestingAbort(); t += animeManager.GetAnimeLength(CharaAnime.FarmCare) + 0.01f)
					{
						PlayAnimeAsync(CharaAnime.FarmCare, false);
						_Dust(SandBox.DustMode.None);
						yield return null;
					}
					break;
				case SandBox.ActionType.Look:
					LookAround(time);
					yield return null;
					break;
				case SandBox.ActionType.Glad:
					for (float t = 0f; t < time && !RequestingAbort(); t += animeManager.GetAnimeLength(CharaAnime.Glad) + 0.01f)
					{
						PlayAnimeAsync(CharaAnime.Glad, false);
						_Dust(SandBox.DustMode.Glad);
						yield return null;
					}
					break;
				case SandBox.ActionType.Sleep:
					PlayAnimeAsync(CharaAnime.SleepBegin, false);
					yield return null;
					animeManager.PlayLoop(CharaAnime.Sleeping);
					WaitForSecondWithRequestingAbort(time);
					yield return null;
					PlayAnimeAsync(CharaAnime.SleepEnd, false);
					yield return null;
					break;
				case SandBox.ActionType.Build:
					for (float t = 0f; t < time && !RequestingAbort(); t += animeManager.GetAnimeLength(CharaAnime.HammerNoTool) + 0.01f)
					{
						PlayAnimeAsync(CharaAnime.HammerNoTool, false);
						_Dust(SandBox.DustMode.Build);
						yield return null;
					}
					break;
				case SandBox.ActionType.Watering:
					PlayAnimeAsync(CharaAnime.WateringLong, false);
					yield return null;
					break;
			}
			animeManager.PlayLoop(CharaAnime.Wait);
		}
		playing = false;

		GotoLinerAssignedCharaAnime(m_Param.jumpMoveFlag ? _NearestEdge(basePos, actionPos) : entryPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		SetNormalizePosition();
	}

	/// <summary>Jumps down from the climbing frame along the jump points to the place, maybe tumbling on landing.</summary>
	private IEnumerator _JumpDown(Vector3 basePos, Vector3 actionPos)
	{
		HideShadow();
		foreach (var point in m_Param.JumpingPoints)
		{
			PlayJumpMotionAsync(basePos + point, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		PlayJumpMotionAsync(actionPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		RestoreShadow();
		if (Random.Range(0, 100) < m_Param.ProbabilityWillTumble)
		{
			_Dust(SandBox.DustMode.Tumble);
			PlayAnimeAsync(CharaAnime.Tumble, false);
			yield return null;
			PlayAnimeAsync(CharaAnime.Surprise, false);
			yield return null;
		}
		else
		{
			_Dust(SandBox.DustMode.Glad);
			PlayAnimeAsync(CharaAnime.Glad, false);
			yield return null;
		}
	}

	/// <summary>The entry point nearest to the place (a cat from the frame leaves on foot).</summary>
	private Vector3 _NearestEdge(Vector3 basePos, Vector3 actionPos)
	{
		Vector3[] entries = m_SandBox.GetEntryPoints();
		Vector3 best = basePos + m_Param.entryPoint;
		float bestDistance = float.MaxValue;
		for (int i = 0; i < entries.Length && i < 2; i++)
		{
			float d = ((Vector2)(basePos + entries[i] - actionPos)).sqrMagnitude;
			if (d < bestDistance)
			{
				bestDistance = d;
				best = basePos + entries[i];
			}
		}
		return best;
	}

	/// <summary>Sand flies on the side of the sandbox the cat is on.</summary>
	private void _Dust(SandBox.DustMode mode)
	{
		bool left = m_SandBox.InverseTransformPoint(GetPosition()).x < 0f;
		m_SandBox.EmitDustParticle(mode, left);
	}
}
