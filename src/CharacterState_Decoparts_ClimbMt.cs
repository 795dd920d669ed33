/*
 * Takes a cat up a mountain decoration and down its slide. DecopartsRoutine copies the route
 * points from Fujisan2.RoutineParam, runs and then walks through toActionPoints, poses at
 * actionPoint, waits at startSlidePoint, runs _Sliding over the slide routes with the shadow
 * hidden, and finally runs to exitPoint. OnDecopartsMoving resets the decoration's scale and
 * rotation and restores the shadow. OnFinished also restores the shadow, and calls Finish with
 * useFlag once the routine has started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterState_Decoparts_ClimbMt : CharacterState_DecopartsBase
{
	private Fujisan2				m_Decoparts = null;
	private Fujisan2.RoutineParam	m_Param = null;

	private Vector3		m_EntryPosition = Vector3.zero;
	private Vector3[]	m_ToActionPositions = null;
	private Vector3		m_ActionPosition = Vector3.zero;
	private Vector3[]	m_ToExitPositions = null;
	private Vector3		m_StartSlidePosition = Vector3.zero;
	private Vector3		m_ExitPosition = Vector3.zero;

	private Fujisan2			slide = null;
	/// <summary>
	/// Move type of the previous slide leg. Starting as Run makes the first Slide leg play the
	/// sit-down first; as a field it carries over between _Sliding calls.
	/// </summary>
	private Fujisan2.MoveType	beforeMoveType = Fujisan2.MoveType.Run;


	public CharacterState_Decoparts_ClimbMt
	( 
		Character chara, 
		CharacterAnimeManager anime,
		object param, 
		bool resume 
	) : base( chara, anime, CharacterState.Decoparts_ClimbMt )
	{
		// Do nothing.
	}

	public override void OnFinished()
	{
		// The shadow comes back before the base finishes, covering a cat stopped mid-slide; Finish
		// is skipped if m_Param was never set.
		this.RestoreShadow();
		base.OnFinished();
		if( this.m_Decoparts != null && this.m_Param != null ) {
			this.m_Decoparts.Finish( m_Param.useFlag );
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		this.RestoreShadow();

		if( this.m_Decoparts != null ) {
			// The decoration's transform is reset to unit scale and zero rotation before the base
			// class's move routine runs.
			m_Decoparts.transform.localScale = Vector3.one;
			m_Decoparts.transform.localRotation = Quaternion.Euler( Vector3.zero );
			this.m_Decoparts.OnDecopartsMoving();
		}

		this.RunAsyncAndBlockedResume( base.OnDecopartsMoving(), null );
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine( object param_, bool resumed )
	{
		// m_Decoparts and slide both come from this.decoparts, one through GetComponent and one
		// through a cast.
		this.m_Decoparts = this.decoparts.GetComponent<Fujisan2>();
		slide = (Fujisan2)this.decoparts;
		this.m_Param = (Fujisan2.RoutineParam)param_;

		this.m_EntryPosition		= this.m_Param.entryPoint;
		this.m_ToActionPositions	= this.m_Param.toActionPoints;
		this.m_ActionPosition		= this.m_Param.actionPoint;
		this.m_StartSlidePosition	= this.m_Param.startSlidePoint;
		this.m_ExitPosition			= this.m_Param.exitPoint;

		this.playing = true;

		int index = 0;
		if( this.m_ToActionPositions.Length > 0 ) {
			foreach( Vector3 p in this.m_ToActionPositions ) {	// 入口に近づく
				// The first climbTiredCount legs are run and the rest walked; for example, a count
				// of 2 with four points runs legs 0 and 1 and walks 2 and 3.
				if( index < m_Param.climbTiredCount ) {
					this.GotoRunningLinerNoNormalize( p, false, 1.0f );
				} else {
					this.GotoWalkLinerNoNormalize( p, null );
				}
				index++;
				yield return null;
			}
		}
		// 入口のとこ
		this.GotoWalkLinerNoNormalize( this.m_ActionPosition, null );
		yield return null;
		this.SetPosition( this.m_ActionPosition );
		this.PlayAnimeAndWaitTime( CharaAnime.SigPoseReserve );
		yield return null;

		this.animeManager.PlayLoop( CharaAnime.SigPose );
		this.WaitForSecondWithRequestingAbort( 2.0F );
		yield return null;

		this.PlayAnimeAndWaitTime( CharaAnime.SigPoseReserve );
		yield return null;

		this.GotoWalkLinerNoNormalize( this.m_StartSlidePosition, null );
		yield return null;

		this.PlayLoop( CharaAnime.Wait );
		yield return null;
		this.WaitForSecondWithRequestingAbort( 1.0F );
		yield return null;

		this.RunAsyncAndBlockedResume( this._Sliding( this.m_Param.slide ), null );
		yield return null;

		this.PlayAnimeAsync( CharaAnime.FarmCare );
		yield return null;

		playing = false;

		this.GotoRunningLinerNoNormalize( this.m_ExitPosition, false, 1.0f );
		yield return null;

		this.SetPosition( this.m_ExitPosition );
		yield return null;
	}

	/// <summary>
	/// MoveType.Unknown legs are slid as Slide legs.
	/// </summary>
	private IEnumerator _Sliding
	( 
		Fujisan2.Route[] routes,
		bool reverse = false
	)
	{
		Fujisan2.MoveType slideConvertTo = Fujisan2.MoveType.Slide;

		this.HideShadow();
		if( routes.Length > 0 ) {
			int routeIndex = 0;
			while( routeIndex < routes.Length ) {
				Fujisan2.Route route = routes[ routeIndex ];
				Vector3 fromPosition = this.GetPosition();
				Vector3 toPosition = route.p;
				// The rotation is mirrored when the decoration is turned. Facing compares the x of
				// start and target, inverted by reverseLR.
				float charaRotate	= (!this.decoparts.IsTurned()) ? route.charaRotate : -route.charaRotate;
				float moveSpeed		= this.character.WalkSpeed;
				CharaAnime	animeType	= CharaAnime.Walk;

				Character.DIRECTION	beforeDirection		= this.character.Direction;
				this.character.SetLeftOrRight( ( fromPosition.x > toPosition.x ) != route.reverseLR );
				this.character.SetFrontOrBack( route.front );
				Character.DIRECTION	currentDirection	= this.character.Direction;

				Fujisan2.MoveType moveType = route.moveType;
				if( moveType == Fujisan2.MoveType.Unknown ) {
					moveType = slideConvertTo;
				}

				switch( moveType ) {
				case Fujisan2.MoveType.Slide:
					// Entering a slide from another move type first plays Sitdown in place with
					// the previous facing, shifted by sitdownOffset corrected through
					// RevisionTurn, then switches to the new facing.
					if( this.beforeMoveType != Fujisan2.MoveType.Slide ) {
						this.character.Direction = beforeDirection;
						this.animeManager.SetActiveShadow( false );
						this.PlayAnimeAndTransformAsync( 
							CharaAnime.Sitdown,
							fromPosition + this.slide.RevisionTurn( this.slide.sitdownOffset ),
							charaRotate,
							this.slide.sitdownTime
						);
						yield return null;
						this.character.Direction = currentDirection;
					}
					// Slide time is planar distance over slideSpeed; for example, 6 units at speed
					// 3 gives 2.
					this.PlayAnimeAndTransformAsync( 
						CharaAnime.Sit, 
						toPosition + this.slide.RevisionTurn( this.slide.sitdownOffset ), 
						charaRotate, 
						((Vector2)( toPosition - fromPosition )).magnitude / route.slideSpeed 
					);
					yield return null;
					break;
				// Other move types only update facing and beforeMoveType.
				default:
					break;
				}
				// A leg marked end stops the slide after its own move, before beforeMoveType is
				// updated.
				if( route.end == true ) {
					break;
				}
				this.beforeMoveType = moveType;
				++ routeIndex;
			}
		}
		this.RestoreShadow();
		this.animeManager.SetActiveShadow( true );
	}
}
