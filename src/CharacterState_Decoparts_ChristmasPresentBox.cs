using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat napping in the present box: the lid lifts, the cat hops onto the rim and down
/// inside to sleep, and the lid may close over it a while. On waking it either bursts out, the box
/// bouncing, or climbs out over the rim; the lid goes back in place as it leaves.
/// </summary>
public class CharacterState_Decoparts_ChristmasPresentBox : CharacterState_DecopartsBase
{
	private ChristmasPresentBox m_Box;
	private Vector3 m_EntryPos;
	private bool m_Inside;

	public CharacterState_Decoparts_ChristmasPresentBox(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_ChristmasPresentBox)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Box == null)
		{
			return;
		}
		if (m_Inside)
		{
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		m_Box.Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		m_Inside = false;
		if (m_Box != null)
		{
			m_Box.LidSetDefault();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Box = (ChristmasPresentBox)decoparts;
		var param = (ChristmasPresentBox.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + param.entryPoint;
		Vector3 jumpPos = basePos + param.jumpPoint;
		Vector3 sleepPos = basePos + param.sleepPoint;
		Vector3 exitPos = basePos + param.exitPoint;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;

		// The lid lifts; the cat hops onto the rim and down inside.
		_PlayLid(param.pumpkinBox_LidAnimation);
		m_Inside = true;
		PlayJumpMotionAsync(jumpPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		HideShadow();
		PlayJumpMotionAsync(sleepPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
		yield return null;

		playing = true;
		SetDirection(false);
		PlayAnimeAsync(CharaAnime.SleepBegin, false);
		yield return null;
		animeManager.PlayLoop(CharaAnime.Sleeping);
		float sleepTime = Random.Range(param.sleepingMinTime, param.sleepingMaxTime);
		if (Random.Range(0, 100) < param.sleepLibCloseRate)
		{
			// The lid comes down over the sleeping cat for a while, then lifts again.
			float closeTime = Mathf.Min(Random.Range(param.closeMinTime, param.closeMaxTime), sleepTime);
			WaitForSecondWithRequestingAbort((sleepTime - closeTime) * 0.5f);
			yield return null;
			m_Box.LidSetDefault();
			WaitForSecondWithRequestingAbort(closeTime);
			yield return null;
			_PlayLid(param.pumpkinBox_LidAnimation);
			WaitForSecondWithRequestingAbort((sleepTime - closeTime) * 0.5f);
			yield return null;
		}
		else
		{
			WaitForSecondWithRequestingAbort(sleepTime);
			yield return null;
		}
		PlayAnimeAsync(CharaAnime.SleepEnd, false);
		yield return null;
		playing = false;

		if (Random.Range(0, 100) < param.jumpRate)
		{
			// Bursts out, the box bouncing.
			if (param.parentAnimation != null)
			{
				param.parentAnimation.Play();
			}
			RestoreShadow();
			PlayJumpMotionAsync(exitPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 2f);
			yield return null;
			PlayAnimeAsync(CharaAnime.Glad, false);
			yield return null;
		}
		else
		{
			PlayJumpMotionAsync(jumpPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
			yield return null;
			RestoreShadow();
			PlayJumpMotionAsync(exitPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		m_Inside = false;
		m_Box.LidSetDefault();
		SetNormalizePosition();
	}

	private static void _PlayLid(Animation lid)
	{
		if (lid != null)
		{
			lid.Play();
		}
	}
}
