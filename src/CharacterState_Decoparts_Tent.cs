/*
 * Plays a character's visit to a tent decoration part as a fixed sequence: a run and tumble slide
 * in through the open door, a hidden sit with the door closed, a crouch toward the exit side, and
 * a walk out. Every waypoint is a parameter offset added to the tent's local position. The
 * character's position before the visit is kept so OnFinished can walk it back there. The shadow
 * is hidden while inside; it is restored and the tent finished both at the normal end and in
 * OnDecopartsMoving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterState_Decoparts_Tent : CharacterState_DecopartsBase
{
	//-----------------------------------------------------------------------------------
	// VARIABLES (PRIVATE)
	//-----------------------------------------------------------------------------------
	private Vector3	defaultPosition	=	Vector3.zero;
	
	//-----------------------------------------------------------------------------------
	// CONSTRUCTOR
	//-----------------------------------------------------------------------------------
	public CharacterState_Decoparts_Tent(Character chara, CharacterAnimeManager anime, object param, bool resume)
	:base(chara, anime, CharacterState.Decoparts_Tent)
	{
	}
	
	//-----------------------------------------------------------------------------------
	// EVENT HANDLING (PUBLIC)
	//-----------------------------------------------------------------------------------
	public override void OnFinished()
	{
		// defaultPosition stays Vector3.zero until the routine has run, so finishing earlier walks
		// the character toward the origin.
		GotoWalkLiner(defaultPosition);
		base.OnFinished();
	}
	
	//-----------------------------------------------------------------------------------
	// PROTECTED
	//-----------------------------------------------------------------------------------
	protected override IEnumerator OnDecopartsMoving()
	{
		// Here the base handler runs first, before the tent is finished and its door reset.
		RunAsyncAndBlockedResume( base.OnDecopartsMoving() );
		playing = false;
		if( decoparts != null ) {
			((Tent)decoparts).Finish();
		}
		animeManager.SetActiveShadow(true);
		if( decoparts != null ) {
			((Tent)decoparts).ResetDoor();
		}
		yield return null;
	}
	
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		Tent.RoutineParam param = (Tent.RoutineParam)param_;
		Tent tent = (Tent)decoparts;
		
		//
		// テントの位置を基準にして各座標を求めますよ。
		//
		defaultPosition	=	GetPosition();
		// Offsets are relative to the tent: a tent at (3,1,0) and entryPoint (-1,0,0) give an
		// entry position of (2,1,0).
		Vector3 entryPosition = decoparts.transform.localPosition + param.entryPoint;
		Vector3 thresholdPosition = decoparts.transform.localPosition + param.thresholdPoint;
		Vector3 stayPosition = decoparts.transform.localPosition + param.stayPoint;
		Vector3 slidingEndPosition = decoparts.transform.localPosition + param.slidingEndPoint;
		Vector3 tentExitPosition = decoparts.transform.localPosition + param.tentExitPoint;
		Vector3 crouchPosition = decoparts.transform.localPosition + param.crouchPoint;
		Vector3 exitPosition = decoparts.transform.localPosition + param.exitPoint;
		
		//
		// Step 1. 滑りながらテントへ突入する。
		//
		playing = true;
		UpdateCharacterDivision(true);
		
		tent.OpenDoor();
		SetLookDirection(slidingEndPosition);
		
		animeManager.Play(CharaAnime.Run);
		// Runs from entry to threshold in thresholdPointReachTime seconds. t is now/limit, so
		// halfway through that time the character is halfway there.
		float now=0.0f, limit=param.thresholdPointReachTime;
		while(now < limit) {
			now += Time.deltaTime;
			Vector3 position = Vector3.Lerp(entryPosition, thresholdPosition, now/limit);
			SetPosition(position);
			yield return null;
		}
		yield return null;
		GotoTumbleLiner(slidingEndPosition);//ここで滑る！
		
		yield return null;
		
		//
		// Step 2. テントに閉じ籠る。
		//
		tent.CloseDoor();
		animeManager.SetActiveShadow(false);
		animeManager.PlayLoop(CharaAnime.Sit);
		SetPosition(stayPosition);
		UpdateCharacterDivision(false);
		SetLookDirection(exitPosition);
		// _FirstStayAnimation lasts stayAnimTime plus one second. The loop below then waits for
		// the tent to stop animating before the crouch starts.
		RunAsyncAndBlockedResume(_FirstStayAnimation(param.stayAnimTime));
		yield return null;
		while(tent.IsAnimating()) { yield return null; }
		animeManager.PlayLoop(CharaAnime.Crouch);
		float now_a=0.0f, limit_a= param.crouchTime;
		while(now_a < limit_a) {
			now_a += Time.deltaTime;
			Vector3 position = Vector3.Lerp(stayPosition, tentExitPosition, now_a/limit_a);
			SetPosition(position);
			yield return null;
		}
		SetPosition(tentExitPosition);
		
		//
		// Step 3. テントを抜けて出口へ向かう。
		//
 		tent.OpenDoor();
		// The position jumps from tentExitPosition to crouchPosition without interpolation, then
		// holds for crouchWaitTime seconds.
		SetPosition(crouchPosition);
		float now_w=0.0f, limit_w=param.crouchWaitTime;
		while(now_w < limit_w) {
			now_w += Time.deltaTime;
			yield return null;
		}
		
		yield return null;
		playing = false;
		if(decoparts != null){
			tent.Finish();
		}
		animeManager.SetActiveShadow(true);
		GotoWalkLinerNoNormalize(exitPosition);
		yield return null;
		
		//終了
	}
	
	//-----------------------------------------------------------------------------------
	// PRIVATE
	//-----------------------------------------------------------------------------------
	private void UpdateCharacterDivision(bool IsEnteringRoom)
	{
		// Entering with TurnFlag true sets back plus right; leaving with it true sets front plus
		// left, the mirror of the false case.
		if( IsEnteringRoom == false ) {
			character.SetFront();
			if(objManager.TurnFlag == true) {
				character.SetLeft();
			} else {
				character.SetRight();
			}
		} else {
			character.SetBack();
			if(objManager.TurnFlag == true) {
				character.SetRight();
			} else {
				character.SetLeft();
			}
		}
	}

	
	//-----------------------------------------------------------------------------------
	// PROTECTED
	//-----------------------------------------------------------------------------------
	protected IEnumerator _FirstStayAnimation(float animTime)
	{
		float now=0.0f, limit=animTime;
		// Stops counting early once RequestingAbort returns true. The one-second wait after the
		// loop always runs, so this lasts at least one second.
		while(now < limit && RequestingAbort() == false ) {
			now += Time.deltaTime;
			yield return null;
		}
		yield return new WaitForSeconds(1.0f);
	}
}
