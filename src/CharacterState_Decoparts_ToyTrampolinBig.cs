/*
 * Walks a character onto the big trampoline, bounces it along the route in its RoutineParam, then
 * walks it back out. DecopartsRoutine goes entry, turn, middle, then waits until the decoration's
 * GetStateCount returns true before jumping on and running _InnerRoute. For each route point
 * _InnerRoute runs a Bezier jump arc and then a spring simulation that squashes the ground object.
 * The two _Jump overloads share velocity, positionY, basePosition and the cached shadow transform
 * through fields. Progress is written to the shared RoutineParam through jumping, action and
 * cState.
 */
using UnityEngine;
using System;
using System.Collections;

public class CharacterState_Decoparts_ToyTrampolinBig	: CharacterState_DecopartsBase
{
	ToyTrampolinBig.RoutineParam	m_Param			= null;
	ToyTrampolinBig					m_Decoparts		= null;
	private Transform				charaTransform	= null;
	private Transform				shadow			= null;
	private Vector3					shadowLocalPosition;
	private Vector3					shadowBeginPositon;
	private Vector3					shadowEndPosition;
	private Vector3					defaultPosition = Vector3.zero;
	private Vector3					jumpPosition = Vector3.zero;
	private Vector3					beginPosition = Vector3.zero;
	/// <summary>
	/// Spring state for the bounce simulation. It is never reset here, so it carries over between
	/// route points.
	/// </summary>
	private float velocity;
	private float positionY;
	/// <summary>
	/// Set to the character's position at each route point; the bounce offset is added to it.
	/// </summary>
	private Vector3					basePosition = Vector3.zero;

	public CharacterState_Decoparts_ToyTrampolinBig(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_ToyTrampolinBig)
	{
	}

