using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character at the star-festival pond: it jumps into the boat and drifts with it for a
/// while before jumping ashore, or hops along the stones of the pond's edge.
/// </summary>
public class CharacterState_Decoparts_StarFesPond : CharacterState_DecopartsBase
{
	private StarFesPond m_Pond;
	private StarFesPond.RoutineParam m_Param;
	private bool m_Boating;
	private bool m_Finished;

	public CharacterState_Decoparts_StarFesPond(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_StarFesPond)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_StopBoat();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_StopBoat();
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Pond = (StarFesPond)decoparts;
		m_Param = (StarFesPond.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		var points = m_Param.jumpPoints;
		bool boat = m_Param.actionType == StarFesPond.ActionType.BOAT;
		playing = true;
		HideShadow();

		for (int i = 0; i < points.Count; i++)
		{
			PlayJumpMotionAsync(basePos + points[i], DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			float wait = m_Param.jumpWaitTimes != null && i < m_Param.jumpWaitTimes.Length ? m_Param.jumpWaitTimes[i] : 0.5f;
			if (boat && i == 0)
			{
				// In the boat: it rocks and drifts, and the cat goes with it.
				m_Pond.PlaySplash();
				m_Pond.PlayBoatAnim(StarFesPond.BoatAnimType.STAY);
				m_Boating = true;
				SetDirection(Random.Range(0, 2) == 0);
				PlayLoop(CharaAnime.Sit);
				RunAsyncAndBlockedResume(_RideBoat(Mathf.Max(wait, Random.Range(5f, 10f))));
				yield return null;
				m_Pond.PlayBoatAnim(StarFesPond.BoatAnimType.LANDING);
				RunAsyncAndBlockedResume(_RideBoat(0.5f));
				yield return null;
				PlayLoop(CharaAnime.Wait);
				continue;
			}
			if (boat && m_Boating)
			{
				// Ashore: the boat is left to settle.
				_StopBoat();
			}
			WaitForSecond(wait);
			yield return null;
			if (RequestingAbort())
			{
				break;
			}
		}
		_StopBoat();
		playing = false;

		RestoreShadow();
		_Finish();
		if (!boat)
		{
			PlayJumpMotionAsync(entryPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		}
		else
		{
			GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
		}
		yield return null;
		SetNormalizePosition();
	}

	/// <summary>Keeps the cat where it sits in the boat while the boat moves.</summary>
	private IEnumerator _RideBoat(float time)
	{
		Transform boatTrans = m_Pond.GetBoatTrans();
		Vector3 offset = character.transform.position - boatTrans.position;
		float t = 0f;
		while (t < time && !RequestingAbort())
		{
			t += Time.deltaTime;
			character.transform.position = boatTrans.position + offset;
			yield return null;
		}
	}

	private void _StopBoat()
	{
		if (m_Boating && m_Pond != null)
		{
			m_Boating = false;
			m_Pond.StopBoatAnim();
		}
	}

	private void _Finish()
	{
		if (m_Finished || m_Pond == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		m_Pond.Finish(m_Param.useMask);
	}
}
