/*
 * Runs a character through a maze decoration as a small state machine. DecopartsRoutine reads the
 * HugeMaze component and RoutineParam, then loops WAIT, ACTION, FINISH, each step run through
 * RunAsyncAndBlockedResume and setting m_CurrentState for the next pass until it becomes ABORT.
 * ACTION applies each entry of the param's action list in order, and FINISH sends the character to
 * the exit point. OnFinished and OnDecopartsMoving clear playing and, once the routine has stored
 * deco and param, finish the decoration or stop its bell.
 */
using UnityEngine;
using System.Collections;

public class CharacterState_Decoparts_HugeMaze : CharacterState_DecopartsBase
{
	/// <summary>
	/// Set only when DecopartsRoutine starts, so the null checks in OnFinished and
	/// OnDecopartsMoving skip the decoration calls if the routine never ran.
	/// </summary>
	HugeMaze							m_Deco;
	HugeMaze.RoutineParam				m_Param;
	HugeMaze.MoveState					m_CurrentState;

	public CharacterState_Decoparts_HugeMaze(Character chara, CharacterAnimeManager anime, object param,bool resume) :
		base(chara, anime, CharacterState.Decoparts_HugeMaze)
	{}

	public override void OnFinished()
	{
		base.OnFinished();
		playing = false;
		if (m_Deco != null && m_Param != null) {
			m_Deco.Finish(m_Param.useMask);
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		playing = false;
		if (m_Deco != null && m_Param != null) {
			m_Deco.StopBellAnimation();
		}
		return base.OnDecopartsMoving();
	}

	// ルーチン

	protected override IEnumerator DecopartsRoutine(object param_,bool resumed)
	{
		m_Deco		= this.decoparts.GetComponent<HugeMaze>();
		m_Param		= (HugeMaze.RoutineParam)param_;
		m_CurrentState	= HugeMaze.MoveState.WAIT;
		playing		= true;

		// Ends when an abort is requested or a step leaves the state at ABORT; an unrecognised
		// state is mapped to ABORT on its pass.
		while(!RequestingAbort()) {
			switch (m_CurrentState) {
			case HugeMaze.MoveState.WAIT:
				RunAsyncAndBlockedResume(_Wait());
				yield return null;
				break;
			case HugeMaze.MoveState.ACTION:
				RunAsyncAndBlockedResume(_Action());
				yield return null;
				break;
			case HugeMaze.MoveState.FINISH:
				RunAsyncAndBlockedResume(_Finish());
				yield return null;
				break;
			default:
				m_CurrentState	= HugeMaze.MoveState.ABORT;
				yield return null;
				break;
			}

			if (m_CurrentState == HugeMaze.MoveState.ABORT) {
				playing		= false;
				break;
			}
		}

		yield return null;
	}

	// アクション(内部)

	IEnumerator _Wait()
	{
		// Moves straight on to ACTION, so WAIT costs a single frame.
		m_CurrentState	= HugeMaze.MoveState.ACTION;

		yield return null;
	}

	IEnumerator _Action()
	{
		if (m_Param.actions != null && m_Param.actions.Count > 0) {
			for (int i = 0; i < m_Param.actions.Count; i++) {
				if( m_Param.actions[i] != null ){
					HugeMaze.ActionParam action		= m_Param.actions[i];
					Vector3 fromPosition			= this.GetPosition();
					Vector3 toPosition				= action.p;
					// A turned maze mirrors the rotation, e.g. charaRotate 15 becomes -15.
					float charaRotate				= !m_Deco.IsTurned() ? action.charaRotate : -action.charaRotate;
					float speed						= action.speed;
					Character.DIRECTION beforedir	= character.Direction;
					// XOR with isRight: moving left (from.x > to.x) with isRight false faces left,
					// while isRight true flips it to right.
					character.SetLeftOrRight((fromPosition.x > toPosition.x) ^ action.isRight);
					character.SetFrontOrBack(action.isFront);
					Character.DIRECTION dir = character.Direction;
					if (dir != beforedir) animeManager.UpdateImage();

					if (action.isStay) {
						SetPosition(toPosition);
						switch( action.anime ){
						case CharaAnime.Wait:
							RunAsyncAndBlockedResume( _View() );
							yield return null;
							// Random.value lies in [0, 1], so actionRate 0.3 gives roughly a 30%
							// chance of five Heartbroken2 plays after looking around.
							if( UnityEngine.Random.value < action.actionRate ){
								this.PlayAnimeAsync( CharaAnime.Heartbroken2, 5 );
								yield return null;
							}
							break;
						default:
							this.PlayAnimeAsync(action.anime, action.actionCount);
							yield return null;
							break;
						}
					}
					else if (action.isJump) {
						PlayJumpMotionAsync(toPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
						yield return null;
					}
					else {
						// Duration is the planar distance divided by speed, ignoring z, e.g. a
						// distance of 3 at speed 1.5 takes 2 seconds.
						PlayLoopAnimeAndTransformAsync(action.anime, toPosition, charaRotate, ((Vector2)(toPosition - fromPosition)).magnitude / speed);
					}
					yield return null;
				}
			}

		}

		// Reached after all actions, or at once when the list is null or empty.
		m_CurrentState	= HugeMaze.MoveState.FINISH;

		yield return null;
	}

	IEnumerator _Finish()
	{
		SetLookDirection(m_Param.exitPoint);
		KeepGotoNoNormalize(m_Param.exitPoint);
		yield return null;
		// The integer Range excludes its upper bound, so it picks 0 or 1 with equal odds.
		switch( UnityEngine.Random.Range(0,2) ){
		case 0:
			PlayAnimeAsync(CharaAnime.Glad, 3);
			yield return null;
			break;
		case 1:
			PlayAnimeAsync(CharaAnime.FarmCare);
			yield return null;
			break;
		}

		m_CurrentState	= HugeMaze.MoveState.ABORT;

		yield return null;
	}

	IEnumerator _View(){
		// Four rounds of a two-second look-around followed by one second of Wait, each abortable.
		int viewCount = 4;
		while( viewCount > 0 ){
			LookAround( 2.0f, false );
			yield return null;
			animeManager.PlayLoop( CharaAnime.Wait );
			WaitForSecondWithRequestingAbort( 1.0f );
			yield return null;
			--viewCount;
			yield return null;
		}
		yield return null;
	}
}
