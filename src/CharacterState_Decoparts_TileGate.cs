/*
 * Walks a character through a tile-gate decoration part: to a waiting point, through the door once
 * the gate's current animation ends, and on to an exit point. All points are offsets from the
 * gate's local position. The door opens before the character passes and closes once it is 70% of
 * the way from the wait point to the exit.
 */
using UnityEngine;
using System.Collections;

public class CharacterState_Decoparts_TileGate : CharacterState_DecopartsBase
{
	//-----------------------------------------------------------------------------------
	// VARIABLES (PRIVATE)
	//-----------------------------------------------------------------------------------
	private TileGate			m_Decoparts		=	null;
	private TileGate.RoutineParam	m_Param		=	null;
	
	//-----------------------------------------------------------------------------------
	// CONSTRUCTOR
	//-----------------------------------------------------------------------------------
	public CharacterState_Decoparts_TileGate(Character chara, CharacterAnimeManager anime, object param, bool resume)
	:base(chara, anime, CharacterState.Decoparts_TileGate)
	{
	}
	
	//-----------------------------------------------------------------------------------
	// EVENT HANDLING (PUBLIC)
	//-----------------------------------------------------------------------------------
	public override void OnFinished()
	{
		base.OnFinished();
		// m_Decoparts is set only at the start of the routine, so a state finished before then
		// does not call Finish.
		if( m_Decoparts != null ) {
			m_Decoparts.Finish();
		}
	}
	
	//-----------------------------------------------------------------------------------
	// PROTECTED
	//-----------------------------------------------------------------------------------
	protected override IEnumerator OnDecopartsMoving()
	{
		if( m_Decoparts != null ) {
			m_Decoparts.transform.localScale = Vector3.one;
			m_Decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);
			m_Decoparts.ResetDoor();
		}
		RunAsyncAndBlockedResume( base.OnDecopartsMoving() );
		yield return null;
	}
	
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Decoparts= (TileGate)decoparts;
		m_Param		=	(TileGate.RoutineParam)param_;
		Vector3 basePosition	=	decoparts.transform.localPosition;
		Vector3 fromPosition	=	basePosition + m_Param.entryPoint;
		Vector3 waitPosition	=	basePosition + m_Param.waitPoint;
		Vector3 toPosition		=	basePosition + m_Param.exitPoint;
		// 決め打ちしていますよ
		character.Direction = (fromPosition.x < waitPosition.x) ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT;
		GotoWalkLinerNoNormalize( waitPosition );
		yield return null;
		// アニメーションの再生終了待ち
		animeManager.Play(CharaAnime.Wait);	//決め打ちしていますよ
		// Holds the character in Wait until the gate reports no animation playing, so the door
		// animation starts only after the current one.
		while( m_Decoparts.IsPlayingAnimation() ) { yield return null; }
		// ドアの開閉
		RunAsyncAndBlockedResume( m_Decoparts.PlayOpenDoorAnimation() );
		yield return null;	//決め打ちしていますよ
		// The door closes behind the character at 70% of the way: wait (0,0,0) and exit (10,0,0)
		// give (7,0,0).
		GotoWalkLinerNoNormalize(Vector3.Lerp(waitPosition, toPosition, 0.7f));	//決め打ちしていますよ
		yield return null;
		RunAsyncAndBlockedResume( m_Decoparts.PlayCloseDoorAnimation() );
		yield return null;
		// 移動
		GotoWalkLinerNoNormalize( toPosition );
		yield return null;
	}
}
