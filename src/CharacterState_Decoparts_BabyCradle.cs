/*
 * Runs a character's visit to a baby cradle: it jumps from the entry point to the sit point, lies
 * down at the sleep point and swings with the cradle for a random time, then settles, stands and
 * jumps back out. DecopartsRoutine stores the cradle in a field, and _ResetCradle uses it from
 * OnFinished and OnDecopartsMoving to put the character and the cradle back at rotation 0.
 */
using UnityEngine;
using System;
using System.Collections;

public class CharacterState_Decoparts_BabyCradle : CharacterState_DecopartsBase
{
	private BabyCradle cradle;

	public CharacterState_Decoparts_BabyCradle (Character chara, CharacterAnimeManager anime, object param, bool resume) : 
		base (chara, anime, CharacterState.Decoparts_BabyCradle) {
	}

	public override void OnFinished ()
	{
		animeManager.SetActiveShadow(true);
		RestoreShadow();
		_ResetCradle();
		base.OnFinished ();
		// 使用中のデコパーツがあったら終了処理
		if (decoparts != null) {
			((BabyCradle)decoparts).Finish();
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		// 登場するときにはている状態から戻す
		animeManager.SetActiveShadow(true);
		RestoreShadow();
		_ResetCradle();
		return base.OnDecopartsMoving ();
	}

	/// <summary>
	/// Does nothing until DecopartsRoutine has assigned the cradle, so finishing or moving before
	/// the routine starts leaves rotations alone.
	/// </summary>
	private void _ResetCradle(){
		if (cradle != null) {
			this.SetRotate(0f);
			cradle.SetCradleRotate(0f);
		}
	}

	protected override IEnumerator DecopartsRoutine (object param_, bool resumed)
	{
		var routineParam = (BabyCradle.RoutineParam)param_;
		cradle = (BabyCradle)decoparts;

		Vector3 basePosition = decoparts.transform.localPosition;
		Vector3 fromPosition = basePosition + routineParam.entryPoint;
		Vector3 toPosition = basePosition + routineParam.sitPoint;
		Vector3 actionPosition = basePosition + routineParam.sleepPoint;
	
		// Facing is LEFT when the entry point lies left of the sit point (smaller x); the return
		// jump at the end uses the opposite rule.
		character.Direction = fromPosition.x < toPosition.x ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT;
		// 座る場所までジャンプで移動
		PlayJumpMotionAsync(toPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;

		SetDirection(false);
		playing = true;
		SetDirection(false);
		SetPosition(basePosition + routineParam.sleepPoint);
		PlayAnimeAsync(CharaAnime.SleepChairBegin, false);
		yield return null;
		animeManager.Play(CharaAnime.Sleeping);

		// 寝ている時間
		float sleepTime = UnityEngine.Random.Range(cradle.minSleepTime, cradle.maxSleepTime);
		// 振り子の描画先の位置補正の回転
		Quaternion eyeRotate = Quaternion.Euler(30f,0f,0f) * Quaternion.Euler(0f, -45f, 0f);
		Vector3 rotateAxis = new Vector3(1f,0,0);
		Vector3 charaOffsetPositionBase = GetPosition();
		float charaOffsetRotateBase = GetRotate();
		float t = 0f;
		float angle = 0f;
		float swingSpeed = cradle.firstSwingSpeed;
		while(true) {
			//揺れ幅
			Vector3 swingOffset = new Vector3(0, -cradle.swingOffset, 0);
			// This is where the hanging offset sits at angle 0; subtracting it below makes the
			// swing offset zero there, so the character starts from its resting position.
			Vector3 swingOffsetBase = eyeRotate * swingOffset;
			float swingAccele = cradle.swingAccele;
			float cofficient = cradle.swingCofficient;
			float dt = Time.deltaTime;

			// 目標点との誤差
			float f = 0;
			if (angle > 0) {
				f = -swingAccele;
			} else {
				f = +swingAccele;
			}
			// While sleep time remains and no abort is requested, cofficient scales the pull only
			// when it points the same way as the speed. After that it scales the pull only when it
			// opposes the speed, and the loop exits once speed and angle are both under 1 in
			// magnitude, for example speed 0.6 and angle -0.4.
			if (t < sleepTime && !RequestingAbort()) {
				if(f * swingSpeed > 0) {
					f *= cofficient;
				}
			} else {
				if(f * swingSpeed < 0) {
					f *= cofficient;
				}
				if (Mathf.Abs(swingSpeed) < 1f && Mathf.Abs(angle) < 1f) {
					break;
				}
			}

			// ばねの法則にしたがって、移動量を制御する
			swingSpeed += f * dt;
			angle += swingSpeed * dt;
			angle = Mathf.Clamp(angle, -cradle.maxSwingAngle, cradle.maxSwingAngle);
			swingSpeed = Mathf.Clamp(swingSpeed, -cradle.maxSwingSpeed, cradle.maxSwingSpeed);

			// Rotates the hanging offset by the swing angle about the x axis, then by eyeRotate,
			// and drops depth so only screen-plane motion remains.
			var offset = (eyeRotate * Quaternion.AngleAxis(angle, rotateAxis) * swingOffset) - swingOffsetBase;
			offset.z = 0;
			offset = decoparts.RevisionTurn(offset);
			SetRotate(angle);
			if(decoparts.IsTurned()) {
				SetPosition(charaOffsetPositionBase + offset);
			} else {
				SetPosition(charaOffsetPositionBase - offset);
			}
			cradle.SetCradleRotate(angle);
			t += dt;
			yield return null;
		}
		SetPosition(charaOffsetPositionBase);
		SetRotate(charaOffsetRotateBase);
		PlayAnimeAsync(CharaAnime.SleepChairEnd, false);
		yield return null;

		playing = false;
		SetDirection(false);
		character.Direction = fromPosition.x < toPosition.x ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT;
		PlayJumpMotionAsync(fromPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
	}
}
