using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat playing on the mushroom playground: it goes in past the threshold, hops from
/// mushroom to mushroom along its route, bounces a while as the mushrooms sway, and leaves past
/// the reverse threshold.
/// </summary>
public class CharacterState_Decoparts_AutamnMushroomPlayground : CharacterState_DecopartsBase
{
	private AutamnMushroomPlayground m_Playground;
	private AutamnMushroomPlayground.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	private bool m_Locking;
	/// <summary>True while the cat is up on the mushrooms.</summary>
	private bool m_OnTop;

	public CharacterState_Decoparts_AutamnMushroomPlayground(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_AutamnMushroomPlayground)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Playground == null)
		{
			return;
		}
		_Lock(false);
		if (m_OnTop)
		{
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		m_Playground.Finish(m_Param.useFlag);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_Lock(false);
		m_OnTop = false;
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Playground = (AutamnMushroomPlayground)decoparts;
		m_Param = (AutamnMushroomPlayground.RoutineParam)param_;

		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 thresholdPos = basePos + m_Param.thresholdPoint;
		Vector3 thresholdReversePos = basePos + m_Param.thresholdReversePoint;
		Vector3 middlePos = basePos + m_Param.middlePoint;
		Vector3 stayPos = basePos + m_Param.stayPoint;
		float jumpHeight = m_Playground.jumpHeight;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		SetLookDirection(thresholdPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, thresholdPos, m_Param.thresholdPointReachTime);
		yield return null;

		// Up onto the mushrooms.
		m_OnTop = true;
		playing = true;
		HideShadow();
		PlayJumpMotionAsync(middlePos, DEFAULT_JUMP_SPEED, jumpHeight);
		yield return null;
		SetLookDirection(stayPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, stayPos, m_Param.stayPointReachTime);
		yield return null;
		m_Playground.PlayTapAnimation();

		// Hops along the route, resting on each mushroom for its time.
		foreach (var route in m_Param.route)
		{
			if (RequestingAbort())
			{
				break;
			}
			PlayJumpMotionAsync(route.point, DEFAULT_JUMP_SPEED, jumpHeight);
			yield return null;
			character.SetFrontOrBack(route.front);
			animeManager.UpdateImage();
			if (route.action)
			{
				m_Playground.PlayAnimation();
				PlayAnimeAsync(CharaAnime.Glad, 2);
				yield return null;
			}
			animeManager.PlayLoop(CharaAnime.Wait);
			WaitForSecondWithRequestingAbort(Random.Range(route.minTime, route.maxTime));
			yield return null;
		}

		// Bounces a few times with the mushrooms.
		for (int count = Random.Range(m_Param.minStayCount, m_Param.maxStayCount + 1); count > 0 && !RequestingAbort(); count--)
		{
			m_Playground.PlayAnimation();
			PlayAnimeAsync(Random.Range(0, 2) == 0 ? CharaAnime.Glad : CharaAnime.Dance);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Wait);
			WaitForSecond(m_Param.stayAnimTime);
			yield return null;
		}

		// One cat at a time comes down, once the mushrooms are still.
		_Lock(true);
		while (m_Playground.IsAnimating() || !m_Playground.CanExitRoom())
		{
			yield return null;
		}
		PlayJumpMotionAsync(thresholdReversePos, DEFAULT_JUMP_SPEED, jumpHeight);
		yield return null;
		m_OnTop = false;
		playing = false;
		RestoreShadow();
		_Lock(false);
		SetLookDirection(m_EntryPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, m_EntryPos, m_Param.thresholdPointReachTime);
		yield return null;
		SetNormalizePosition();
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	private void _Lock(bool isLock)
	{
		if (m_Playground != null && m_Locking != isLock)
		{
			m_Locking = isLock;
			m_Playground.RequestLockAnimation(isLock);
		}
	}
}
