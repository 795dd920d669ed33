using UnityEngine;
using System.Collections;

/// <summary>
/// State for a cat riding the cloud house: it climbs the stairs to the landing, jumps onto the
/// cloud and bounces on it for a while, then jumps back and goes down the way it came.
/// </summary>
public class CharacterState_Decoparts_RideCloudHouse : CharacterState_DecopartsBase
{
	/// <summary>Longest time one bounce may take, in case the cloud's spring is set badly.</summary>
	private const float MAX_BOUNCE_TIME = 3.0f;

	private CloudHouse m_House;
	private Vector3 m_EntryPos;
	private bool m_Finished;

	public CharacterState_Decoparts_RideCloudHouse(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_RideCloudHouse)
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
		SetPosition(m_EntryPos);
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_House = (CloudHouse)decoparts;
		CloudHouse.RoutineParam param = (CloudHouse.RoutineParam)param_;
		m_EntryPos = decoparts.transform.localPosition + param.entryPoint;
		Vector3[] stairs = m_House.getStairsPos();
		Vector3 landingPos = m_House.getLandingPosition();
		Vector3 jumpPos = m_House.getJumpPosition();

		// Up the stairs to the landing.
		HideShadow();
		for (int i = 0; i < stairs.Length; i++)
		{
			GotoWalkLinerNoNormalize(stairs[i]);
			yield return null;
		}
		GotoWalkLinerNoNormalize(landingPos);
		yield return null;
		if (RequestingAbort())
		{
			GotoRunningOrWalkNoNormalizeIfAbort(m_EntryPos);
			yield return null;
			RestoreShadow();
			_Finish();
			yield break;
		}

		// Onto the cloud.
		PlayJumpMotionAsync(jumpPos, param.jumpSpeed > 0f ? param.jumpSpeed : DEFAULT_JUMP_SPEED, param.jumpHeight);
		yield return null;
		playing = true;
		m_House.Jumping = true;
		character.SetFront();
		animeManager.UpdateImage();
		for (int count = Random.Range(4, 10); count > 0 && !RequestingAbort(); count--)
		{
			RunAsyncAndBlockedResume(_Bounce(jumpPos));
			yield return null;
		}
		SetPosition(jumpPos);
		m_House.Jumping = false;
		playing = false;

		// Back to the landing and down.
		PlayJumpMotionAsync(landingPos, param.jumpSpeed > 0f ? param.jumpSpeed : DEFAULT_JUMP_SPEED, param.jumpHeight);
		yield return null;
		for (int i = stairs.Length - 1; i >= 0; i--)
		{
			GotoWalkLinerNoNormalize(stairs[i]);
			yield return null;
		}
		GotoRunningOrWalkNoNormalizeIfAbort(m_EntryPos);
		yield return null;
		RestoreShadow();
		SetNormalizePosition();
		_Finish();
		if (!RequestingAbort())
		{
			GladAndQuit();
			yield return null;
		}
	}

	/// <summary>
	/// One bounce on the cloud, as on a trampoline: Param1 is the pull down, Param2 the cloud's
	/// spring (against the depth pressed in), Param3 the push back up; without a spring the cat
	/// simply hops.
	/// </summary>
	private IEnumerator _Bounce(Vector3 basePos)
	{
		if (m_House.Param1 >= 0f || m_House.Param2 >= 0f)
		{
			PlayJumpMotionAsync(basePos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			yield break;
		}
		animeManager.PlayLoop(CharaAnime.Jump2, true);
		float height = 0f;
		float velocity = 0f;
		bool airborne = false;
		float t = 0f;
		while (t < MAX_BOUNCE_TIME)
		{
			float dt = Time.deltaTime;
			t += dt;
			// Small steps keep the spring steady.
			const int partition = 16;
			float step = dt / partition;
			for (int i = 0; i < partition; i++)
			{
				if (height > 0f)
				{
					velocity += m_House.Param1 * step;
					airborne = true;
				}
				else if (velocity <= 0f)
				{
					velocity += (m_House.Param1 + height * m_House.Param2) * step;
				}
				else
				{
					velocity += m_House.Param3 * step;
				}
				height += velocity * step;
			}
			if (airborne && height <= 0f)
			{
				break;
			}
			SetPosition(basePos + Character.JumpVector * Mathf.Max(height, 0f));
			yield return null;
		}
		SetPosition(basePos);
		m_House.PlayAnimation();
	}

	private void _Finish()
	{
		if (m_Finished || m_House == null)
		{
			return;
		}
		m_Finished = true;
		m_House.Jumping = false;
		m_House.FinishRiding();
	}
}
