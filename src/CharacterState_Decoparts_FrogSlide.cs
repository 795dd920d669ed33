using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat on the frog slide. It climbs up its route; at the point where it may turn back
/// it waits for the slide to be free (or goes back down). At the top it mostly sits down and slides,
/// tumbling out at the bottom, and sometimes jumps off by one of the jump paths or walks back down.
/// Then it may go round again, until it has had enough.
/// </summary>
public class CharacterState_Decoparts_FrogSlide : CharacterState_DecopartsBase
{
	private const float LOW_JUMP_HEIGHT = 0.3f;
	private const float SLIDE_WAIT_LIMIT = 10.0f;
	private const int MAX_ROUNDS = 5;

	private FrogSlide m_Slide;
	private FrogSlide.RoutineParam m_Param;
	/// <summary>True while this cat holds the slide (one cat slides at a time).</summary>
	private bool m_HoldingSlide;
	/// <summary>Depth step that keeps several cats on the slide from drawing into each other.</summary>
	private Vector3 m_Depth;

	public CharacterState_Decoparts_FrogSlide(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_FrogSlide)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		SetRotate(0f);
		RestoreShadow();
		if (m_Slide == null || m_Param == null)
		{
			return;
		}
		_ReleaseSlide();
		m_Slide.SetNotUsingIndex(m_Param.index);
		m_Slide.Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_ReleaseSlide();
		SetRotate(0f);
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Slide = (FrogSlide)decoparts;
		m_Param = (FrogSlide.RoutineParam)param_;
		m_Depth = new Vector3(0f, 0f, -m_Param.offsetZ * m_Param.index);
		Vector3 entryPos = m_Slide.TransformPoint(m_Slide.entryPoint);

		GotoRunningLinerNoNormalize(entryPos, false);
		yield return null;
		playing = true;
		HideShadow();

