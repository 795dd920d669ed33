/*
 * Runs a character's visit to a playing street stall or toy workshop decoration. It runs to the
 * entry point, walks to the action point, then loops random Wait or Glad animations while turning
 * left or right. When the decoration stops, it walks to the exit point and records its last-use
 * time. After an abort, or if it never played, it has a 70% chance of jumping away angrily before
 * the state ends.
 */
using UnityEngine;
using System.Collections;
using System;

public class CharacterState_Decoparts_StreetStallVisitor : CharacterStateBase
{
	DecopartsManager m_Decoparts;
	System.Func<bool> m_IsPlaying;
	StreetStall.RoutineParam m_Params;

	public	CharacterState_Decoparts_StreetStallVisitor(
							Character		chara,
							CharacterAnimeManager anime,
							object			param,
							bool			resume
							)
							: base( chara, anime, CharacterState.Decoparts_StreetStallVisitor, CharacterStateType.Play )
	{
		RoutineTraits	= Character.ROUTINE_TRAITS.DelayMovedState;
	}

	private bool	_IsContinued()
	{
		return ( m_Decoparts != null ) && ( m_IsPlaying() ) && ( !RequestingAbort() );
	}

//---------------------------------------------------
	public override IEnumerator	Routine(
							object	param_,
							bool	resumed
							)
	{
		// A stall's or a toy workshop's visitor param, both with the same points.
		var		stall	= param_ as StreetStall.VisitorParam;
		var		workShop	= param_ as ToyWorkShop.VisitorParam;
		// param_ must be one of the two visitor types; a workshop param is copied into a stall
		// param so the rest of the routine uses one set of offsets.
		var		m_Param	= stall ?? new StreetStall.VisitorParam { m_Offset = workShop.m_Offset, m_ActionPoint = workShop.m_ActionPoint, m_ExitPoint = workShop.m_ExitPoint };
		m_Decoparts	= ( stall != null ) ? ( DecopartsManager )stall.m_Instance : workShop.m_Instance;
		// Playing is read live through the captured param, so the loop notices when the decoration
		// stops.
		m_IsPlaying	= ( stall != null ) ? ( System.Func<bool> )( () => stall.m_Instance.Playing ) : () => workShop.m_Instance.Playing;

		var		basePosition	= m_Decoparts.transform.localPosition;
		var		entryPosition	= basePosition + m_Param.m_Offset;
		var		actionPosition	= basePosition + m_Param.m_ActionPoint;
		var		exitPosition	= basePosition + m_Param.m_ExitPoint;

		GotoRunning( m_Decoparts.GetComponent<ObjectManager>(), m_Param.m_Offset );

		yield return	null;

		character.Direction		= ( ( entryPosition.x > actionPosition.x )?( Character.DIRECTION.LEFT  ): ( Character.DIRECTION.RIGHT ) ) | Character.DIRECTION.FRONT;
		KeepGotoNoNormalize( actionPosition );
		yield return	null;

		if( m_Decoparts == null )
		{
			PlayAnimeAsync( CharaAnime.Angry );
			yield return	null;

			QuitCurrentState();
			yield return	null;
		}

		float	playingAnime	= 0.0f;
		bool	played			= false;

		// Conditions are rechecked after each one-frame yield; 80% of passes play Wait and the
		// rest play Glad.
		while( _IsContinued() )
		{
			int		random	= UnityEngine.Random.Range( 0, 100 );
			played	= true;

			if ( random < 80 )
			{
				PlayAnimeAsync( CharaAnime.Wait, 2 );
			}
			else
			{
				PlayAnimeAsync( CharaAnime.Glad, 2 );
			}
			yield return	null;

			character.SetFront();
			if ( UnityEngine.Random.Range( 0, 2 ) == 0 )
			{
				character.SetLeft();
			}
			else
			{
				character.SetRight();
			}
		}

		// A loop that never ran counts as an abort, so arriving at a stopped decoration never
		// takes the happy exit.
		bool	abort	= RequestingAbort() || ( played == false );

		if ( ( m_Decoparts != null ) && ( abort == false ) )
		{
			PlayAnimeAsync( CharaAnime.Glad );
			yield return	null;
  
			// Leaving faces the opposite way from arrival.
			character.Direction	= ( entryPosition.x > actionPosition.x )?( Character.DIRECTION.RIGHT ): ( Character.DIRECTION.LEFT );
			KeepGotoNoNormalize( exitPosition );
			yield return	null;

			character.LastUseDecopartsTime	= GameController.GetNowTime();
		}
		else if ( UnityEngine.Random.Range( 0, 100 ) < 70 )
		{
			PlayAnimeAsync( CharaAnime.Angry );
			yield return	null;

			character.Direction	= ( entryPosition.x > actionPosition.x )?( Character.DIRECTION.RIGHT ): ( Character.DIRECTION.LEFT );

			PlayJumpMotionAsync( exitPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT );
			yield return	null;
		}

		QuitCurrentState();
		yield return	null;
	}
};
