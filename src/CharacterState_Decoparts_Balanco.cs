/*
 * Runs a character's ride on a swing. If the board is still moving, the character waits for it to
 * stop; otherwise it may go to a threshold point and play an animation first. It then sits and
 * swings under a spring-like force that is boosted while the swing time lasts and damped
 * afterwards until the board settles. With a random chance the ride instead ends in a jump along a
 * Bezier arc, driven by the FlyPhase steps, after which the board keeps swinging on its own. Taps
 * while seated set a flag that the next frame's integration consumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterState_Decoparts_Balanco : CharacterState_DecopartsBase
{
	/// <summary>
	/// These are bit flags combined with |=. The == checks on mode match only when no other flag is
	/// set, so once Fly or Decelerate is added, the acceleration branch stops running.
	/// </summary>
	public enum Mode
	{
		Accelerate = 1,
		Decelerate = 2,
		Fly = 4,
	};

	public enum FlyPhase	
	{
		None = 0,
		Situp,
		PreJump,
		WaitPreJump,
		Jump,
		Jumping,
		PostJump,
		WaitPlayAnimeFinished,
		Wait,
	}

	private Balanco.RoutineParam	routineParam;				// ルーチンのパラメータ
	private Transform				shadowTransform;			// シャドウTransform
	/// <summary>
	/// Captured when the routine starts so _RestoreShadowPosition can undo the shadow moves made
	/// during a flight.
	/// </summary>
	private	Vector3					defaultShadowOffset;		// デフォルトのシャドウオフセット

	private Balanco 				balanco;					// トラブランコ
	/// <summary>
	/// Set by TapReaction while playing and cleared after each frame's integration, so one tap
	/// affects a single frame.
	/// </summary>
	private bool					taped;

	public CharacterState_Decoparts_Balanco (Character chara, CharacterAnimeManager anime, object param, bool resume) : 
		base (chara, anime, CharacterState.Decoparts_Balanco) {
	}

	public override void OnFinished ()
	{
		base.OnFinished ();
		SetRotate(0f);
		// 使用中のデコパーツがあったら終了処理
		if (decoparts != null) {
			((Balanco)decoparts).Finish();
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		// 登場するときにはている状態から戻す
		if(balanco != null) {
			balanco.SetBoardAngle(0f);
			balanco.SetParam(0f, 0f);
		}
		SetRotate(0f);
		_RestoreShadowPosition();
		return base.OnDecopartsMoving ();
	}

	// シャドウの座標復帰
	private void _RestoreShadowPosition()
	{
		if(shadowTransform != null) {
			shadowTransform.localPosition = defaultShadowOffset;
			shadowTransform.gameObject.SetActive(true);
		}
	}

	// ジャンプによって着地する相対位置を計算
	private Vector3 _CalcLandingOffset( float flyLength)
	{
		// Scales a fixed direction by flyLength before passing it to RevisionTurn; flyLength 1.5
		// gives (-3, -1.5, -1.5) as the input vector.
		return flyLength * balanco.RevisionTurn( new Vector3(-2,-1,-1));
	}

	protected override IEnumerator DecopartsRoutine (object param_, bool resumed)
	{
		balanco = (Balanco)decoparts;
		routineParam = (Balanco.RoutineParam)param_;
		
		shadowTransform = character.transform.FindChild("Shadow");
		defaultShadowOffset = shadowTransform.localPosition;
		
		// 揺らしながら、移動を待つ
		if( !balanco.IsStoped() ) {
			this.SetLookDirection(balanco.GetCenter());
			animeManager.PlayLoop(CharaAnime.Wait, false);
			bool finished = false;
			// Deceleate's callback sets finished, and the loop polls it once per frame.
			balanco.Deceleate(()=>{ finished = true;});
			while(!finished) {
				yield return null;
			}
			this.GotoRunningLinerNoNormalize(routineParam.sitStartPoint, false);
			yield return null;
		}else{
			// With one threshold action it is used directly, with several one is picked at random,
			// and with none the character goes straight to sitStartPoint.
			if(routineParam.threshouldActions.Count == 1){
				// 走ってくる
				KeepGotoNoNormalize(routineParam.threshouldActions[0].point);
				yield return null;
				PlayAnimeAsync(routineParam.threshouldActions[0].anime, 2, false);
				yield return null;
			}else if(routineParam.threshouldActions.Count > 1){
				// 走ってくる
				int animIndex = UnityEngine.Random.Range(0, routineParam.threshouldActions.Count);
				KeepGotoNoNormalize(routineParam.threshouldActions[animIndex].point);
				yield return null;
				PlayAnimeAsync(routineParam.threshouldActions[animIndex].anime, false);
				yield return null;
			}
			KeepGotoNoNormalize(routineParam.sitStartPoint);
			yield return null;
		}		
		// 乗りに行く
		var sitPosition = balanco.SetBoardAngle(0f).offset;
		playing = true;
		
		// 座る位置に向く
		this.SetLookDirection(routineParam.entryPoint);
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPosition, routineParam.sitTime);
		yield return null;
		
		// 腰掛けた状態になる
		// 振り子の角度
		float angle = -0.001f;
		// 強さ調整
		float maxAngularSpeed = balanco.maxAngularSpeed * UnityEngine.Random.Range(1f, 1.15f);
		float angularSpeed = balanco.startAngularSpeed * UnityEngine.Random.Range(.8f, 1.5f);
		float angularForce = balanco.angularForce * UnityEngine.Random.Range(1f, 1.1f);
		// 加速に加速度比
		float acceleForceMultipier = balanco.acceleForceMultipier * UnityEngine.Random.Range(1f, 1.2f);
		// 減速の加速度比
		float deceleForceMultipier = balanco.deceleForceMultipier;
		// 終了する際の誤差角度
		float exitAngle = balanco.exitAngular;
		float exitAngularSpeed = balanco.exitAngularSpeed;
		// 飛行角度
		float flyLimitAngularSpeed = balanco.flyLimitAngularSpeed;
		// 飛行地点
		float flyKickAngle = balanco.flyKickAngle;
		var mode = Mode.Accelerate;
		mode = Mode.Accelerate;
		// スイングする時間
		float swingTime = UnityEngine.Random.Range(balanco.minSwingTime, balanco.maxSwingTime);
		bool angry = false;

		// 飛行中かどうか
		var flyPhase = FlyPhase.None;
		var nextFlyPhase = FlyPhase.None;
		// 状態の遷移に。かかる時間
		float flyAnimeTime = 0f;
		float flyAnimeTimeCount = 0f;
		// 飛行時に残韻で残っている角度
		float flyCharaRotate = 0f;

		// 飛行ルート
		Bezier2 flyPath = null;
		// 影の位置コントロール用
		Vector3	beginShadowPosition = Vector3.zero;
		Vector3	endShadowPosition = Vector3.zero;

		// 間引いて速度を調整する。値が大きいほど動きが遅い
		int partiion = 8;
		// Each substep's dt becomes deltaTime * balanco.timeScale / 8, and eight substeps run per
		// frame, so a frame advances deltaTime * timeScale in total, in smaller steps.
		float timeScale = balanco.timeScale / partiion;

		// 飛行するかどうか
		bool fly = UnityEngine.Random.Range(0, 100) < balanco.flyPersent;
		float flyLength = 0f;
		if(fly) {
			// A ride that may fly becomes eligible to jump after half the usual random swing time.
			swingTime *= 0.5f;
		}
		bool landed = false;
		while(true){
			float dt = Time.deltaTime;
			float realDt = dt;
			dt *= timeScale;
			swingTime -= realDt;
			if(mode == Mode.Accelerate) {
				// && binds before ||, so this reads (!fly && swingTime < 0) || swingTime < -10 ||
				// abort. A ride still waiting for a chance to jump therefore gives up and
				// decelerates ten seconds after its time has run out.
				if(!fly && swingTime < 0 || swingTime < -10f || RequestingAbort()) {
					mode = Mode.Decelerate;
					if(RequestingAbort()) {
						angry = true;
					}
				} else if(fly && swingTime < 0 && angularSpeed < flyLimitAngularSpeed && flyKickAngle < angle) {
					// 飛行状態に移行
					fly = false;
					Vector3 center = balanco.GetCenter();
					// The loop does not stop at the first success; each movable length sets Fly
					// and overwrites flyLength, so the last movable one is used.
					for(int tryCount = 0; tryCount < 3; tryCount++) {
						float length = UnityEngine.Random.Range(balanco.minFlyLength, balanco.maxFlyLength);
						Vector3 p = center + _CalcLandingOffset(length);
						if(!IsMovable(p)) {
							continue;
						}
						mode |= Mode.Fly;
						flyLength = length;
					}
				}
			}
			// This is an exact equality: after a jump, mode also holds Accelerate and Fly, so that
			// path ends through landed instead.
			if(mode == Mode.Decelerate && Mathf.Abs(angle) < exitAngle && Mathf.Abs(angularSpeed) < exitAngularSpeed) {
				this._SetAngle(0f);
				yield return new WaitForSeconds(0.5f);
				break;
			}
			
			// ジャンプ中
			if((mode & Mode.Fly) != 0) {
				// Situpが終わったら
				if(flyPhase == FlyPhase.Situp || flyPhase == FlyPhase.PostJump) {
					flyAnimeTimeCount += realDt;
					if(flyAnimeTimeCount >= flyAnimeTime) {
						flyPhase = nextFlyPhase;
					}
				}

				if(flyPhase == FlyPhase.None) {
					nextFlyPhase = FlyPhase.PreJump;
					flyPhase = FlyPhase.Situp;
					flyAnimeTimeCount = 0;
					flyAnimeTime = animeManager.GetAnimeLength(CharaAnime.Situp);
					animeManager.Play(CharaAnime.Situp);						//しゃがみループ
				} else if(flyPhase == FlyPhase.PreJump) {
					flyPhase = FlyPhase.WaitPreJump;
					animeManager.Play(CharaAnime.Jump1, ()=>{ flyPhase = FlyPhase.Jump; });						//プレジャンプ
					if(routineParam.isFunassyi) {
						balanco.PlayActionSE();
					}
				} else if(flyPhase == FlyPhase.Jump) {
					// ジャンプ開始時に減速させる
					mode |= Mode.Decelerate;
					// jumpDecelerate is added to the swing speed at takeoff, and Decelerate joins
					// the flags so later substeps also damp.
					angularSpeed += balanco.jumpDecelerate;
					flyPhase = FlyPhase.Jumping;
					if(routineParam.isFunassyi) {
						animeManager.Play(CharaAnime.FunassyiJumpNyankoSequence);
					} else {
						animeManager.Play(CharaAnime.Jump2);
					}
					Vector3 begin = GetPosition();
					Vector3 end = balanco.GetCenter() + _CalcLandingOffset(flyLength);
					// The control point sits above the midpoint by flyLength * jumpHeightCoeff, so
					// longer jumps arc higher; the flight time is the curve length divided by
					// flySpeed.
					Vector3 middle = ((begin + end) * 0.5f) + new Vector3(0f, 1f, 0f) * flyLength * balanco.jumpHeightCoeff;
					flyPath = new Bezier2(begin, middle, end);
					flyAnimeTimeCount = 0;
					flyAnimeTime = flyPath.GetLength() / balanco.flySpeed;
					beginShadowPosition = begin;
					endShadowPosition = end;
				}
			}
			bool playVoice = false;
			for(int i = 0 ; i < partiion; i++) {
				angle += angularSpeed * dt;
				// ばねの法則にしたがって、移動量を制御する
				float s = (angle > 0 ? -angularForce : angularForce);
				if((mode & Mode.Accelerate) != 0 && angularSpeed * s > 0) {
					// タップ気持ちいい状態だったら
					if(taped) {
						playVoice = true;
						s *= acceleForceMultipier * balanco.tapCoeff;
					} else {
						s *= acceleForceMultipier;
					}
				} else if((mode & Mode.Decelerate ) != 0 && angularSpeed * s < 0) {
					s *= deceleForceMultipier;
				}
				angularSpeed += s * dt;
				angularSpeed = Mathf.Clamp(angularSpeed, -maxAngularSpeed, maxAngularSpeed);
			}
			taped = false;

			if(playVoice) {
				animeManager.PlayGladSE();
			}							
			if((mode & Mode.Fly) == 0) {
				// 飛んでない場合は普通にゆれる
				this._SetAngle(angle);
			} else {
				switch(flyPhase){
				case FlyPhase.Situp:
					{
						var pos = balanco.SetBoardAngle(angle);
						this.SetPosition(pos.offset + Vector3.Lerp(Vector3.zero, balanco.GetSitupOffset(), flyAnimeTimeCount/flyAnimeTime));
						this.SetRotate(pos.angle);
					}
					break;
				case FlyPhase.WaitPreJump:
					{
						var pos = balanco.SetBoardAngle(angle);
						this.SetPosition(pos.offset + balanco.GetSitupOffset());
						this.SetRotate(pos.angle);
						flyCharaRotate = pos.angle;
					}
					break;
				case FlyPhase.Jumping:
					// ジャンプする際に、角度修正
					if(flyCharaRotate != 0) {
						// The rotation left over from the board decays toward 0 at
						// flyCharaRotateReivion per second and is clamped so it never changes
						// sign.
						float revision = balanco.flyCharaRotateReivion * realDt;
						if(flyCharaRotate > 0) {
							flyCharaRotate = Mathf.Max(flyCharaRotate - revision , 0);
						} else if(flyCharaRotate < 0) {
							flyCharaRotate = Mathf.Min(flyCharaRotate + revision , 0);
						}
						this.SetRotate(flyCharaRotate);
					}
					flyAnimeTimeCount += realDt;
					var t = Mathf.Clamp01(flyAnimeTimeCount/flyAnimeTime);
					this.SetPosition(flyPath.GetPointAtTime(t));
					balanco.SetBoardAngle(angle);
					// The shadow moves in a straight line from start to landing, stored relative
					// to the character so that it stays below the arc instead of following it.
					shadowTransform.localPosition = Vector3.Lerp(beginShadowPosition, endShadowPosition, t) - this.GetPosition();
					// On landing, the board takes over the current angle and speed and decelerates
					// with no callback, and landed ends the loop after this frame.
					if(t >= 1f) {
						flyPhase = FlyPhase.PostJump;
						this.SetRotate(0);
						balanco.SetParam(angle, angularSpeed);
						balanco.Deceleate(null);
						landed = true;
					}
					break;
				default:
					this._SetAngle(angle);
					break;
				}
			}
			if(landed) {
				break;
			}
			yield return null;
		}


		playing = false;
		this._RestoreShadowPosition();
		// PostJump is reached only by landing, so this branch covers the ordinary stop.
		if(flyPhase != FlyPhase.PostJump) {
			// 落ち着いた位置に移動して立ち上がる
			PlayAnimeAndMoveAsync(CharaAnime.Situp, routineParam.sitStartPoint, routineParam.sitTime);
			yield return null;
			if(angry) {
				if (UnityEngine.Random.Range(0, 100) < 80) {
					// 8割の確率で 怒ったり、倒れたりする
					PlayAngryOrHeartBrokenAnimeAsync();
					yield return null;
				}
			}else{
				PlayAnimeAsync(CharaAnime.Glad, 3, false);									//うれしい 1
				yield return null;
			}
			if(!RequestingAbort()) {
				this.GotoWalkLinerNoNormalize(routineParam.entryPoint);
			} else {
				this.GotoRunningLinerNoNormalize(routineParam.entryPoint, false);
			}
			yield return null;
		} else {
			PlayAnimeAsync(CharaAnime.Jump3, false);										//ぴた...
			yield return null;
			if(UnityEngine.Random.Range(0, 100) < 70) {
				PlayAnimeAsync(CharaAnime.Glad, 3, false);									//うれしい 1
			} else {
				PlayAnimeAsync(CharaAnime.FarmCare, false);									//せんすいふき
			}
			yield return null;
			// After a landing, the character is handed to the GotoDecoparts state unless an abort
			// is pending.
			if(!RequestingAbort()) {
				// ランダム移動に戻る
				character.ChangeState(CharacterState.GotoDecoparts, new CharacterState_GotoDecoparts.Parameter(this.objManager));
				yield return null;
			}
		}
	}

	private void _SetAngle(float angle)
	{
		var pos = balanco.SetBoardAngle(angle);
		SetPosition(pos.offset);
		SetRotate(pos.angle);
	}

	protected override void TapReaction()
	{
		// Taps count only while playing is true, which runs from sitting down until the swing loop
		// ends.
		if(playing) {
			taped = true;
		}
	}
}