		for (int round = 0; round < MAX_ROUNDS; round++)
		{
			// Climbs up; at the turning point it waits for the slide or goes back down.
			bool turnedBack = false;
			foreach (var route in m_Param.routes)
			{
				RunAsyncAndBlockedResume(_Move(route));
				yield return null;
				if (route.reversePoint && !_TakeSlide())
				{
					// The slide is taken: mostly turns back at once, else waits a while for it.
					turnedBack = Random.Range(0f, 100f) < m_Slide.reverseParsent;
					animeManager.PlayLoop(CharaAnime.Wait);
					for (float waited = 0f; !turnedBack && !_TakeSlide(); waited += Time.deltaTime)
					{
						turnedBack = RequestingAbort() || waited >= SLIDE_WAIT_LIMIT;
						yield return null;
					}
				}
				if (turnedBack || route.end)
				{
					break;
				}
			}

			if (turnedBack)
			{
				RunAsyncAndBlockedResume(_Path(m_Param.reverse));
				yield return null;
			}
			else
			{
				// Down from the top.
				animeManager.PlayLoop(CharaAnime.Wait);
				WaitForSecond(m_Slide.waitTimeOnTop);
				yield return null;
				float roll = Random.Range(0f, 100f);
				if (roll < m_Slide.jumpPath1Parsent && m_Param.jumpPath1.Length > 0)
				{
					RunAsyncAndBlockedResume(_Path(m_Param.jumpPath1));
				}
				else if (roll < m_Slide.jumpPath1Parsent + m_Slide.jumpPath2Parsent && m_Param.jumpPath2.Length > 0)
				{
					RunAsyncAndBlockedResume(_Path(m_Param.jumpPath2));
				}
				else if (roll < m_Slide.jumpPath1Parsent + m_Slide.jumpPath2Parsent + m_Slide.slideParsent && m_Param.slide.Length > 0 && _TakeSlide())
				{
					RunAsyncAndBlockedResume(_SlideDown());
				}
				else
				{
					RunAsyncAndBlockedResume(_Path(m_Param.reverse2));
				}
				yield return null;
			}
			_ReleaseSlide();
			SetRotate(0f);

			if (RequestingAbort() || Random.Range(0f, 100f) < m_Slide.endParsent)
			{
				break;
			}
			GotoRunningLinerNoNormalize(entryPos, false);
			yield return null;
		}
		playing = false;
		RestoreShadow();
		SetNormalizePosition();
	}

	/// <summary>Sits down at the top and slides down the slide routes, tumbling out at the end.</summary>
	private IEnumerator _SlideDown()
	{
		SetDirection(false);
		Vector3 sitPos = GetPosition() + m_Slide.RevisionTurn(m_Slide.sitdownOffset);
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPos, m_Slide.sitdownTime);
		yield return null;
		RunAsyncAndBlockedResume(_Path(m_Param.slide));
		yield return null;
	}

	private IEnumerator _Path(FrogSlide.Route[] path)
	{
		foreach (var route in path)
		{
			RunAsyncAndBlockedResume(_Move(route));
			yield return null;
			if (route.end)
			{
				break;
			}
		}
	}

	/// <summary>Goes to the route's point the way the route says, facing and leaning as it says.</summary>
	private IEnumerator _Move(FrogSlide.Route route)
	{
		Vector3 to = route.p + m_Depth;
		Vector3 from = GetPosition();
		bool left = (to.x < from.x) != route.reverseLR;
		character.SetLeftOrRight(left);
		character.SetFrontOrBack(route.front);
		animeManager.UpdateImage();
		float distance = ((Vector2)(to - from)).magnitude;
		switch (route.moveType)
		{
			case FrogSlide.MoveType.Running:
				PlayLoopAnimeAndTransformAsync(CharaAnime.Run, to, route.charaRotate, distance / Mathf.Max(character.RunningSpeed * route.runningSpeed, 0.01f));
				yield return null;
				break;
			case FrogSlide.MoveType.Walk:
				PlayLoopAnimeAndTransformAsync(CharaAnime.Walk, to, route.charaRotate, distance / Mathf.Max(character.WalkSpeed * route.runningSpeed, 0.01f));
				yield return null;
				break;
			case FrogSlide.MoveType.WaitMove:
				animeManager.PlayLoop(CharaAnime.Wait);
				WaitForSecond(m_Slide.waitTimeOnTop);
				yield return null;
				PlayLoopAnimeAndTransformAsync(CharaAnime.Walk, to, route.charaRotate, distance / Mathf.Max(character.WalkSpeed * route.runningSpeed, 0.01f));
				yield return null;
				break;
			case FrogSlide.MoveType.Jump:
				PlayJumpMotionAsync(to, m_Slide.jumpSpeed, DEFAULT_JUMP_HEIGHT);
				yield return null;
				SetRotate(route.charaRotate);
				break;
			case FrogSlide.MoveType.LawJump:
				PlayJumpMotionAsync(to, m_Slide.jumpSpeed, LOW_JUMP_HEIGHT);
				yield return null;
				SetRotate(route.charaRotate);
				break;
			case FrogSlide.MoveType.Slide:
			{
				float speed = route.slideSpeed > 0f ? route.slideSpeed : m_Slide.slideSpeed;
				PlayLoopAnimeAndTransformAsync(CharaAnime.Sit, to, route.charaRotate, distance / Mathf.Max(speed, 0.01f));
				yield return null;
				break;
			}
			case FrogSlide.MoveType.Tumble:
				_ReleaseSlide();
				SetRotate(0f);
				PlayAnimeAndMoveAsync(CharaAnime.Tumble, to + m_Slide.RevisionTurn(m_Slide.tumbleOffset), m_Slide.tumbleTime);
				yield return null;
				PlayAnimeAsync(CharaAnime.Glad, false);
				yield return null;
				break;
		}
	}

	private bool _TakeSlide()
	{
		if (!m_HoldingSlide && m_Slide.TrySetSemaphore())
		{
			m_HoldingSlide = true;
		}
		return m_HoldingSlide;
	}

	private void _ReleaseSlide()
	{
		if (m_HoldingSlide)
		{
			m_HoldingSlide = false;
			m_Slide.TrySetSemaphore(false);
		}
	}
}
