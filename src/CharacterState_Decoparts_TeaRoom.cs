/*
 * Drives a character through a tea-room decoration part in one of two modes chosen by the routine
 * parameter: sitting at an outside seat, or entering the room, sitting by the tea set and leaving
 * again. DecopartsRoutine stores the part, its parameter and the entry point in fields.
 * OnDecopartsMoving and OnFinished later read those fields to put the character back at the
 * entrance and to finish the part. Inside the room, the part's animation is locked around each
 * door sequence, and light and smog are on only while the character is inside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterState_Decoparts_TeaRoom : CharacterState_DecopartsBase
{
	//-----------------------------------------------------------------------------------
	// VARIABLES (PRIVATE)
	//-----------------------------------------------------------------------------------
	private TeaRoom		m_Decoparts		=	null;
	/// <summary>
	/// Set only by DecopartsRoutine. OnFinished calls Finish only when this and the part are
	/// non-null, so finishing before the routine starts leaves the part alone.
	/// </summary>
	private TeaRoom.RoutineParam	m_Param	=	null;
	/// <summary>
	/// Copied from the parameter's entry point. It is used to snap back to the entrance when the
	/// part is moved, and as the final run target when leaving the room.
	/// </summary>
	private Vector3		m_EntryPos		=	Vector3.zero;
	
	//-----------------------------------------------------------------------------------
	// CONSTRUCTOR
	//-----------------------------------------------------------------------------------
	public CharacterState_Decoparts_TeaRoom(Character chara, CharacterAnimeManager anime, object param, bool resume)
	:base(chara, anime, CharacterState.Decoparts_TeaRoom)
	{
	}
	
	//-----------------------------------------------------------------------------------
	// EVENT HANDLING (PUBLIC)
	//-----------------------------------------------------------------------------------
	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if( m_Decoparts != null && m_Param != null ) {
			m_Decoparts.Finish(m_Param.useMask);
		}
	}
	
	//-----------------------------------------------------------------------------------
	// PROTECTED
	//-----------------------------------------------------------------------------------
	protected override IEnumerator OnDecopartsMoving()
	{
		// Snaps the character back to the entry point and resets the part's scale, rotation, door
		// and window before the base handler runs.
		RestoreShadow();
		SetPosition(m_EntryPos);
		if( m_Decoparts != null ) {
			m_Decoparts.transform.localScale = Vector3.one;
			m_Decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);
			m_Decoparts.ResetDoor();
			m_Decoparts.CloseWindow();
		}
		RunAsyncAndBlockedResume( base.OnDecopartsMoving() );
		yield return null;
	}
	
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Decoparts = (TeaRoom)decoparts;
		m_Param = (TeaRoom.RoutineParam)param_;
		m_EntryPos = m_Param.entryPoint;
		//-----------------------------------------------------
		// モード処理
		//-----------------------------------------------------
		switch(m_Param.actionType) {
			// An action type other than SIT or ENTERING matches no case, so the routine ends
			// without moving the character.
			case TeaRoom.ActionType.SIT:		RunAsyncAndBlockedResume(_SitMode());	yield return null;	break;
			case TeaRoom.ActionType.ENTERING:	RunAsyncAndBlockedResume(_StayMode());	yield return null;	break;
		}
	}
	
	//-----------------------------------------------------------------------------------
	// PRIVATE
	//-----------------------------------------------------------------------------------
	private void UpdateCharacterDivision(bool IsEnteringRoom)
	{
		// TurnFlag mirrors the side. Entering with TurnFlag true gives back plus left, and with it
		// false gives back plus right; leaving uses front with the opposite sides.
		if( IsEnteringRoom == false ) {
			character.SetFront();
			if(objManager.TurnFlag == true) {
				character.SetRight();
			} else {
				character.SetLeft();
			}
		} else {
			character.SetBack();
			if(objManager.TurnFlag == true) {
				character.SetLeft();
			} else {
				character.SetRight();
			}
		}
	}
	
	private IEnumerator _SitMode() {
		TeaRoom.Sitting sittingParam=	m_Param.sittingParams;
		Vector3 fromPosition	=	m_Param.entryPoint;
		Vector3 toPosition		=	sittingParam.sitPoint;
		// Entry x 2 and seat x 5 give LEFT; a seat at x 1 gives RIGHT.
		Character.DIRECTION sitDirection = (fromPosition.x < toPosition.x) ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT;
		character.Direction = sitDirection;	//ちょっと強引にむりやり座っている席の向きに向いてくれ～～
		
		animeManager.Play( CharaAnime.Sitdown );
		
		//まずは普通に歩いて近づいていく
		float now	=	0.0f;
		float limit	=	0.5f;
		while( now < limit ) {
			now += Time.deltaTime;
			// On the last frame now can pass limit, e.g. 0.52 / 0.5. Vector3.Lerp clamps t to 1,
			// and the seat position is set explicitly after the loop.
			Vector3 position = Vector3.Lerp(fromPosition, toPosition, now/limit);
			SetPosition(position);
			yield return null;
		}
		//待機
		animeManager.PlayLoop( CharaAnime.Sit );
		SetPosition(toPosition);
		// The wait length passed here is a random float between 10 and 20 seconds.
		WaitForSecondWithRequestingAbort( Random.Range(10.0f, 20.0f) );
		yield return null;
		// Standing up turns back toward the entry point. The return slide takes 0.25 s, half the
		// 0.5 s approach.
		SetLookDirectionLR(fromPosition, false);
		animeManager.Play( CharaAnime.Situp );
		//出口へ向かって進む
		now		=	0.0f;
		limit	=	0.25f;
		while( now < limit ) {
			now += Time.deltaTime;
			Vector3 position = Vector3.Lerp(toPosition, fromPosition, now/limit);
			SetPosition(position);
			yield return null;
		}
		SetPosition(fromPosition);
		//ステートを変更して終了
		GotoWalkLinerNoNormalize(fromPosition);
		yield return null;
	}
	
	private IEnumerator _StayMode() {
		TeaRoom.Entering enteringParam =	m_Param.enteringParams;
		Vector3 thresholdPosition	=	enteringParam.thresholdPoint;
		Vector3 stayPosition		=	enteringParam.stayPoint;
		Vector3 teaPosition			=	enteringParam.teaPoint;
		// Point 80% of the way from the stay point to the tea set: stay (0,0,0) and tea (10,0,0)
		// give (8,0,0). The character walks here, then slides the last stretch while sitting down.
		Vector3 middlePosition		=	Vector3.Lerp( stayPosition, teaPosition, 0.8f );
		
		UpdateCharacterDivision(true);
		animeManager.Play(CharaAnime.Wait);
		yield return new WaitForSeconds(0.5f);
		//入口をV字に広げる
		m_Decoparts.RequestLockAnimation(true);
		while(m_Decoparts.IsAnimating()) { yield return null; }
		RunAsyncAndBlockedResume(m_Decoparts.OpenDoor());
		yield return null;
		GotoRunningLinerNoNormalize(thresholdPosition);	//歩きではなく走る！
		yield return null;
		//部屋の中へ突入する
		GotoRunningLinerNoNormalize(stayPosition);	//歩きではなく走る！
		yield return null;
		RunAsyncAndBlockedResume(m_Decoparts.CloseDoor());
		yield return null;
		m_Decoparts.RequestLockAnimation(false);
		//お茶セットに向かって進む
		playing = true;	//部屋の中では暗闇状態ですよ
		m_Decoparts.SetLight(true);
		m_Decoparts.SetSmog(true);
		character.Direction = (stayPosition.x < teaPosition.x) ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT;
		GotoWalkLinerNoNormalize(middlePosition);
		yield return null;
		//小物の前まで行ったので振り向きますよ
		SetDirection(true);
		animeManager.Play( CharaAnime.Sitdown );
		float now	=	0.0f;
		// Both slides last sitTime. With sitTime zero or less the loops are skipped and the
		// character stays at the middle point.
		float limit	=	enteringParam.sitTime;
		while( now < limit ) {
			now += Time.deltaTime;
			Vector3 position = Vector3.Lerp(middlePosition, teaPosition, now/limit);
			SetPosition(position);
			yield return null;
		}
		//待機
		animeManager.PlayLoop( CharaAnime.Sit );
		WaitForSecondWithRequestingAbort( Random.Range( enteringParam.minStaySec, enteringParam.maxStaySec ) );
		yield return null;
		animeManager.Play( CharaAnime.Situp );
		//退室前に移動
		now		=	0.0f;
		limit	=	enteringParam.sitTime;
		while( now < limit ) {
			now += Time.deltaTime;
			Vector3 position = Vector3.Lerp(teaPosition, middlePosition, now/limit);
			SetPosition(position);
			yield return null;
		}
		SetPosition(middlePosition);
		//扉前に移動
		m_Decoparts.RequestLockAnimation(true);
		// Leaving needs both no running animation and CanExitRoom true. The lock taken just before
		// is released after the door closes again outside.
		while( m_Decoparts.IsAnimating() || m_Decoparts.CanExitRoom() == false ) { yield return null; }
		character.Direction = (stayPosition.x < teaPosition.x) ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT;
		GotoWalkLinerNoNormalize(stayPosition);
		yield return null;
		//部屋から出て行きますよ
		playing = false;	//部屋の外なので明りはつけない
		m_Decoparts.SetLight(false);
		m_Decoparts.SetSmog(false);
		RunAsyncAndBlockedResume(m_Decoparts.OpenDoor());
		yield return null;
		GotoRunningLinerNoNormalize(thresholdPosition);	//歩きではなく走る！
		yield return null;
		GotoRunningLinerNoNormalize(m_EntryPos);	//歩きではなく走る！
		yield return null;
		SetNormalizePosition();	//扉を素通りした時に到達点が正規化された座標をとらないので、念のためだよ
		RunAsyncAndBlockedResume(m_Decoparts.CloseDoor());
		yield return null;
		m_Decoparts.RequestLockAnimation(false);
		//おまけ動作
		switch(Random.Range(0, 4)) {
			case 0:	//嬉しそうに生キャラがスキップ
				PlayAnimeAsync(CharaAnime.Glad);
				yield return null;
				break;
			case 1:	//つい作業を
				PlayAnimeAsync(CharaAnime.FarmCare);
				yield return null;
				break;
			case 2:	//ビックリ
				PlayAnimeAsync(CharaAnime.Tumble);
				yield return null;
				PlayAnimeAsync(CharaAnime.Surprise);
				yield return null;
				break;
		}
	}
}
