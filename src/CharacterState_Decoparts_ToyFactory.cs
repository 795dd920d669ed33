/*
 * Runs a character through the toy factory decoration as a small state machine. DecopartsRoutine
 * asks the ToyFactory for a slot with Assign and picks the first MoveState from the returned
 * index. It then loops, running the step coroutine for the current state; each step writes
 * m_CurrentState to choose the next one, until ABORT ends the loop. Riders walk in, ride a box
 * along the sliding points and leave. Index 2 is the director instead: it waits at the start point
 * and answers the Wrapping flag that riders set on the shared ToyFactory component.
 * SetCharacterSpriteInfo must run before SetCharacterSpriteEnable, since the latter reads the
 * sprites and accessory names it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CharacterState_Decoparts_ToyFactory : CharacterState_DecopartsBase
{
	ToyFactory						m_Deco = null;
	/// <summary>
	/// Per-character slot data returned by ToyFactory.Assign; null when Assign gives none, which
	/// sends the routine straight to ABORT.
	/// </summary>
	ToyFactory.RoutineParam			m_Param = null;
	ToyFactory.MoveState			m_CurrentState = ToyFactory.MoveState.ABORT;
	/// <summary>
	/// Names of active BODY accessories; created once and only appended to, without duplicates, so
	/// it covers every body accessory seen across calls.
	/// </summary>
	private List<string>			m_WearBodyList = null;
	/// <summary>
	/// Name of the last active HEAD accessory found by SetCharacterSpriteInfo; stays empty if none,
	/// and then the head toggle is skipped.
	/// </summary>
	string							m_CharacterWearHead = string.Empty;
	exSprite						m_CharacterSprite = null;
	List<exSprite>					m_CharacterOptionSprites = null;
	
	public CharacterState_Decoparts_ToyFactory(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_ToyFactory)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		animeManager.SetActiveShadow(true);
		RestoreShadow();
		SetRotate(0.0f);
		// The box is handed back only when a slot was assigned, so a character that aborted at
		// once touches no box.
		if( m_Deco != null && m_Param != null ) m_Deco.ReleaseBox(m_Param);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		RestoreShadow();
		if( m_Deco != null && m_Param != null )
		{
			// Returns the decoration and this character's box to rest before the base move runs.
			// The character is also shown again, since it may have been hidden mid-ride.
			m_Deco.transform.localScale = Vector3.one;
			m_Deco.transform.localRotation = Quaternion.Euler(Vector3.zero);
			m_Deco.ResetDoor();
			m_Deco.CloseWindow();
			m_Deco.ResetBoxParams(m_Param);
			m_Deco.ResetBox(m_Param);
			m_Deco.ReleaseBox(m_Param);
			m_Deco.CanRide(m_Param.useMask);
		}
		SetCharacterSpriteEnable(true);
		animeManager.SetActiveShadow(true);
		RestoreShadow();
		SetRotate(0.0f);
		return base.OnDecopartsMoving();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Deco = decoparts.GetComponent<ToyFactory>();
		m_Param = m_Deco.Assign(character);
		// Index 2 becomes the director and any other index rides. With a null param the state is
		// ABORT: the default case yields once and the loop then breaks.
		if( m_Param != null && m_Param.index == 2)			m_CurrentState = ToyFactory.MoveState.DIRECTOR;
		else if( m_Param != null && m_Param.index != 2 )	m_CurrentState = ToyFactory.MoveState.GO_RIDING_POINT;
		else												m_CurrentState = ToyFactory.MoveState.ABORT;

		SetCharacterSpriteInfo();


		while( true )
		{
			switch( m_CurrentState )
			{
			case ToyFactory.MoveState.GO_RIDING_POINT :
				// The chosen step coroutine writes m_CurrentState, which the next pass of the
				// switch reads.
				RunAsyncAndBlockedResume(_GoRidingPoint());
				yield return null;
				break;
			case ToyFactory.MoveState.RIDING :
				RunAsyncAndBlockedResume(_Riding());
				yield return null;
				break;
			case ToyFactory.MoveState.FINISH :
				RunAsyncAndBlockedResume(_Finish());
				yield return null;
				break;
			case ToyFactory.MoveState.OUT_OF_HOUSE :
				RunAsyncAndBlockedResume(_OutOfHouse());
				yield return null;
				break;
			case ToyFactory.MoveState.DIRECTOR :
				RunAsyncAndBlockedResume(_DirectorAction());
				yield return null;
				break;
			default : 
				yield return null;
				break;
			}
			if( m_CurrentState == ToyFactory.MoveState.ABORT ) break;
		}
		yield return null;
	}

	private IEnumerator _GoRidingPoint()
	{
		// Runs through the threshold points, opens the door, runs through the entering points,
		// then closes the door behind the character.
		GotoRunningLinerNoNormalize(m_Param.thresholdPoints.ToArray());
		yield return null;
		m_Deco.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.enteringPoints.ToArray());
		yield return null;
		m_Deco.CloseDoor();
		m_Deco.SetLight(true);
		SetLookDirection(m_Deco.GetCenter());
		// Parks the box one unit below the start point with the same 500 z offset that _Riding
		// adds while sliding.
		m_Param.box.transform.position = m_Param.startPoint + Vector3.down + new Vector3(0.0f, 0.0f, 500.0f);
		// The character is hidden while it runs onto the start point and shown again once there.
		SetCharacterSpriteEnable(false);
		GotoRunningLinerNoNormalize(m_Param.startPoint, false);
		yield return null;
		SetCharacterSpriteEnable(true);
		m_CurrentState = ToyFactory.MoveState.RIDING;
		yield return null;
	}

	private IEnumerator _Riding() {

		HideShadow();
		// Chosen once per ride as 0 or 1, so every route with several animations uses the same
		// index. A route with one animation gets Range(0, 1), which is 0.
		int animNum = UnityEngine.Random.Range(0, 2);
		CharaAnime currentAnime = animeManager.CurrentAnime;
		CharaAnime nextAnime = CharaAnime.None;
		m_Deco.PlayBeltAnimation();
		foreach (ToyFactory.Route route in m_Param.slidingPoints) {
			Vector3 charaOffset = new Vector3(0.0f, -1.0f, 0.0f);
			Vector3 fromPosition = GetPosition();
			Vector3 toPosition = route.position;
			Vector3 offset = new Vector3(0.0f, 0.0f, 500.0f);
			Vector3 standOffset = new Vector3(0.0f, 0.0f, 0.0f);
			Vector3 slideOffset = new Vector3(0.0f, -1.0f, 0.0f);
			float fromRotate = GetRotate();
			// When the decoration is turned, both rotations are mirrored by negating them.
			float toRotate = !m_Deco.IsTurned() ? (float)route.charaRotate : (float)-route.charaRotate;
			float fromBoatRotate = 0.0f;
			float toBoatRotate = !m_Deco.IsTurned() ? (float)route.boxRotate : (float)-route.boxRotate;
			// Faces by travel direction, flipped by isRight. Moving left (from.x 5 > to.x 2) with
			// isRight false gives SetLeftOrRight(true); with isRight true it gives false.
			character.SetLeftOrRight(fromPosition.x > toPosition.x ^ route.isRight);
			character.SetFrontOrBack(route.isFront);
			Character.DIRECTION currentDirection = character.Direction;
			int animIndex = UnityEngine.Random.Range(0, route.animes.Length);
			if (route.animes.Length > 1) {
				nextAnime = route.animes[animNum];
				animeManager.PlayLoop(route.animes[animNum]);
			}
			else {
				nextAnime = route.animes[animIndex];
				animeManager.PlayLoop(route.animes[animIndex]);
			}
			// Re-caches the active child sprites whenever the animation changes, since a different
			// set may now be active.
			if (currentAnime != nextAnime) SetCharacterSpriteInfo();

			if (route.disableChara) {
				SetCharacterSpriteEnable(false);
			}
			else {
				SetCharacterSpriteEnable(true);
			}
			m_Deco.SetToyPresentBox(m_Param, route);
			if (m_Param.index ==0 )  m_Deco.PlayBoxShakeAnimation(m_Param.box);
			// Duration is the x/y distance over slideSpeed, with z ignored by the Vector2 cast. A
			// distance of 3 at speed 1.5 takes 2 seconds.
			float t = 0.0f, time = ((Vector2)(toPosition - fromPosition)).magnitude / route.slideSpeed;
			while( t < time )
			{
				t = t + Time.deltaTime;
				float r = t / time;
				m_Param.box.transform.position = Vector3.Lerp(fromPosition + offset + slideOffset, toPosition + offset + slideOffset, r);
				m_Param.box.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.LerpAngle(fromBoatRotate, toBoatRotate, r));
				SetPosition(Vector3.Lerp(fromPosition + m_Deco.RevisionTurn(route.sitOffset) + standOffset + slideOffset, toPosition + m_Deco.RevisionTurn(route.sitOffset)+ standOffset + slideOffset, r));
				SetRotate(Mathf.LerpAngle(fromRotate, toRotate, r));
				yield return 0;
			}
			// Snaps exactly onto the route point, because the lerp stops on whichever frame passes
			// time.
			SetPosition(toPosition);
			if (route.isWrapping) {
				// At a wrapping point the character drops one unit and raises Wrapping for the
				// director to react to. After half a second it is hidden and put back on the
				// point.
				SetPosition(toPosition + charaOffset);
				m_Deco.Wrapping = true;
				yield return new WaitForSeconds(0.5f);
				SetCharacterSpriteEnable(false);
				SetPosition(toPosition);
			}

			if (route.isEnd) {
				m_Deco.CanRide(m_Param.useMask);
			}
			currentAnime = nextAnime;
		}
		m_Deco.PlayDisappearAnimation(m_Param.box);
		yield return new WaitForSeconds(1.0f);

		// Index 1 walks back out through the house. Other riders reappear, play a random reaction
		// and jump to the exit.
		if (m_Param.index == 1) {
			SetPosition(m_Param.startPoint);
			m_Deco.ResetBox(m_Param);
			m_Deco.ResetBoxParams(m_Param);
			m_CurrentState = ToyFactory.MoveState.OUT_OF_HOUSE;
			yield break;
		}
		else {
			SetCharacterSpriteEnable(true);
			m_Deco.ResetBox(m_Param);
			m_Deco.ResetBoxParams(m_Param);
			yield return null;
			// Range(0, 2) yields 0 or 1, so one of the two reactions always plays.
			switch (UnityEngine.Random.Range(0, 2)) {
			case 0:
				PlayAnimeAsync(CharaAnime.Glad, 3);
				yield return null;
				break;
			case 1:
				PlayAnimeAsync(CharaAnime.FarmCare);
				yield return null;
				break;
			}
			SetLookDirection(m_Param.exitPoint);
			PlayJumpMotionAsync(m_Param.exitPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			m_CurrentState = ToyFactory.MoveState.FINISH;
			yield return null;
		}

	}

	private IEnumerator _OutOfHouse()
	{
		SetCharacterSpriteEnable(true);
		// Reverses the point lists in place to walk the entry path backwards; they are this visit's
		// own clone of the RoutineParam.
		m_Param.enteringPoints.Reverse();
		GotoRunningLinerNoNormalize(m_Param.enteringPoints.ToArray());
		yield return null;
		m_Deco.OpenDoor();
		m_Param.thresholdPoints.Reverse();
		GotoRunningLinerNoNormalize(m_Param.thresholdPoints.ToArray());
		yield return null;
		m_Deco.CloseDoor();
		// Ends at the exit point; _Finish then runs there again, turns the light off and sets
		// ABORT.
		GotoRunningLinerNoNormalize(m_Param.exitPoint, false);
		m_CurrentState = ToyFactory.MoveState.FINISH;
		yield return null;
	}

	private IEnumerator _Finish()
	{
		m_Deco.SetLight(false);
		SetLookDirection(m_Param.exitPoint);
		GotoRunningLinerNoNormalize(m_Param.exitPoint, false);
		// Only here, or when no slot was given, does the state become ABORT, which ends
		// DecopartsRoutine's loop.
		m_CurrentState = ToyFactory.MoveState.ABORT;
		yield return null;
	}

	IEnumerator _DirectorAction()
	{
		// The director walks in without opening the door and waits at the start point facing the
		// centre.
		m_Deco.Acceptable();
		GotoRunningLinerNoNormalize(m_Param.thresholdPoints.ToArray());
		yield return null;
		GotoRunningLinerNoNormalize(m_Param.enteringPoints.ToArray());
		yield return null;
		GotoRunningLinerNoNormalize(m_Param.startPoint, false);
		yield return null;
		SetLookDirection(m_Deco.GetCenter());
		animeManager.PlayLoop(CharaAnime.Wait);
		float t = 0.0f;
		float time = m_Deco.m_WaitDirectionTime;
		// The wait timer restarts whenever WaitChara reports true, so the director leaves after
		// m_WaitDirectionTime idle seconds or on abort. With a wait time of 5 and a true result at
		// 3s, counting starts over from 0.
		while (!RequestingAbort() &&t < time) {
			// Answers a rider's wrapping with the lever and arm animations and a Paint motion,
			// then clears the flag so each wrap is handled once.
			if (m_Deco.Wrapping) {
				m_Deco.PlayLeverOnAnimation();
				m_Deco.PlayArmAnimation();
				PlayAnimeAsync(CharaAnime.Paint);
				yield return null;
				m_Deco.Wrapping = false;
			}
			animeManager.PlayLoop(CharaAnime.Wait);
			if (m_Deco.WaitChara()) {
				t = 0.0f;
			}
			t += Time.deltaTime;
			yield return null;
		}
		m_Deco.CanRide(m_Param.useMask);
		m_CurrentState = ToyFactory.MoveState.FINISH;
		yield return null;
	}

	/// <summary>
	/// The main sprite is fetched once. The option list is rebuilt from the currently active
	/// sprites each call; GetComponentsInChildren also searches the character's own object, so the
	/// main sprite can be in it.
	/// </summary>
	private void SetCharacterSpriteInfo() {
		if (m_CharacterSprite == null) {
			m_CharacterSprite = character.GetComponent<exSprite>();
		}

		m_CharacterOptionSprites = new List<exSprite>();
		if (m_CharacterOptionSprites == null || m_CharacterOptionSprites.Count == 0) {
			foreach (exSprite optionSprite in character.GetComponentsInChildren<exSprite>()) {
				if (optionSprite.gameObject.activeSelf) {
					m_CharacterOptionSprites.Add(optionSprite);
				}
			}
		}

		if (m_WearBodyList == null) m_WearBodyList = new List<string>();
		// Accessories are scanned only while the accessory manager allows unsetting, matching the
		// check in SetCharacterSpriteEnable.
		if (character.m_AccessoryManager.CanUnset()) {
			foreach (Accessory accessory in character.m_AccessoryManager.GetAccessoryList()) {
				if (accessory.gameObject.activeSelf && accessory.gameObject.name.IndexOf("HEAD") != -1) {
					m_CharacterWearHead = accessory.gameObject.name.ToString();
				}
				if (accessory.gameObject.activeSelf && accessory.gameObject.name.IndexOf("BODY") != -1 && !m_WearBodyList.Contains(accessory.gameObject.name)) {
					m_WearBodyList.Add(accessory.gameObject.name.ToString());
				}
			}
		}
	}

	/// <summary>
	/// Shows or hides the cached HEAD and BODY accessory objects, found by name among the character
	/// transform's direct children. It then toggles the main and option sprites.
	/// </summary>
	private void SetCharacterSpriteEnable(bool enable) {

		if (character.m_AccessoryManager.CanUnset() && !string.IsNullOrEmpty(m_CharacterWearHead) && character.transform.FindChild(m_CharacterWearHead) != null) {
			character.transform.FindChild(m_CharacterWearHead).gameObject.SetActive(enable);
		}
		
		if (character.m_AccessoryManager.CanUnset() && m_WearBodyList.Count != 0) {
			foreach (string body in m_WearBodyList) {
				if (character.transform.FindChild(body) != null) {
					character.transform.FindChild(body).gameObject.SetActive(enable);
				}
			}
		}

		m_CharacterSprite.enabled = enable;
		foreach (exSprite exSprite in m_CharacterOptionSprites) {
			exSprite.enabled = enable;
		}
	}
}
