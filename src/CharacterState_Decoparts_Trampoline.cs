/*
 * Makes a character bounce on a trampoline. DecopartsRoutine jumps it on a Bezier arc from its
 * start to the jump position, runs 4 to 9 spring-driven bounces in _Jump, then arcs to a randomly
 * chosen entry point. Unless aborted, it ends with GladAndQuit. The bounces integrate a vertical
 * offset positionY and a velocity held in fields. While positionY is at or below zero they squash
 * the trampoline object, and they move the Shadow child opposite to the character.
 * OnDecopartsMoving and OnFinished restore the position, scale, shadow and trampoline when the
 * routine is cut short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Define ステートクラス
// =============================================
// トランポリンのためのキャラクターステート定義
public class CharacterState_Decoparts_Trampoline : CharacterState_DecopartsBase
{
	/*====================================================
	変数
	=====================================================*/

	// パラメーター
	private Trampoline.RoutineParam routineParam;

	// キャッシュ
	private Transform charaTransform;
	/// <summary>
	/// The character's Shadow child. shadowLocalPosition keeps its resting offset, which is
	/// restored after each jump and on interruption.
	/// </summary>
	private Transform shadow;
	private Vector3 shadowLocalPosition;

	//----------------------------------------------
	private Trampoline trampoline;

	/// <summary>
	/// Static, so it is shared by every trampoline state; it is set after a session outside the
	/// friend island.
	/// </summary>
	public static bool Used;

	// ジャンプ
	private float velocity;
	/// <summary>
	/// Vertical offset from basePositon along the jump vector; at or below zero, the character is
	/// pressing into the trampoline.
	/// </summary>
	private float positionY;
	private Vector3 jumpPosition = Vector3.zero;
	/// <summary>
	/// Where the routine started; OnDecopartsMoving puts the character back here.
	/// </summary>
	private Vector3 beginPosition = Vector3.zero;
	/// <summary>
	/// The landing spot after the first jump, which is the base of every bounce.
	/// </summary>
	private Vector3 basePositon = Vector3.zero;
	private Vector3 shadowBeginPositon;
	private Vector3 shadowEndPosition;

	/*====================================================
	基底メソッド
	=====================================================*/
	// コンストラクタ
	public CharacterState_Decoparts_Trampoline(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Trampoline)
	{
	}

	/// <summary>
	/// Lets the trampoline finish whenever a decoparts is set, even if the routine never started.
	/// </summary>
	public override void OnFinished()
	{
		base.OnFinished();

		if (decoparts != null)
		{
			(decoparts as Trampoline).Finish();
		}
	}

	// 移動途中でインタラプトを掛けられた時の処理
	protected override IEnumerator OnDecopartsMoving()
	{
		// Returns the character to where the routine began.
		SetPosition(beginPosition);

		if (decoparts != null)
		{
			decoparts.transform.localScale = Vector3.one;
		}

		if (shadow != null)
		{
			shadow.localPosition = shadowLocalPosition;
		}

		RunAsyncAndBlockedResume(base.OnDecopartsMoving(), null, null);
		yield return null;
	}

	// トランポリンルーチン
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		//  値を準備
		routineParam = (Trampoline.RoutineParam)param_;
		// This local basePosition is the trampoline's own position, not the field basePositon set
		// after the first jump.
		Vector3 basePosition = decoparts.transform.localPosition;
		beginPosition = GetPosition();

		trampoline = (decoparts as Trampoline);
		charaTransform = character.transform;
		shadow = character.transform.Find("Shadow");

		jumpPosition = basePosition + routineParam.jumpPosition;

		shadowLocalPosition = shadow.localPosition;

		//  最初のジャンプ
		RunAsyncAndBlockedResume(_FirstJump(), null, null);
		yield return null;

		// Bounces start from the landed spot with zero offset and zero velocity.
		basePositon = GetPosition();
		positionY   = 0f;
		velocity    = 0f;

		character.SetFront();

		playing = true;
		trampoline.Jumping = true;

		//  ジャンプ開始
		for (int jumpCount = UnityEngine.Random.Range(4, 10); jumpCount > 0 && RequestingAbort() == false; --jumpCount)
		{
			RunAsyncAndBlockedResume(_Jump(), null, null);
			yield return null;
		}

		playing = false;

		//  最後のジャンプ
		decoparts.transform.localScale = new Vector3(1f, 1f, 1f);
		// Lands on one entry point picked at random, offset from the trampoline's position.
		RunAsyncAndBlockedResume(_LastJump(basePosition + routineParam.entryPoint[UnityEngine.Random.Range(0, routineParam.entryPoint.Length)]), null, null);
		yield return null;

		trampoline.Jumping = false;

		if (FriendIslandController.In() == false) { Used = true; }

		//  離れる
		if (RequestingAbort() == false)
		{
			GladAndQuit();
			yield return null;
		}
	}

	/*====================================================
	コルーチン専用メソッド
	=====================================================*/

	// ジャンプコルーチン
	protected IEnumerator _Jump()
	{
		// Handles one bounce per call. quit1 marks being in the air and quit2 marks rising while
		// at or below zero. The call ends on the first sub-step above zero after both have been
		// set.
		trampoline.PlayActionSound();
		bool quit1 = false;
		bool quit2 = false;

		// Each bounce varies the spring and push strengths by ±10%.
		float param2 = trampoline.param2 * UnityEngine.Random.Range(0.9f, 1.1f);
		float param3 = trampoline.param3 * UnityEngine.Random.Range(0.9f, 1.1f);

		float minVelocity = 0f;
		// Read once before the loop, so every frame of this bounce steps by the first frame's
		// deltaTime.
		float dt = Time.deltaTime;

		while (true)
		{
			Vector3 position = GetPosition();

			int partition = 16;
			// Sixteen sub-steps per frame; a dt of 0.016 gives a dt2 of 0.001.
			float dt2 = dt / (float)partition;
			for (int d = 0; d < partition; ++d)
			{
				//  重力
				if (positionY > 0f)
				{
					velocity += trampoline.param1 * dt2;
					quit1 = true;
					if (quit2)
					{
						yield break;
					}
				}
				else if (velocity <= 0f)
				{
					// On the way down into the mat, the spring term positionY * param2 adds to
					// gravity.
					velocity += (trampoline.param1 + positionY * param2) * dt2;
				}
				else
				{
					velocity += param3 * dt2;
					if (quit1)
					{
						quit2 = true;
					}
				}
				positionY += velocity * dt2;
			}

			//  スケールの調整
			Vector3 jump = Character.JumpVector;
			if (positionY > 0f)
			{
				decoparts.transform.localScale = Vector3.one;
			}
			else
			{
				// The squash amount is positionY / param4, capped at param5. Height shrinks by
				// that rate and width by rate * param6.
				float rate = Mathf.Min(positionY / trampoline.param4, trampoline.param5);
				decoparts.transform.localScale = new Vector3(1f - rate * trampoline.param6, 1f - rate, 1f);
				// On the mat, the offset has no z component.
				jump.z = 0f;
			}

			//  位置の調整
			Vector3 pos = jump * positionY;
			// Position is the base plus the jump vector scaled by positionY, and the shadow is
			// shifted back by the same amount.
			SetPosition(pos + basePositon);

			//  影の調整
			shadow.localPosition = shadowLocalPosition - pos;

			yield return null;
		}
	}

	/// <summary>
	/// 影の情報を準備するメソッド
	/// </summary>
	/// <param name="target">移動先</param>
	private void _ResetShadowParam(Vector3 target)
	{
		// The shadow starts at its resting spot and ends shifted by the local move from the
		// current position to target.
		shadowBeginPositon = character.transform.position + shadowLocalPosition;
		shadowEndPosition = character.transform.position + (target - charaTransform.localPosition) + shadowLocalPosition;
	}

	private void _ShadowLeap(float a)
	{
		shadow.position = Vector3.Lerp(shadowBeginPositon, shadowEndPosition, a);
	}

	// 1回目のジャンプ 
	private IEnumerator _FirstJump()
	{
		// 位置取得
		Vector3 fromPosition = charaTransform.localPosition;

		// 向き更新
		character.Direction = character.GetDirectionByVector(_GetCenter() - fromPosition);

		// 待機(緊張)ループ開始
		animeManager.PlayLoop(CharaAnime.Jump1, useTail: true);
		yield return null;

		// ジャンプ開始
		RunAsyncAndBlockedResume(_Jump(fromPosition, jumpPosition), null, null);
		yield return null;
	}

	/// <summary>
	/// One unit above the trampoline, used only to choose the facing direction.
	/// </summary>
	private Vector3 _GetCenter()
	{
		return decoparts.transform.localPosition + Vector3.up;
	}

	// 最後のジャンプ 
	private IEnumerator _LastJump(Vector3 target)
	{
		// 向き更新
		character.Direction = character.GetDirectionByVector(target - _GetCenter());

		// ジャンプ開始
		RunAsyncAndBlockedResume(_Jump(jumpPosition, target), null, null);
		yield return null;

		// 着地ループ開始
		animeManager.PlayLoop(CharaAnime.Jump3, useTail: true);
		yield return null;
	}

	// ジャンプ汎用 
	private IEnumerator _Jump(Vector3 from, Vector3 target)
	{
		// 影の準備
		_ResetShadowParam(target);

		// ジャンプ
		animeManager.PlayLoop(CharaAnime.Jump2, useTail: true);
		float time = animeManager.GetAnimeLength(CharaAnime.Jump2);
		// The control point is the midpoint raised along Character.JumpVector by JumpHeight, so
		// the arc peaks between from and target.
		Bezier2 bezier = new Bezier2(from, (from + target) * 0.5f + Character.JumpVector * character.JumpHeight, target);

		for (float t = 0f; t <= time; t += Time.deltaTime)
		{
			// Clamped, so a t that overshoots the clip length still maps to the end of the curve.
			float a = Mathf.Clamp01(t / time);

			charaTransform.localPosition = bezier.GetPointAtTime(a);
			shadow.position = Vector3.Lerp(shadowBeginPositon, shadowEndPosition, a);
			yield return null;
		}

		// Snaps exactly to target and resets the shadow, because the last frame's t can stop short
		// of the clip length.
		shadow.localPosition = shadowLocalPosition;
		charaTransform.localPosition = target;
	}
}
