/*
 * Drives a cat through one visit to a circus trapeze decoration. DecopartsRoutine walks the
 * landingPoints route, waits for a swinging board to slow down or plays a threshold animation,
 * boards the trapeze and waits for a partner, then hands control to _Swing. _Swing integrates the
 * board's pendulum angle every frame and, when useMask is 0, may launch a jump onto the partner's
 * board along a Bezier arc. Two instances of this state coordinate through each other's swing and
 * end flags, read via trapeze.GetPartner. TapReaction feeds taps to _Swing through taped, and
 * OnDecopartsMoving and OnFinished level the board, restore the shadow and release the trapeze.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterState_Decoparts_CircusTrapeze : CharacterState_DecopartsBase
{
	/// <summary>
	/// Sub-steps of a jump inside _Swing: Situp and PostJump advance by timer to nextFlyPhase,
	/// WaitPreJump advances when the Jump1 animation callback fires, and Jumping turns into
	/// Exchange once the flight path is complete.
	/// </summary>
	public enum FlyPhase
	{
		None,
		Situp,
		PreJump,
		WaitPreJump,
		Jump,
		Jumping,
		PostJump,
		Exchange,
		FinishJump,
		WaitPlayAnimeFinished,
		Wait
	}
	/// <summary>
	/// Bit flags combined with |. _Swing tests some states with == and others with &amp;, so once
	/// Fly is added (Accelerate|Fly = 5) the exact-value checks for Accelerate and Decelerate no
	/// longer match.
	/// </summary>
	public enum Mode
	{
		Accelerate	= 0x01,
		Decelerate	= 0x02,
		Fly			= 0x04
	}

	/// <summary>
	/// Set at the start of DecopartsRoutine; while it is still null, OnFinished and
	/// OnDecopartsMoving leave the trapeze alone.
	/// </summary>
	private CircusTrapeze.RoutineParam routineParam = null;
	private Transform shadowTransform;
	/// <summary>
	/// Shadow's local position captured before any jump moves it; _RestoreShadowPosition puts it
	/// back.
	/// </summary>
	private Vector3 defaultShadowOffset;
	private CircusTrapeze trapeze;
	/// <summary>
	/// Raised once this cat is seated on the board; the partner's wait loop in DecopartsRoutine
	/// reads it to know this cat is ready.
	/// </summary>
	private bool swing;
	/// <summary>
	/// Set when this cat's swing ends without a jump; a partner riding along after its jump polls
	/// it to know when to hop off.
	/// </summary>
	private bool end;
	/// <summary>
	/// Tap flag: set only while playing, consumed and cleared once per frame by _Swing.
	/// </summary>
	private bool taped;

	public CharacterState_Decoparts_CircusTrapeze(Character chara, CharacterAnimeManager anime, object param, bool resume) : base(chara, anime, CharacterState.Decoparts_CircusTrapeze)
	{
		// Do nothing.
	}

	public override void OnFinished()
	{
		// Release runs in reverse order of acquisition: light off, EndUsed to undo the BeginUsed
		// count, GetOff, then Finish with this visit's useMask.
		base.OnFinished();
		SetRotate(0F);
		if( this.decoparts != null && this.routineParam != null ) {
			((CircusTrapeze)this.decoparts).SetLight( false );
			((CircusTrapeze)this.decoparts).EndUsed();
			((CircusTrapeze)this.decoparts).GetOff( this.routineParam );
			((CircusTrapeze)this.decoparts).Finish( this.routineParam.useMask );
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if( this.trapeze != null && this.routineParam != null ) {
			// The board is levelled, the trapeze's stored angle and speed are zeroed and the
			// shadow is put back before the base class moves the decoration, so no tilted board or
			// shifted shadow is carried along.
			this.trapeze.SetBoardAngle( 0F, this.routineParam.swing );
			this.trapeze.SetParam( 0F, 0F );
		}
		SetRotate( 0F );
		_RestoreShadowPosition();
		return base.OnDecopartsMoving();
	}

	private void _RestoreShadowPosition()
	{
		if( shadowTransform != null ) {
			shadowTransform.localPosition = defaultShadowOffset;
			shadowTransform.gameObject.SetActive( true );
		}
	}

	private Vector3 _CalcLandingOffset( float flyLength, Vector3 flyPosition )
	{
		// flyPosition is mapped from trapeze local space to world space.
		return trapeze.TransformPoint( flyPosition );
	}

	protected override IEnumerator DecopartsRoutine( object param_, bool resumed )
	{
		// The casts require the decoration to be a CircusTrapeze and the parameter a
		// CircusTrapeze.RoutineParam; the shadow offset is saved before anything moves it.
		trapeze = (CircusTrapeze)this.decoparts;
		routineParam = (CircusTrapeze.RoutineParam)param_;
		shadowTransform = this.character.transform.FindChild( "Shadow" );
		defaultShadowOffset = shadowTransform.localPosition;

		// BeginUsed counts this cat as a user. If it is the first user and GetGotoDecopartsChara
		// returns 0, CatController.GotoFreeCatToDecoparts is called to send a free cat here.
		trapeze.BeginUsed();
		if( trapeze.GetUsedCount() == 1 && decoparts.GetGotoDecopartsChara() == 0 ) {
			CatController.GotoFreeCatToDecoparts( this.objManager, false, 1 );
		}

		this.RunAsyncAndBlockedResume( _GoActionRoute(), null );
		yield return null;

		if( !trapeze.IsStoped() ) {	// 揺れ動いてたら
			this.SetLookDirection( trapeze.GetCenter() );
			this.animeManager.PlayLoop( CharaAnime.Wait, false );
			bool finished = false;
			// The Deceleate callback flips the captured local, and the loop below polls it once
			// per frame.
			trapeze.Deceleate(() => finished = true);	// で減速
			while( !finished ) {
				yield return null;
			}
			this.GotoRunningLinerNoNormalize( routineParam.sitStartPoint, false, 1.0f );
			yield return null;
		} else {	// 揺れ動いてなかったら
			// 廻転開始直後のアニメーション
			if( routineParam.threshouldActions.Count == 1 ) {
				// A single threshold action is used directly and played with a count of 2. With
				// several actions, Random.Range(int, int) excludes its upper bound, so Count 3
				// picks index 0, 1 or 2. With none, the cat goes straight to sitStartPoint.
				KeepGotoNoNormalize( routineParam.threshouldActions[0].point );
				yield return null;
				PlayAnimeAsync( routineParam.threshouldActions[0].anime, 2 );
				yield return null;
			} else if( routineParam.threshouldActions.Count > 1 ) {
				int animIndex = UnityEngine.Random.Range( 0, routineParam.threshouldActions.Count );
				KeepGotoNoNormalize( routineParam.threshouldActions[animIndex].point );
				yield return null;
				PlayAnimeAsync( routineParam.threshouldActions[animIndex].anime );
				yield return null;
			}
			KeepGotoNoNormalize( routineParam.sitStartPoint );
			yield return null;
		}

		swing = false;
		if( trapeze.GetUsedCount() <= 1 ) {	// 独占してたら
			trapeze.GetOn( this, routineParam );
			yield return null;

			// Minimum solo wait, drawn between minWaitTime and maxWaitTime.
			float time = UnityEngine.Random.Range( trapeze.minWaitTime, trapeze.maxWaitTime );
			float flipCount = 0F;

			this.SetPosition( routineParam.sitStartPoint );
			this.animeManager.PlayLoop( CharaAnime.Wait, false );
			yield return null;

			Vector3 sitPosition = trapeze.SetBoardAngle( 0F, routineParam.swing ).offset;
			// playing lets TapReaction record taps from here on.
			this.playing = true;
			trapeze.SetLight( true );
			this.SetLookDirection( trapeze.GetPartnerSwingPosition( routineParam.useMask ) );
			this.PlayAnimeAndMoveAsync( CharaAnime.Sitdown2, sitPosition, routineParam.sitTime );
			yield return null;

			// swing is raised only after the sit-down animation, so a waiting partner does not
			// start before this cat is seated.
			this.swing = true;
			this.animeManager.PlayLoop( CharaAnime.Sit2, false );

			// The loop exits only when a partner exists, that partner's swing is true, and either
			// the wait time has run out or a second user is counted.
			while( ( time > 0.0F && trapeze.GetUsedCount() <= 1 ) || ( ( trapeze.GetPartner(routineParam) == null ) || ( trapeze.GetPartner(routineParam).swing == false ) ) ) {
				float dt = UnityEngine.Time.deltaTime;
				flipCount += dt;
				time -= dt;
				yield return null;
			}

			yield return null;
		} else {	// ２人で廻ってんなら
			// Second user: it sits down without the solo wait, and setting swing below ends the
			// first cat's wait loop.
			trapeze.GetOn( this, this.routineParam );
			this.SetPosition( routineParam.sitStartPoint );
			this.animeManager.PlayLoop( CharaAnime.Wait, false );
			yield return null;

			Vector3 sitPosition = trapeze.SetBoardAngle( 0F, routineParam.swing ).offset;
			this.SetLookDirection( trapeze.GetPartnerSwingPosition( routineParam.useMask ) );
			this.PlayAnimeAndMoveAsync( CharaAnime.Sitdown2, sitPosition, routineParam.sitTime );
			yield return null;
			this.animeManager.PlayLoop( CharaAnime.Sit2, false );
			yield return null;

			this.swing = true;
			yield return null;
		}

		// _Swing runs the whole swing and any jump. The reaction afterwards is Heartbroken when
		// swing is false, GladMute when no abort is requested, and the angry-or-heartbroken
		// animation otherwise.
		if( this.swing == true ) {
			this.RunAsyncAndBlockedResume( _Swing(), null );
			yield return null;
		}

		if( this.swing == false ) {
			PlayAnimeAsync( CharaAnime.Heartbroken, 5 );
			yield return null;
		} else if( !RequestingAbort() ) {
			PlayAnimeAsync( CharaAnime.GladMute, 3 );
			yield return null;
		} else {
			PlayAngryOrHeartBrokenAnimeAsync();
			yield return null;
		}
	}

	private void _SetAngle( float angle )
	{
		// SetBoardAngle tilts the board and returns where the seated cat belongs; the cat takes
		// both the offset and the angle.
		var posang = trapeze.SetBoardAngle( angle, routineParam.swing );
		SetPosition( posang.offset );
		SetRotate( posang.angle );
	}

	// 連打でブースト
	protected override void TapReaction()
	{
		// Taps before seating are ignored because playing is still false; _Swing clears taped each
		// frame, so a tap boosts a single frame only.
		if( this.playing ) {
			taped = true;
		}
	}

	IEnumerator _GoActionRoute()
	{
		// For each leg, the cat faces left or right by comparing the x of start and target,
		// inverted when route.turn is set. The move gets planar distance over route.speed as its
		// time; for example, from (0,0,1) to (3,4,0) at speed 2 the Vector2 cast drops z, giving 5
		// / 2 = 2.5.
		foreach( CircusTrapeze.Route route in routineParam.landingPoints ) {
			Vector3 fromPosition = GetPosition();
			Vector3 toPosition = route.p;
			character.SetLeftOrRight( (fromPosition.x > toPosition.x) != route.turn );
			character.SetFrontOrBack( route.front );
			PlayAnimeAndTransformAsync( route.anime, toPosition, 0.0F, ((Vector2)(toPosition - fromPosition)).magnitude / route.speed );
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// Reverses landingPoints in place; they are this visit's own clone of the routes.
	/// </summary>
	IEnumerator _ExitAtionRoute()
	{
		// The reversed legs run from the last landing point back to the first; a second call would
		// restore the original order.
		this.routineParam.landingPoints.Reverse();

		foreach( CircusTrapeze.Route route in routineParam.landingPoints ) {
			Vector3 fromPosition = GetPosition();
			Vector3 toPosition = route.p;
			character.SetLeftOrRight( (fromPosition.x > toPosition.x) != route.turn );
			character.SetFrontOrBack( route.front );
			PlayAnimeAndTransformAsync( route.anime, toPosition, 0.0F, ((Vector2)(toPosition - fromPosition)).magnitude / route.speed );
			yield return null;
		}
		yield return null;
	}

	IEnumerator _Swing()
	{
		float angle			= -0.001F;
		// Each cat gets randomised tuning: maximum speed ×1–1.15, starting speed ×0.8–1.5,
		// restoring force ×1–1.1, acceleration multiplier ×1–1.2. The deceleration multiplier,
		// exit thresholds and jump limits come straight from the trapeze.
		float maxAngularSpeed = trapeze.maxAngularSpeed * UnityEngine.Random.Range(1.0f, 1.15f);
		float angularSpeed	= trapeze.startAngularSpeed * UnityEngine.Random.Range( 0.8F, 1.5F );
		float angularForce	= trapeze.angularForce * UnityEngine.Random.Range( 1.0F, 1.1F );
		float acceleForceMultipier	= trapeze.acceleForceMultipier * UnityEngine.Random.Range( 1F, 1.2F );
		float deceleForceMultipier	= trapeze.deceleForceMultipier;
		float exitAngle		= trapeze.exitAngular;
		float exitAngularSpeed	= trapeze.exitAngularSpeed;

		// 空中ジャンプに使うパラメータ
		float flyLimitAngularSpeed	= trapeze.flyLimitAngularSpeed;
		float flyKickAngle			= trapeze.flyKickAngle;

		Mode mode = Mode.Accelerate;
		float swingTime = UnityEngine.Random.Range( trapeze.minSwingTime, trapeze.maxSwingTime );
		bool angry = false;
		FlyPhase flyPhase = FlyPhase.None;
		FlyPhase nextFlyPhase = FlyPhase.None;
		float flyAnimeTime = 0F;
		float flyAnimeTimeCount = 0F;
		float flyCharaRotate = 0F;
		Bezier2 flyPath = null;
		Vector3 beginShadowPosition = Vector3.zero;
		Vector3 endShadowPosition = Vector3.zero;
		int partiion = 8;
		// Each frame is split into 8 physics sub-steps of deltaTime × timeScale / 8, so the total
		// advance stays deltaTime × timeScale with finer integration; for example, deltaTime 0.016
		// and timeScale 2 give 0.004 per sub-step.
		float timeScale = trapeze.timeScale / partiion;

		// Only a cat whose useMask is 0 may jump.
		bool fly = (routineParam.useMask == 0);
		float flyLength = 0F;
		if( fly ) {
			// ２人の時しかジャンプしないので時間を半分にして、
			// １人の時は中心ポイントで入れ替わる用にする
			swingTime *= 0.5F;
		}

		while( true ) {
			float dt = UnityEngine.Time.deltaTime;
			float realDt = dt;
			dt *= timeScale;
			// swingTime counts unscaled seconds, unlike dt.
			swingTime -= realDt;

			if( mode == Mode.Accelerate ) {
				// Acceleration ends when a non-jumping cat's swingTime runs out, when swingTime
				// drops below -10 (a jump-eligible cat that never met the jump conditions), or on
				// abort, which also marks the cat angry. Assigning Decelerate drops the Accelerate
				// bit.
				if( ( fly == false && swingTime < 0 ) ||
					(swingTime < -10.0F) ||
					RequestingAbort() )
				{
					mode = Mode.Decelerate;
					if( this.RequestingAbort() ) {
						angry = true;
					}
				} else if( fly && swingTime < 0 && angularSpeed < flyLimitAngularSpeed && flyKickAngle < angle )	// ジャンプ
				{
					// The jump starts once the halved swing time is over, the speed is below
					// flyLimitAngularSpeed and the angle exceeds flyKickAngle; clearing fly makes
					// it one-shot. Each of the three passes sets Fly and redraws flyLength, so
					// flyLength ends as the third draw between minFlyLength and maxFlyLength.
					fly = false;
					Vector3 center = this.trapeze.GetCenter();
					int tryCount = 0;
					while( tryCount < 3 ) {
						float length = UnityEngine.Random.Range( trapeze.minFlyLength, trapeze.maxFlyLength );
						Vector3 p = center + _CalcLandingOffset( length, this.trapeze.GetPartnerBoardTransform(routineParam) );
						mode |= Mode.Fly;
						flyLength = length;
						tryCount += 1;
					}
				}
			}
			// Stopping requires mode to be exactly Decelerate, with no Fly bit, and both |angle|
			// and |angularSpeed| under the exit thresholds. The board is then levelled and the cat
			// sits for 0.5 s before leaving the loop.
			if( mode == Mode.Decelerate && Mathf.Abs(angle) < exitAngle && Mathf.Abs(angularSpeed) < exitAngularSpeed )	// 停止
			{
				_SetAngle(0.0F);
				yield return new WaitForSeconds(0.5F);
				break;
			}

			if( (mode & Mode.Fly) != 0 ) {	// ジャンプ
				// Timed phases count real seconds against flyAnimeTime and switch to nextFlyPhase
				// when it runs out.
				if( flyPhase == FlyPhase.Situp || flyPhase == FlyPhase.PostJump ) {
					flyAnimeTimeCount += realDt;
					if( flyAnimeTimeCount >= flyAnimeTime ) {
						flyPhase = nextFlyPhase;
					}
				}
				// First pass of a jump: sit up for the Situp animation's length, then go to
				// PreJump.
				if( flyPhase == FlyPhase.None ) {
					nextFlyPhase = FlyPhase.PreJump;
					flyPhase = FlyPhase.Situp;
					flyAnimeTimeCount = 0F;
					flyAnimeTime = animeManager.GetAnimeLength( CharaAnime.Situp );
					this.animeManager.Play( CharaAnime.Situp, null );
				} else if( flyPhase == FlyPhase.PreJump ) {
					// WaitPreJump holds until the Jump1 callback sets Jump, which can happen
					// between frames.
					flyPhase = FlyPhase.WaitPreJump;
					this.animeManager.Play( CharaAnime.Jump1, () => {
						flyPhase = FlyPhase.Jump;
					});
				} else if( flyPhase == FlyPhase.Jump ) {
					// Adding Decelerate brakes the remaining swing, and jumpDecelerate is added to
					// the speed. The path is a quadratic Bezier from the current position to the
					// partner board's world point, with its control point at the midpoint raised
					// by jumpHeightCoeff; for example, begin (0,0,0), end (4,0,0) and coefficient
					// 1 give middle (2,1,0). Flight time is curve length over flySpeed.
					mode |= Mode.Decelerate;
					angularSpeed += trapeze.jumpDecelerate;
					flyPhase = FlyPhase.Jumping;
					this.animeManager.Play( CharaAnime.Jump2, null );

					Vector3 begin = GetPosition();
					Vector3 end = _CalcLandingOffset( flyLength, this.trapeze.GetPartnerBoardTransform(routineParam) );
					Vector3 middle = (begin + end) * 0.5F + new Vector3( 0F, 1.0F, 0F ) * trapeze.jumpHeightCoeff;
					flyPath = new Bezier2( begin, middle, end );
					flyAnimeTimeCount = 0F;
					flyAnimeTime = flyPath.GetLength() / trapeze.flySpeed;
					beginShadowPosition = begin;
					endShadowPosition = end;
				}
			}
			bool playVoice = false;

			for( int i = 0; i < partiion; ++ i ) {
				angle += angularSpeed * dt;

				// The force always points back toward angle 0. It is scaled up by
				// acceleForceMultipier (times tapCoeff if tapped) when Accelerate is set and force
				// and speed share a sign. It is scaled by deceleForceMultipier when Decelerate is
				// set and they differ. For example, angle 0.2 and speed -1 give sign -angularForce
				// and a positive product, so the cat accelerates. With both bits set, the
				// acceleration test wins.
				float sign = (angle > 0.0F) ? -angularForce: angularForce;
				if( (mode & Mode.Accelerate) != 0 && angularSpeed * sign > 0.0F ) {
					if( taped ) {
						playVoice = true;
						sign *= acceleForceMultipier * trapeze.tapCoeff;
					} else {
						sign *= acceleForceMultipier;
					}
				} else if( (mode & Mode.Decelerate) != 0 && angularSpeed * sign < 0.0F ) {
					sign *= deceleForceMultipier;
				}
				angularSpeed += sign * dt;
				angularSpeed = Mathf.Clamp( angularSpeed, -maxAngularSpeed, maxAngularSpeed );
			}
			// The glad sound plays at most once per frame, however many sub-steps saw the tap.
			taped = false;
			if( playVoice ) {
				animeManager.PlayGladSE();
			}

			if( (mode & Mode.Fly) == 0 ) {
				// ジャンプしてないなら
				_SetAngle( angle );
			} else {
				// ジャンプしてるなら
				if( flyPhase == FlyPhase.Situp ) {	// 起き上がる
					TrapezeSwingView.CharaPosition topPosition = trapeze.SetBoardAngle( angle, routineParam.swing );
					// The cat rises from the seat by lerping from zero to GetSitupOffset as the
					// timer runs; halfway through it has half the offset.
					SetPosition( topPosition.offset + Vector3.Lerp( Vector3.zero, trapeze.GetSitupOffset(), flyAnimeTimeCount / flyAnimeTime ) );
					SetRotate( topPosition.angle );
				} else if( flyPhase == FlyPhase.WaitPreJump ) {
					TrapezeSwingView.CharaPosition topPosition = trapeze.SetBoardAngle( angle, routineParam.swing );
					SetPosition( topPosition.offset + trapeze.GetSitupOffset() );
					SetRotate( topPosition.angle );
					// The rotation at takeoff is saved so it can unwind during the flight.
					flyCharaRotate = topPosition.angle;
				} else if( flyPhase == FlyPhase.Jumping ) {	// ジャンプ中
					if( flyCharaRotate != 0.0F ) {
						// Rotation eases toward 0 at flyCharaRotateReivion per real second and
						// stops at 0; for example, 30 with rate 60 and 0.1 s gives 24.
						float revision = trapeze.flyCharaRotateReivion * realDt;
						if( flyCharaRotate > 0.0F ) {
							flyCharaRotate = Mathf.Max( flyCharaRotate - revision, 0.0F );
						} else {
							flyCharaRotate = Mathf.Min( flyCharaRotate + revision, 0.0F );
						}
						SetRotate( flyCharaRotate );
					}

					flyAnimeTimeCount += realDt;
					float time = Mathf.Clamp01( flyAnimeTimeCount / flyAnimeTime );
					SetPosition( flyPath.GetPointAtTime( time ) );
					trapeze.SetBoardAngle( angle, routineParam.swing );
					// The shadow follows the straight line between takeoff and landing while the
					// cat follows the arc; subtracting the cat's position turns that into the
					// shadow's local offset.
					shadowTransform.localPosition = Vector3.Lerp( beginShadowPosition, endShadowPosition, time ) - GetPosition();
					if( time >= 1.0F ) {	// ジャンプ終了
						Debug.Log( "@@@Exchange" );
						// On landing, the board's angle and speed are passed to trapeze.SetParam
						// and the cat snaps to its partner. The break leaves the while loop,
						// leading into the riding phase below.
						flyPhase = FlyPhase.Exchange;
						this.SetRotate( 0.0F );

						trapeze.Deceleate( null );
						trapeze.SetParam( angle, angularSpeed );
						SetPosition( trapeze.GetPartner(routineParam).GetPosition() );
						break;
					}
				} else if( flyPhase == FlyPhase.Exchange ) {
					// The trapeze keeps receiving the angle and speed; the cat jumps off to the
					// centre only when mode is exactly Decelerate and both values are under the
					// exit thresholds.
					SetLookDirection( trapeze.GetPartnerSwingPosition( routineParam.useMask ) );
					this.animeManager.Play( CharaAnime.Wait, null );
					trapeze.Deceleate( null );
					trapeze.SetParam( angle, angularSpeed );

					// チェックに失敗してたらすぐに降りさせる。
					if( mode == Mode.Decelerate && Mathf.Abs(angle) < exitAngle && Mathf.Abs(angularSpeed) < exitAngularSpeed ) {
						Debug.Log( "@@@Exit" );
						flyPhase = FlyPhase.PostJump;
						this.PlayJumpMotionAsync( trapeze.GetCenter(), DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT );
						yield return null;
						break;
					} else {
						// まだ揺れ動いてたら
						_SetAngle( angle );
					}
				} else {
					_SetAngle( angle );
				}
			}

			yield return null;
		}
		// ここで抜けて来た場合は、負けた方のみが入ってくる
		this.SetLookDirection( trapeze.GetCenter() );
		this.animeManager.PlayLoop( CharaAnime.Wait, false );
		while( flyPhase == FlyPhase.Exchange ) {
			// The cat that jumped rides at the partner's position plus standOffset, with the
			// partner's rotation, until the partner's end flag turns true.
			SetPosition( trapeze.GetPartner( routineParam ).GetPosition() + trapeze.standOffset );
			SetRotate( trapeze.GetPartner( routineParam ).GetRotate() );
			yield return null;
			if( trapeze.GetPartner( routineParam ).end == true ) {
				flyPhase = FlyPhase.FinishJump;
				break;
			}
		}


		playing = false;
		_RestoreShadowPosition();
		if( flyPhase == FlyPhase.FinishJump ) {
			this.end = true;
			// After riding, the cat jumps to the centre, nudged 0.1 toward -z.
			PlayJumpMotionAsync( trapeze.GetCenter() + new Vector3( 0.0F, 0.0F, -0.1F ), DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT );
		} else if( flyPhase != FlyPhase.PostJump ) {	// ジャンプ終了位置じゃない場合
			// Raising end releases a partner that is riding on this cat.
			this.end = true;

			PlayAnimeAndMoveAsync( CharaAnime.Situp, routineParam.sitStartPoint, routineParam.sitTime );
			yield return null;
			if( angry ) {
				// Range(0, 100) < 80 plays the angry animation on 80 of 100 rolls.
				if( UnityEngine.Random.Range( 0, 100 ) < 80 ) {
					PlayAngryOrHeartBrokenAnimeAsync();
					yield return null;
				}
			} else {
				PlayAnimeAsync( CharaAnime.Glad, 3 );
				yield return null;
			}
			if( !RequestingAbort() ) {
				GotoWalkLinerNoNormalize( routineParam.entryPoint, null );
			} else {
				GotoRunningLinerNoNormalize( routineParam.entryPoint, false, 1.0F );
			}
			yield return null;
		} else {	// どうせポストジャンプアニメはpos.zをちょっと奥にずらした現在位置で始まるからここではずらさない
			PlayAnimeAsync( CharaAnime.Jump3, false );
			yield return null;

			// 70 of 100 rolls pick Glad, the rest FarmCare.
			if( UnityEngine.Random.Range( 0, 100 ) < 70 ) {
				PlayAnimeAsync( CharaAnime.Glad, 3 );
			} else {
				PlayAnimeAsync( CharaAnime.FarmCare );
			}
			yield return null;
		}
	}

	private Vector3 _GetSwingPosition()
	{
		// Returns the partner cat's point when a partner exists, otherwise the trapeze centre.
		if( this.trapeze.GetPartner( this.routineParam ) == null ) {
			return this.trapeze.GetCenter();
		} else {
			return this.trapeze.GetPartnerCatTransform( this.routineParam );
		}
	}
}
