/*
 * Takes one cat through the puddle: it runs to the entry and middle points, jumps to the action
 * point, splashes for a random time, then jumps back to the middle and runs to the entry.
 * m_InWater spans the time the puddle's ripple animation plays for this cat's index.
 * OnDecopartsMoving and OnFinished stop that animation only while the flag is set, and OnFinished
 * also puts the cat back at the entry. Ripples fade on the puddle's own coroutines, not on this
 * state's.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat splashing in the big puddle: it goes to the water's edge, jumps in with rings of
/// ripples spreading and fading, splashes about a while, and jumps back out to leave.
/// </summary>
public class CharacterState_Decoparts_BigPuddle : CharacterState_DecopartsBase
{
	private BigPuddle m_Puddle;
	private BigPuddle.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	private bool m_InWater;

	public CharacterState_Decoparts_BigPuddle(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_BigPuddle)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Puddle == null || m_Param == null)
		{
			return;
		}
		if (m_InWater)
		{
			m_InWater = false;
			m_Puddle.StopRippleAnimation(m_Param.index);
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		m_Puddle.Finish(m_Param.useFlag);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if (m_InWater)
		{
			m_InWater = false;
			m_Puddle.StopRippleAnimation(m_Param.index);
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Puddle = (BigPuddle)decoparts;
		m_Param = (BigPuddle.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		// Entry, middle and action points are offsets from the puddle's local position.
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 middlePos = basePos + m_Param.middlePoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;

		GotoRunningLinerNoNormalize(new[] { m_EntryPos, middlePos }, false);
		yield return null;

		// Jumps in.
		playing = true;
		PlayJumpMotionAsync(actionPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		m_InWater = true;
		HideShadow();
		m_Puddle.PlayRippleAnimation(m_Param.index);
		_SpreadRipples();

		SetLookDirection(m_EntryPos);
		PlayAnimeAsync(CharaAnime.SplashBegin, false);
		yield return null;
		float time = Random.Range(m_Param.minActionTime, m_Param.maxActionTime);
		// An abort ends the splashing early, but the closing animation and the jump out still run.
		for (float t = 0f; t < time && !RequestingAbort(); )
		{
			// Each pass has a one-in-three chance of a splash, which adds new ripples and counts
			// its animation length; otherwise the cat loops the middle animation for one second.
			if (Random.Range(0, 3) == 0)
			{
				PlayAnimeAsync(CharaAnime.Splash, false);
				yield return null;
				_SpreadRipples();
				t += animeManager.GetAnimeLength(CharaAnime.Splash);
			}
			else
			{
				animeManager.PlayLoop(CharaAnime.SplashMiddle);
				WaitForSecond(1.0f);
				yield return null;
				t += 1.0f;
			}
		}
		PlayAnimeAsync(CharaAnime.SplashEnd, false);
		yield return null;

		// Jumps out.
		m_InWater = false;
		m_Puddle.StopRippleAnimation(m_Param.index);
		RestoreShadow();
		PlayJumpMotionAsync(middlePos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		playing = false;
		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		SetNormalizePosition();
	}

	/// <summary>Puts a ripple on each ripple point; the puddle fades them out and removes them.</summary>
	private void _SpreadRipples()
	{
		if (m_Param.ripple == null)
		{
			return;
		}
		// Every point gets a fresh copy of the ripple template, placed under the puddle.
		Vector3[] points =
		{
			m_Param.ripplePoint, m_Param.ripplePoint1, m_Param.ripplePoint2,
			m_Param.ripplePoint3, m_Param.ripplePoint4, m_Param.ripplePoint5,
		};
		foreach (var point in points)
		{
			var ripple = (GameObject)Object.Instantiate(m_Param.ripple);
			ripple.transform.parent = decoparts.transform;
			ripple.transform.localPosition = point;
			ripple.SetActive(true);
			decoparts.StartCoroutine(_FadeRipple(ripple, m_Param.colorAlphaSpeed));
		}
	}

	private static IEnumerator _FadeRipple(GameObject ripple, float alphaSpeed)
	{
		var sprites = ripple.GetComponentsInChildren<exSprite>();
		float alpha = 1f;
		// The loop also stops when the ripple has already been destroyed elsewhere.
		while (alpha > 0f && ripple != null)
		{
			// Alpha falls from 1 by alphaSpeed per second, floored at 0.01; for example, a speed
			// of 0.5 fades a ripple out in 2 s before it is destroyed.
			alpha -= Mathf.Max(alphaSpeed, 0.01f) * Time.deltaTime;
			foreach (var sprite in sprites)
			{
				Color c = sprite.color;
				c.a = Mathf.Clamp01(alpha);
				sprite.color = c;
			}
			yield return null;
		}
		if (ripple != null)
		{
			Object.Destroy(ripple);
		}
	}
}