	public override void OnFinished()
	{
		RestoreShadow();
		base.OnFinished();
		animeManager.SetActiveShadow(true);
		// Finish and ResetScale run only once a RoutineParam was stored, since Finish needs its
		// index.
		if (decoparts != null && m_Param != null)
		{
			(decoparts as ToyTrampolinBig).Finish(m_Param.index);
			(decoparts as ToyTrampolinBig).ResetScale();
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		RestoreShadow();
		// Puts the character back where the routine started before the base move runs.
		SetPosition(defaultPosition);
		animeManager.SetActiveShadow(true);
		if (decoparts != null) {
			decoparts.transform.localScale = Vector3.one;
			decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);
			(decoparts as ToyTrampolinBig).KillPlay();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = param_ as ToyTrampolinBig.RoutineParam;
		m_Decoparts =  decoparts as ToyTrampolinBig;
		defaultPosition = GetPosition();
		// All waypoints are offsets from the decoration's local position.
		Vector3	entryPosition = decoparts.transform.localPosition + m_Param.entryPoint;
		Vector3 turnPosition = decoparts.transform.localPosition + m_Param.turnPoint;
		Vector3	actionPosition = decoparts.transform.localPosition + m_Param.actionPoint;
		Vector3	middlePosition = decoparts.transform.localPosition + m_Param.middlePoint;

		GotoRunningLiner(entryPosition, false, true);
		yield return null;
		SetLookDirection(turnPosition);
		GotoRunningLiner(turnPosition, false, true);
		yield return null;
		SetLookDirection(middlePosition);
		GotoRunningLiner(middlePosition, false, true);
		yield return null;
		m_Decoparts.SetCurrentLastRoute(m_Param, m_Param.index);
		m_Param.action = true;
		m_Param.cState = ToyTrampolinBig.ActionState.JUMPSTART;
		// Holds the character at the middle point, facing front with a happy loop, until the
		// decoration reports ready.
		while (!m_Decoparts.GetStateCount()) {
			animeManager.PlayLoop(CharaAnime.GladMute);
			UpdateCharacterDivision(false);
			yield return null;
		}

		SetLookDirection(actionPosition);
		PlayJumpMotionAsync(actionPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		animeManager.SetActiveShadow(false);
		yield return null;

		m_Decoparts.Playing = true;
		playing = true;
		jumpPosition = basePosition + m_Param.jumpPoint;

		RunAsyncAndBlockedResume(_InnerRoute(m_Decoparts, m_Param.route, false));
		yield return null;

		playing = false;
		yield return null;

		m_Decoparts.ResetScale();
		m_Param.action = false;

		SetLookDirection(middlePosition);
		PlayJumpMotionAsync(middlePosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		PlayLoop(CharaAnime.Wait);
		yield return new WaitForSeconds(0.5f);

		SetLookDirection(turnPosition);
		GotoRunningLiner(turnPosition, false, true);
		yield return null;
		SetLookDirection(entryPosition);
		GotoRunningLiner(entryPosition, false, true);
		yield return null;

		// Range(0, 4) yields 0 to 3; 3 falls to default and plays no reaction.
		int rand = UnityEngine.Random.Range(0, 4);
		switch( rand )
		{
		case 0:
			PlayAnimeAsync(CharaAnime.Surprise);
			yield return null;
			break;
		case 1:
			PlayAnimeAsync(CharaAnime.FarmCare);
			yield return null;
			break;
		case 2:
			PlayAnimeAsync(CharaAnime.Tumble);
			yield return null;
			break;
		default :
			break;
		}

		m_Param.cState = ToyTrampolinBig.ActionState.END;
		yield return null;
	}

	protected IEnumerator _InnerRoute(ToyTrampolinBig decoparts, ToyTrampolinBig.ActionRoute[] route, bool reverse = false)
	{
		if (reverse) {
			// Array.Reverse changes the caller's array in place, so a reversed call also changes
			// the route for later users.
			Array.Reverse(route);
		}

		if( m_Param.jumping == false )
		{
			m_Param.jumping = true;
			animeManager.PlayLoop(CharaAnime.Jump1);
		}
		charaTransform = character.transform;
		// The Shadow child and its resting local position are cached for the jump coroutines,
		// which move it and restore it.
		shadow = character.transform.Find("Shadow");
		shadowLocalPosition = shadow.localPosition;
		animeManager.SetActiveShadow(false);
		for (int i = 0;i < route.Length;i++ )
		{
			ToyTrampolinBig.ActionRoute routes = route[i];
			Vector3 fromPosition = GetPosition();
			Vector3 toPosition = routes.point;
			basePosition = GetPosition();
			character.Direction = _GetDirection(fromPosition, toPosition);
			// GLAD and TURN points stop the jump loop for their animation and move only in z to
			// the target depth before jumping on.
			if (routes.type == ToyTrampolinBig.ActionType.GLAD) {
				m_Param.jumping = false;
				PlayAnimeAsync(CharaAnime.GladMute , 2);
				Vector3 position = fromPosition;
				position.z = toPosition.z;
				SetPosition(position);
				yield return null;
			}
			else if (routes.type == ToyTrampolinBig.ActionType.TURN) {
				m_Param.jumping = false;
				PlayAnimeAsync(CharaAnime.Turn, 2);
				Vector3 position = fromPosition;
				position.z = toPosition.z;
				SetPosition(position);
				yield return null;
			}
			m_Param.jumping = true;
			animeManager.PlayLoop(CharaAnime.Jump1);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Jump2, true);
			yield return null;

			if (m_Param.jumping)
			{
				RunAsyncAndBlockedResume(_Jump(fromPosition, toPosition));
				RunAsyncAndBlockedResume(_Jump(routes.groundTarget, fromPosition, toPosition));
				yield return null;
			}

			// The last point plays the landing loop.
			if( routes.end == true )
			{
				m_Param.jumping = false;
				animeManager.PlayLoop(CharaAnime.Jump3);
				yield return null;
			}
		}
		yield return null;
	}

	private void _ResetShadowParam(Vector3 target)
	{
		shadowBeginPositon		= character.transform.position + shadowLocalPosition;
		// The shadow's end point is the start point shifted by how far the character's local
		// position still has to move to reach the target.
		shadowEndPosition		= character.transform.position + (target - charaTransform.localPosition) + shadowLocalPosition;
	}

	private IEnumerator _Jump(Vector3 from, Vector3 target)
	{
		_ResetShadowParam(target);
		animeManager.PlayLoop(CharaAnime.Jump2, true);
		float time = animeManager.GetAnimeLength(CharaAnime.Jump2);
		// Quadratic Bezier through a control point above the midpoint. From (0,0,0) to (2,0,0),
		// with JumpVector times JumpHeight equal to (0,1,0), the control point is (1,1,0) and the
		// apex at ratio 0.5 is (1,0.5,0).
		Bezier2 bezier = new Bezier2(from, ((from + target) * 0.5f + (Character.JumpVector * character.JumpHeight)), target);
		float t = 0.0f;
		while (t <= time) {
			float ratio	= (float)Mathf.Clamp01(t / time);
			Vector3 pos	= bezier.GetPointAtTime(ratio);
			charaTransform.localPosition = pos;
			shadow.position = Vector3.Lerp(shadowBeginPositon, shadowEndPosition, ratio);
			yield return null;
			t = t + Time.deltaTime;
		}
		// Restores the shadow offset and snaps onto the target, since the last frame's ratio may
		// stop short of 1.
		shadow.localPosition    = shadowLocalPosition;
        Vector3 point           = target;
        point.z                 = from.z;
        charaTransform.localPosition = target;
	}

	protected IEnumerator _Jump(GameObject groundTarget, Vector3 fromPosition, Vector3 toPosition)
	{
		bool quit1 = false;
		bool quit2 = false;
		// Spring constants jittered by ±10% so successive bounces differ.
		float param2 = m_Decoparts.param2 * UnityEngine.Random.Range(0.9f, 1.1f);
		float param3 = m_Decoparts.param3 * UnityEngine.Random.Range(0.9f, 1.1f);
		float minVelocity = 0.0f;
		// The frame step is taken once and split into 16 sub-steps per frame to keep the
		// integration stable.
		float dt = Time.deltaTime;
		while (true) {

			Vector3 position = GetPosition()+fromPosition;
			int partition = 16;
			float dt2 = dt / partition;
			for (int i = 0; i < partition; ++i) {
				// Three regimes: above zero only param1 applies; at or below zero while falling
				// param1 plus the spring term positionY*param2 applies; at or below zero while
				// rising param3 applies. quit1 marks time spent above zero and quit2 a later
				// rebound, so the coroutine exits at the first sub-step back above zero after one
				// full bounce.
				if (positionY > 0.0f) {
					velocity += m_Decoparts.param1 * dt2;
					quit1 = true;
					if (quit2) {
						yield break;
					}
				}
				else if (velocity <= 0.0f) {
					velocity += (m_Decoparts.param1 + positionY * param2) * dt2;
				}
				else {
					velocity += param3 * dt2;
					if (quit1) {
						quit2 = true;
					}
				}
				positionY += velocity * dt2;
			}

			Vector3 jump = Character.JumpVector;

			if (groundTarget != null) {
				if (positionY > 0.0f) {
					groundTarget.transform.localScale = Vector3.one;
				}
				else {
					// Squash ratio is positionY/param4 capped at param5. It shrinks the ground
					// object's height by r and its width by r*param6, and z is left unshifted
					// while compressed.
					float r = Mathf.Min(positionY / m_Decoparts.param4, m_Decoparts.param5);
					groundTarget.transform.localScale = new Vector3(
									1.0f - r * m_Decoparts.param6,
									1.0f - r,
									1.0f);
					jump.z = 0.0f;
				}
			}
			Vector3 pos = jump * positionY;
			Vector3 result = pos + basePosition;
			// Depth is pinned to the target's z so the bounce moves only along the jump vector.
			result.z = toPosition.z;
			SetPosition(result);
			// The shadow is moved opposite to the bounce so it stays on the ground.
			shadow.localPosition = shadowLocalPosition - pos;
			yield return null;
		}
	}

	/// <summary>
	/// Called here only with false: front-facing, left unless TurnFlag swaps it to right.
	/// </summary>
	private void UpdateCharacterDivision(bool IsEnteringRoom) {
		if (IsEnteringRoom) {
			character.SetBack();
			if (objManager.TurnFlag) {
				character.SetLeft();
			}
			else {
				character.SetRight();
			}
		}
		else {
			character.SetFront();
			if (objManager.TurnFlag) {
				character.SetRight();
			}
			else {
				character.SetLeft();
			}
		}
	}

	private Character.DIRECTION _GetDirection(Vector3 from, Vector3 to)
	{
		// Combines a side flag with a depth flag. Moving to larger x gives LEFT_TOP, and the move
		// counts as BACK while from.y < to.y + 0.3. From y 1.0 to y 0.8 compares 1.0 < 1.1, so a
		// small downward move still faces back.
		Character.DIRECTION ret = ((from.x < to.x) ? Character.DIRECTION.LEFT_TOP
												   : Character.DIRECTION.RIGHT_TOP)
								| ((from.y < (to.y + 0.3f)) ? Character.DIRECTION.BACK
															: Character.DIRECTION.FRONT);
		return ret;
	}
}
