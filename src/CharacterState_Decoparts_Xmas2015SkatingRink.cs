/*
 * Drives a character through one of nine scripted routines at a skating rink deco part.
 * DecopartsRoutine reads a RoutineParam, stores the part, its local position and the entry and
 * exit points derived from it, and hands the coroutine picked by actionType to
 * RunAsyncAndBlockedResume. The skate routines lap route lists with speed rising per waypoint and
 * then easing toward minSpeed; the center routines jump, spin, or slip and tumble; the audience
 * routines alternate bows and idle waits. Each routine runs to the entry point first and ends by
 * running to the exit point. OnFinished and OnDecopartsMoving use the cached part, parameter and
 * shadow fields to call Finish with useFlag and put the shadow back, so they depend on
 * DecopartsRoutine having stored them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// デコパーツ2015スケートリンクの状態.
/// </summary>
public class CharacterState_Decoparts_Xmas2015SkatingRink : CharacterState_DecopartsBase
{
	//==============================================
	// 内部変数.
	//==============================================
	/// <summary>
	/// デコパーツ本体.
	/// </summary>
	private Xmas2015SkatingRink m_Decoparts = null;
	/// <summary>
	/// 制御パラメータ.
	/// </summary>
	private Xmas2015SkatingRink.RoutineParam m_Param = null;
	/// <summary>
	/// 基準となる自身の座標値.
	/// </summary>
	private Vector3 m_BasePosition = Vector3.zero;
	/// <summary>
	/// 開始の座標値.
	/// </summary>
	private Vector3 m_EntryPoint = Vector3.zero;
	/// <summary>
	/// 終了の座標値.
	/// </summary>
	private Vector3 m_ExitPoint = Vector3.zero;
	/// <summary>
	/// 影.
	/// </summary>
	private Transform m_Shadow = null;
	/// <summary>
	/// 影の基準となる自身の座標値.
	/// </summary>
	private Vector3 m_ShadowBasePosition = Vector3.zero;

	/// <summary>
	/// constructor.
	/// </summary>
	public CharacterState_Decoparts_Xmas2015SkatingRink(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Xmas2015SkatingRink)
	{
	}

	//==============================================
	// 実装.
	//==============================================
	/// <summary>
	/// 終了時のハンドル.
	/// </summary>
	public override void OnFinished()
	{
		// じっと待機モードへ.
		this.GotoWalkLiner(this.m_ExitPoint);

		// フラグオフ.
		if((this.m_Decoparts != null) && (this.m_Param != null))
		{
			// Finish is called only once DecopartsRoutine has stored both the part and its
			// parameter; if the state ends before that, no Finish call is made here.
			this.m_Decoparts.Finish(this.m_Param.useFlag);
		}

		// 座標戻す.
		if(this.m_Shadow != null)
		{
			// m_Shadow is set only once a _CenterMode1 jump has begun, so this restore matters
			// when the state ends mid-jump, with the shadow pinned to a world position away from
			// its base offset.
			this.m_Shadow.localPosition = this.m_ShadowBasePosition;
		}

		// 基底クラスの処理.
		base.OnFinished();
	}

	/// <summary>
	/// 移動時の処理.
	/// </summary>
	protected override IEnumerator OnDecopartsMoving()
	{
		// 操作を受け付ける.
		this.RunAsyncAndBlockedResume(base.OnDecopartsMoving());

		// 再生終了フラグを下げる.
		this.playing = false;

		// Reached after the base moving coroutine has been handed to RunAsyncAndBlockedResume and
		// playing has been cleared; the shadow is switched on and Finish called only when
		// DecopartsRoutine cached a part.
		if(this.m_Decoparts != null)
		{
			// 影有効化.
			this.animeManager.SetActiveShadow(true);
			
			// フラグオフ.
			if(this.m_Param != null)
			{
				this.m_Decoparts.Finish(this.m_Param.useFlag);
			}
		}

		// 座標戻す.
		if(this.m_Shadow != null)
		{
			// Same restore as in OnFinished, for when the character is moved while a jump has the
			// shadow displaced.
			this.m_Shadow.localPosition = this.m_ShadowBasePosition;
		}

		// 空コルーチン.
		yield return null;
	}

	/// <summary>
	/// 自身が画面左寄りにいるか.
	/// </summary>
	private bool IsLeftPosition()
	{
		// 見た目に応じて判定.
		return this.GetPosition().x < this.m_BasePosition.x;
	}

	/// <summary>
	/// デコパーツ用ステート処理.
	/// </summary>
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		// パラメータ取得.
		this.m_Param = (Xmas2015SkatingRink.RoutineParam)param_;

		// デコパーツ取得.
		this.m_Decoparts = (Xmas2015SkatingRink)this.decoparts;

		// 基準となる位置取得.
		this.m_BasePosition = this.decoparts.transform.localPosition;
		// entryPoint and exitPoint are offsets from the part's local position, e.g. a part at
		// (2,0,0) with entryPoint (-5,0,1) gives an entry point of (-3,0,1). param_ must be a
		// RoutineParam: a null one leaves m_Param null and fails here, and any other type fails at
		// the cast above.
		this.m_EntryPoint = this.m_BasePosition + this.m_Param.entryPoint;
		this.m_ExitPoint = this.m_BasePosition + this.m_Param.exitPoint;

		// 再生終了フラグを立てる.
		this.playing = true;

		// 挙動モードをパラメータから取得.
		Xmas2015SkatingRink.ActionType actionType = this.m_Param.actionType;
		// Each case hands exactly one routine to RunAsyncAndBlockedResume; an actionType that
		// matches no case starts nothing, and playing is set true and back to false with no
		// movement.
		switch(actionType)
		{
			//============================================================
			//スケートリンクを一周する(1回目).
			//============================================================
			case Xmas2015SkatingRink.ActionType.SKATE1:
				// 非同期処理.
				this.RunAsyncAndBlockedResume(_SkateMode1());
				break;

			//============================================================
			//スケートリンクを一周する(2回目).
			//============================================================
			case Xmas2015SkatingRink.ActionType.SKATE2:
				// 非同期処理.
				this.RunAsyncAndBlockedResume(_SkateMode2());
				break;

			//============================================================
			//センターステージで踊る(パターン1).
			//============================================================
			case Xmas2015SkatingRink.ActionType.CENTER1:
				// 非同期処理.
				this.RunAsyncAndBlockedResume(_CenterMode1());
				break;
			
			//============================================================
			//センターステージで踊る(パターン2).
			//============================================================
			case Xmas2015SkatingRink.ActionType.CENTER2:
				// 非同期処理.
				this.RunAsyncAndBlockedResume(_CenterMode2());
				break;
			
			//============================================================
			//センターステージで踊る(パターン3).
			//============================================================
			case Xmas2015SkatingRink.ActionType.CENTER3:
				// 非同期処理.
				this.RunAsyncAndBlockedResume(_CenterMode3());
				break;
				
			//============================================================
            //客席1
            //============================================================
            case Xmas2015SkatingRink.ActionType.AUDIENCE1:
				// 非同期処理.
				this.RunAsyncAndBlockedResume(_AudienceMode1());
                break;

			//============================================================
            //客席2
            //============================================================
            case Xmas2015SkatingRink.ActionType.AUDIENCE2:
				// 非同期処理.
				this.RunAsyncAndBlockedResume(_AudienceMode2());
                break;

			//============================================================
            //客席3
            //============================================================
            case Xmas2015SkatingRink.ActionType.AUDIENCE3:
				// 非同期処理.
				this.RunAsyncAndBlockedResume(_AudienceMode3());
                break;

			//============================================================
            //客席4
            //============================================================
            case Xmas2015SkatingRink.ActionType.AUDIENCE4:
				// 非同期処理.
				this.RunAsyncAndBlockedResume(_AudienceMode4());
                break;
		}

		// 再生終了フラグを下げる.
		this.playing = false;

		// 空コルーチン.
		yield return null;
	}

	// スケートリンクを一周する(1回目).
	IEnumerator _SkateMode1()
	{
		// 開始位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_EntryPoint);
		// Every movement or animation request is followed by one yield, so the routine gives up
		// the frame right after issuing it. The entry point is the raw offset position from
		// DecopartsRoutine, while route and threshold points go through TransformPoint.
		yield return null;

		// スレッショルド発動.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldStart.m_Skate1)
		{
			// Logs once for each point in the m_Skate1 list of m_ThreashouldStart as the character
			// runs through them.
			Debug.Log("@@@@@ Threshould ");
			this.GotoRunningLinerNoNormalize(this.TransformPoint(p), false);
			yield return null;
		}

		// 正面向き.
		this.character.SetFront();

		// ループ再生開始.
		this.PlayLoop(CharaAnime.Wait);
		yield return null;

		// アニメと移動が終了するまで待機.
		float now = 0.0f;
		{
			// Idle pause of 1 to 2 seconds, counted by summing Time.deltaTime until it reaches the
			// random limit; at 60 fps a limit of 1.5 takes about 90 frames.
			float limit = UnityEngine.Random.Range(1.0f, 2.0f);
			while(now < limit)
			{
				// The sum is in seconds whatever the frame rate, and the wait ends on the first
				// frame where it reaches limit.
				now += Time.deltaTime;

				// 空コルーチン.
				yield return null;
			}
		}

		// 滑走モードずっとループ.
		float maxSpeed = 0.0f;
		// Integer Random.Range excludes its maximum, so the accelerating phase laps the route list
		// once or twice.
		int maxRoopCount = UnityEngine.Random.Range(1, 3);
		for(int roopIndex=0; roopIndex<maxRoopCount; roopIndex++)
		{
			// ルートに沿って順番に滑走していく.
			for(int routeIndex=0; routeIndex<this.m_Decoparts.m_Skate1Routes.Count; routeIndex++)
			{
				Xmas2015SkatingRink.SkateRoute route = this.m_Decoparts.m_Skate1Routes[routeIndex];
				// totalCount counts waypoints across laps, so speed grows by speedWeight at each
				// one: with 4 routes, routeIndex 1 on the second lap gives totalCount 5 and a
				// speed of initSpeed + 5 * speedWeight.
				int totalCount = routeIndex + (roopIndex * this.m_Decoparts.m_Skate1Routes.Count);

				// ターゲットと速度にランニングしていく.
				maxSpeed = this.m_Decoparts.m_Skate1Param.initSpeed + this.m_Decoparts.m_Skate1Param.speedWeight * totalCount;
				// maxSpeed keeps the value from the last waypoint after this loop and becomes the
				// starting speed of the slowdown below; with an empty route list it stays 0.
				this.GotoRunningLinerNoNormalize(this.TransformPoint(route.p), false, maxSpeed);
				yield return null;
			}
		}

		// ゴール1ループ当たりマラソンモーション.
		int maxLoopCount = UnityEngine.Random.Range(2, 3);
		// Random.Range(2, 3) always returns 2, so the slowdown makes two laps and then the finale
		// points; maxCount is their total waypoint count, e.g. 4 routes and 2 finale points give
		// 10.
		float maxCount = (this.m_Decoparts.m_Skate1Routes.Count * maxLoopCount) + this.m_Decoparts.m_Skate1RoutesFinale.Count;

		float loopCount = 0.0f;
		for(int loopIndex=0; loopIndex<maxLoopCount; loopIndex++)
		{
			// ルートに沿って順番に滑走していく.
			for(int routeIndex=0; routeIndex<this.m_Decoparts.m_Skate1Routes.Count; routeIndex++)
			{
				Xmas2015SkatingRink.SkateRoute route = this.m_Decoparts.m_Skate1Routes[routeIndex];
				
				// ターゲットと速度にランニングしていく.
				float speed = Mathf.Lerp(maxSpeed, this.m_Decoparts.m_Skate1Param.minSpeed, loopCount / maxCount);
				// Speed eases linearly from maxSpeed toward minSpeed by the share of waypoints
				// already done: with maxCount 10 the fractions run 0, 0.1 up to 0.9, so the last
				// finale point is approached at minSpeed plus a tenth of the gap, not at minSpeed
				// itself. Movement here uses the Wait animation.
				this.GotoSpecifyAnimeLiner(this.TransformPoint(route.p), CharaAnime.Wait, false, speed);
				yield return null;
				// loopCount is a float, so loopCount / maxCount divides in floating point; it
				// carries on into the finale loop, so the slowdown continues without a reset.
				++loopCount;
			}
		}
		// Finale points follow the laps and still use the shared loopCount; if both lists are
		// empty, neither loop runs and no division by the zero maxCount takes place.
		for(int routeIndex=0; routeIndex<this.m_Decoparts.m_Skate1RoutesFinale.Count; routeIndex++)
		{
			Xmas2015SkatingRink.SkateRoute route = this.m_Decoparts.m_Skate1RoutesFinale[routeIndex];
			
			// ターゲットと速度にランニングしていく.
			float speed = Mathf.Lerp(maxSpeed, this.m_Decoparts.m_Skate1Param.minSpeed, loopCount / maxCount);
			this.GotoSpecifyAnimeLiner(this.TransformPoint(route.p), CharaAnime.Wait, false, speed);
			yield return null;
			++loopCount;
		}

		// 背面向き.
		this.character.SetBack();

		// ループ再生開始.
		this.PlayLoop(CharaAnime.Wait);
		yield return null;
		
		// アニメと移動が終了するまで待機.
		now = 0.0f;
		{
			// A shorter pause of 0.5 to 1 second, facing away, before the end threshold run.
			float limit = UnityEngine.Random.Range(0.5f, 1.0f);
			while(now < limit)
			{
				now += Time.deltaTime;
				
				// 空コルーチン.
				yield return null;
			}
		}
		
		// 終了スレッショルド発動.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldEnd.m_Skate1)
		{
			// Runs through the m_Skate1 list of m_ThreashouldEnd with the same call form as the
			// start threshold.
			this.GotoRunningLinerNoNormalize(this.TransformPoint(p), false);
			yield return null;
		}

		// おじぎモーション.
		this.character.SetFront();
		// Glad is requested with a count argument of 2 after turning to face front, before heading
		// to the exit point.
		this.PlayAnimeAsync(CharaAnime.Glad, 2, false);
		yield return null;

		// 終了位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_ExitPoint);
		yield return null;
	}

	// スケートリンクを一周する(2回目).
	IEnumerator _SkateMode2()
	{
		// 開始位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_EntryPoint);
		// Same sequence as _SkateMode1, driven by the m_Skate2 threshold lists, m_Skate2Routes,
		// m_Skate2RoutesFinale and m_Skate2Param.
		yield return null;
		
		// スレッショルド発動.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldStart.m_Skate2)
		{
			Debug.Log("@@@@@ Threshould ");
			this.GotoRunningLinerNoNormalize(this.TransformPoint(p), false);
			yield return null;
		}
		
		// 正面向き.
		this.character.SetFront();
		
		// ループ再生開始.
		this.PlayLoop(CharaAnime.Wait);
		yield return null;
		
		// アニメと移動が終了するまで待機.
		float now = 0.0f;
		{
			float limit = UnityEngine.Random.Range(1.0f, 2.0f);
			while(now < limit)
			{
				now += Time.deltaTime;
				
				// 空コルーチン.
				yield return null;
			}
		}
		
		// 滑走モードずっとループ.
		float maxSpeed = 0.0f;
		// Accelerating phase of one or two laps over m_Skate2Routes, with speed raised by
		// speedWeight for each waypoint counted across laps.
		int maxRoopCount = UnityEngine.Random.Range(1, 3);
		for(int roopIndex=0; roopIndex<maxRoopCount; roopIndex++)
		{
			// ルートに沿って順番に滑走していく.
			for(int routeIndex=0; routeIndex<this.m_Decoparts.m_Skate2Routes.Count; routeIndex++)
			{
				Xmas2015SkatingRink.SkateRoute route = this.m_Decoparts.m_Skate2Routes[routeIndex];
				int totalCount = routeIndex + (roopIndex * this.m_Decoparts.m_Skate2Routes.Count);
				
				// ターゲットと速度にランニングしていく.
				maxSpeed = this.m_Decoparts.m_Skate2Param.initSpeed + this.m_Decoparts.m_Skate2Param.speedWeight * totalCount;
				this.GotoRunningLinerNoNormalize(this.TransformPoint(route.p), false, maxSpeed);
				yield return null;
			}
		}
		
		// ゴール1ループ当たりマラソンモーション.
		int maxLoopCount = UnityEngine.Random.Range(2, 3);
		// Two slowdown laps again, since Random.Range(2, 3) always yields 2; maxCount adds the
		// finale length so the ease toward minSpeed spans both lists.
		float maxCount = (this.m_Decoparts.m_Skate2Routes.Count * maxLoopCount) + this.m_Decoparts.m_Skate2RoutesFinale.Count;
		
		float loopCount = 0.0f;
		for(int loopIndex=0; loopIndex<maxLoopCount; loopIndex++)
		{
			// ルートに沿って順番に滑走していく.
			for(int routeIndex=0; routeIndex<this.m_Decoparts.m_Skate2Routes.Count; routeIndex++)
			{
				Xmas2015SkatingRink.SkateRoute route = this.m_Decoparts.m_Skate2Routes[routeIndex];
				
				// ターゲットと速度にランニングしていく.
				float speed = Mathf.Lerp(maxSpeed, this.m_Decoparts.m_Skate2Param.minSpeed, loopCount / maxCount);
				this.GotoSpecifyAnimeLiner(this.TransformPoint(route.p), CharaAnime.Wait, false, speed);
				yield return null;
				++loopCount;
			}
		}
		for(int routeIndex=0; routeIndex<this.m_Decoparts.m_Skate2RoutesFinale.Count; routeIndex++)
		{
			Xmas2015SkatingRink.SkateRoute route = this.m_Decoparts.m_Skate2RoutesFinale[routeIndex];
			
			// ターゲットと速度にランニングしていく.
			float speed = Mathf.Lerp(maxSpeed, this.m_Decoparts.m_Skate2Param.minSpeed, loopCount / maxCount);
			this.GotoSpecifyAnimeLiner(this.TransformPoint(route.p), CharaAnime.Wait, false, speed);
			yield return null;
			++loopCount;
		}
		
		// 背面向き.
		this.character.SetBack();
		
		// ループ再生開始.
		this.PlayLoop(CharaAnime.Wait);
		yield return null;
		
		// アニメと移動が終了するまで待機.
		now = 0.0f;
		{
			// Backward-facing pause of 0.5 to 1 second before the end threshold points.
			float limit = UnityEngine.Random.Range(0.5f, 1.0f);
			while(now < limit)
			{
				now += Time.deltaTime;
				
				// 空コルーチン.
				yield return null;
			}
		}
		
		// 終了スレッショルド発動.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldEnd.m_Skate2)
		{
			this.GotoRunningLinerNoNormalize(this.TransformPoint(p), false);
			yield return null;
		}

		// おじぎモーション.
		this.character.SetFront();
		this.PlayAnimeAsync(CharaAnime.Glad, 2, false);
		yield return null;

		// 終了位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_ExitPoint);
		yield return null;
	}

	// センターステージで踊る(パターン1).
	IEnumerator _CenterMode1()
	{
		// 開始位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_EntryPoint);
		// Moves to the entry point and then along the m_Center1 start threshold list.
		yield return null;
		
		// スレッショルド発動とルートに沿って中心位置へランニングしていく.
		int index = 0;
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldStart.m_Center1)
		{
			// The first point is approached by running at the default speed; later ones use the
			// Wait animation with speed eased from 0.8 by index over the list length, e.g. 4
			// points give 0.65, 0.5 and 0.35 for indices 1 to 3, so 0.2 itself is never reached.
			if(index == 0)
				this.GotoRunningLinerNoNormalize(this.TransformPoint(p), false);
			else
				this.GotoSpecifyAnimeLiner(this.TransformPoint(p), CharaAnime.Wait, false, Mathf.Lerp(0.8f, 0.2f, (float)index / (float)this.m_Decoparts.m_ThreashouldStart.m_Center1.Count));
			++index;
			yield return null;
		}

		// 正面向き.
		this.character.SetFront();
		
		// ループ再生開始.
		this.PlayLoop(CharaAnime.Wait);
		yield return null;
		
		// ある程度値が決まるまで待機.
		float now = 0.0f;
		{
			float limit = UnityEngine.Random.Range(1.0f, 2.0f);
			while(now < limit)
			{
				now += Time.deltaTime;
				
				// 空コルーチン.
				yield return null;
			}
		}

		// 立ち位置はそのままでジャンプを繰り返す.
		for(int loopIndex=0; loopIndex<UnityEngine.Random.Range(1, 3); loopIndex++)
		{
			// The outer loop condition draws Random.Range(1, 3) anew on each check: index 0 always
			// passes and index 1 passes only on a roll of 2, so there are one or two rounds, each
			// of 1 to 3 jumps.
			int jumpMaxCount = UnityEngine.Random.Range(1, 4);
			
			for(int jumpIndex=0; jumpIndex<jumpMaxCount; jumpIndex++)
			{
				// Jump height falls by 0.5 per jump within a round: 2.0, then 1.5, then 1.0 for
				// the third and last possible jump. From and to are the same point, so each jump
				// lands where it started.
				float height = 0.0f;
				Vector3 jumpFromPosition = this.GetPosition();
				Vector3 jumpToPosition = this.GetPosition();

				// 高さと着地位置を定める.
				height = 2.0f - (0.5f * jumpIndex);
				// 移動量は0.

				// 影の座標値を更新.
				this.m_Shadow = this.character.transform.FindChild("Shadow");
				// The character must have a child named Shadow. Its offset is kept in fields so
				// OnFinished and OnDecopartsMoving can put it back if the state ends in mid-air.
				this.m_ShadowBasePosition = this.m_Shadow.localPosition;
				// Both shadow positions are the character position plus the shadow offset, with a
				// zero move between them, so the Lerp below holds the shadow at its takeoff world
				// position while its parent rises and falls.
				Vector3 shadowBeginPositon = this.character.transform.position + this.m_ShadowBasePosition;
				Vector3 shadowEndPosition = this.character.transform.position + (jumpToPosition - jumpFromPosition) + this.m_Shadow.localPosition;
				
				// ベジェを作成.
				Bezier2 bezier = new Bezier2(jumpFromPosition, (jumpFromPosition + jumpToPosition) * 0.5f + Character.JumpVector * height, jumpToPosition);
				
				// アニメ再生.
				this.animeManager.Play(CharaAnime.FastTurn, null, false);
				
				// ある程度速度を定めてから、ジャンプ.
				const float SPEED = 9.748491f;
				// Flight time is the curve length divided by the fixed SPEED, and each frame
				// samples the three-point curve, whose middle point is the midpoint raised by
				// Character.JumpVector times height, at the elapsed fraction. The loop stops once
				// t passes time, so the last sample can fall short of 1, and the landing position
				// is set again afterward.
				for(float time = bezier.GetLength() / SPEED, t = 0.0f; t <= time; t += Time.deltaTime)
				{
					// 正規化.
					float a = Mathf.Clamp01(t / time);
					
					// 座標を更新.
					this.character.transform.localPosition = bezier.GetPointAtTime(a);
					
					// 影の座標値を更新.
					this.m_Shadow.position = Vector3.Lerp(shadowBeginPositon, shadowEndPosition, a);
					
					// 空コルーチン.
					yield return null;
				}
				
				// 影の座標値を更新.
				this.m_Shadow.localPosition = this.m_ShadowBasePosition;
				
				// 二度打ちしない最後に座標を設定.
				this.character.transform.localPosition = jumpToPosition;
				
				// 空コルーチン.
				yield return null;
			}
		}

		// 正面向き.
		this.character.SetFront();
		
		// ループ再生開始.
		this.PlayLoop(CharaAnime.Wait);
		yield return null;
		
		// ある程度値が決まるまで待機.
		now = 0.0f;
		{
			// Second idle of 1 to 2 seconds after the jumps, then a Glad bow before leaving.
			float limit = UnityEngine.Random.Range(1.0f, 2.0f);
			while(now < limit)
			{
				now += Time.deltaTime;
				
				// 空コルーチン.
				yield return null;
			}
		}

		// おじぎモーション.
		this.character.SetFront();
		this.PlayAnimeAsync(CharaAnime.Glad, 2, false);
		yield return null;

		// 終了位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldEnd.m_Center1)
		{
			// Leaves along the m_Center1 end threshold list before running to the exit point.
			this.GotoRunningLinerNoNormalize(this.TransformPoint(p), false);
			yield return null;
		}

		// 終了位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_ExitPoint);
		// An extra yield follows, so this routine takes one more frame to end than the others.
		yield return null;
		
		// 空コルーチン.
		yield return null;
	}

	// センターステージで踊る(パターン2).
	IEnumerator _CenterMode2()
	{
		// 開始位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_EntryPoint);
		// Same approach as _CenterMode1, using the m_Center2 start threshold list and the same
		// speed easing from 0.8 toward 0.2.
		yield return null;
		
		// スレッショルド発動とルートに沿って中心位置へランニングしていく.
		int index = 0;
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldStart.m_Center2)
		{
			if(index == 0)
				this.GotoRunningLinerNoNormalize(this.TransformPoint(p), false);
			else
				this.GotoSpecifyAnimeLiner(this.TransformPoint(p), CharaAnime.Wait, false, Mathf.Lerp(0.8f, 0.2f, (float)index / (float)this.m_Decoparts.m_ThreashouldStart.m_Center2.Count));
			++index;
			yield return null;
		}
		
		// 正面向き.
		this.character.SetFront();
		
		// ループ再生開始.
		this.PlayLoop(CharaAnime.Wait);
		yield return null;
		
		// ある程度値が決まるまで待機.
		float now = 0.0f;
		{
			float limit = UnityEngine.Random.Range(1.0f, 2.0f);
			while(now < limit)
			{
				now += Time.deltaTime;
				
				// 空コルーチン.
				yield return null;
			}
		}

		// 立ち位置はそのままでその場回転を行う.
		for(int loopIndex=0; loopIndex<UnityEngine.Random.Range(1, 3); ++loopIndex)
		{
			// 回数を取得.
			int maxCount = UnityEngine.Random.Range(10, 20);

			// アニメ.
			this.PlayAnimeAsync(CharaAnime.FastTurn, maxCount, false);
			// One or two spin requests, since the loop bound is redrawn on each check; each passes
			// a random count of 10 to 19 with FastTurn.
			yield return null;
		}
			
		// 正面向き.
		this.character.SetFront();
		
		// ループ再生開始.
		this.PlayLoop(CharaAnime.Wait);
		yield return null;
		
		// ある程度値が決まるまで待機.
		now = 0.0f;
		{
			float limit = UnityEngine.Random.Range(1.0f, 2.0f);
			while(now < limit)
			{
				now += Time.deltaTime;
				
				// 空コルーチン.
				yield return null;
			}
		}

		// 正面向き.
		this.character.SetFront();

		// おじぎモーション.
		this.PlayAnimeAsync(CharaAnime.Glad, 2, false);
		yield return null;

		// 終了位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldEnd.m_Center2)
		{
			// Exits through the m_Center2 end threshold list, then runs to the exit point.
			this.GotoRunningLinerNoNormalize(this.TransformPoint(p), false);
			yield return null;
		}
		
		// 終了位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_ExitPoint);
		yield return null;
	}
	
	// センターステージで踊る(パターン3).
	IEnumerator _CenterMode3()
	{
		// 開始位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_EntryPoint);
		// Runs to the entry point, then walks rather than runs through the m_Center3 start
		// threshold points.
		yield return null;
		
		// スレッショルド発動とルートに沿って中心位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldStart.m_Center3)
		{
			this.GotoWalkLinerNoNormalize(this.TransformPoint(p));
			yield return null;
		}
		
		// 正面向き.
		this.character.SetFront();
		
		// ループ再生開始.
		this.PlayLoop(CharaAnime.Wait);
		yield return null;
		
		// ある程度値が決まるまで待機.
		float now = 0.0f;
		{
			float limit = UnityEngine.Random.Range(1.0f, 2.0f);
			while(now < limit)
			{
				now += Time.deltaTime;
				
				// 空コルーチン.
				yield return null;
			}
		}

		// 自身と中央の位置の関係で向き変える.
		this.SetLookDirection(this.m_BasePosition);

		// 立ち位置から滑る.
		for(int loopIndex=0; loopIndex<UnityEngine.Random.Range(2, 5); ++loopIndex)
		{
			// ループ再生開始.
			this.PlayLoop(CharaAnime.Run);
			// The bound Random.Range(2, 5) is redrawn on each check: indices 0 and 1 always pass,
			// 2 passes on a roll of 3 or 4, and 3 only on 4, so there are 2 to 4 slip-and-fall
			// rounds. Each starts with 1 to 2 seconds of the Run loop, facing the direction set
			// once toward the base position.
			yield return null;
			
			// 立ち位置から滑る.
			now = 0.0f;
			{
				float limit = UnityEngine.Random.Range(1.0f, 2.0f);
				while(now < limit)
				{
					now += Time.deltaTime;
					
					// 空コルーチン.
					yield return null;
				}
			}
			
			// 転倒動作.
			float maxTumbleAnimeSec = this.animeManager.GetAnimeLength(CharaAnime.Tumble1);
			// The target comes from _GetSlipSkateTumbleToPosition, which returns the character's
			// own position. The last argument is three times the Tumble1 clip length, e.g. a 0.8
			// second clip gives 2.4.
			this.PlayAnimeAndMoveAsync(CharaAnime.Tumble1, this._GetSlipSkateTumbleToPosition, Vector3.zero, maxTumbleAnimeSec * 3.0f);
			yield return null;
			// Tumble2 follows Tumble1 in every round.
			this.PlayAnimeAsync(CharaAnime.Tumble2, false);
			yield return null;
		}

		// 正面向き.
		this.character.SetFront();

		// 怒りモーション.
		this.PlayAnimeAsync(CharaAnime.Angry, 2, false);
		// Ends with an Angry motion, count argument 2, where the other center routines use the
		// Glad bow.
		yield return null;

		// 終了位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldEnd.m_Center3)
		{
			// The exit threshold points are walked, then the exit point is run to.
			this.GotoWalkLinerNoNormalize(this.TransformPoint(p));
			yield return null;
		}
		
		// 終了位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_ExitPoint);
		yield return null;
	}

	// 転倒開始地点の取得.
	private Vector3 _GetSlipSkateTumbleToPosition()
	{
		// 位置をじっと待機位置として返す.
		return this.GetPosition();
	}

	/// <summary>
	/// 客席モード1.
	/// </summary>
	private IEnumerator _AudienceMode1()
	{
		// 開始位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_EntryPoint);
		// Runs to the entry point and through the m_Audience1 start threshold points.
		yield return null;
		
		// スレッショルド発動とルートに沿って中心位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldStart.m_Audience1)
		{
			this.GotoRunningLinerNoNormalize(this.TransformPoint(p));
			yield return null;
		}


		// The bound Random.Range(10, 30) is redrawn on each check, so between 10 and 29 actions
		// run, each chosen by a coin flip on Random.value.
		for(int index=0; index<UnityEngine.Random.Range(10, 30); ++index)
		{
			// Half the time the character faces the part's base position and bows with Glad, count
			// argument 3.
			if(UnityEngine.Random.value < 0.5f)
			{
				// 中心向き.
				this.SetLookDirection(this.m_BasePosition);
				
				// おじぎモーション.
				this.PlayAnimeAsync(CharaAnime.Glad, 3, false);
				yield return null;
			}
			else
			{
				// 中心向き.
				this.SetLookDirection(this.TransformPoint(this.m_Decoparts.m_AudienceLookPoint));
				
				// ループ再生開始.
				this.PlayLoop(CharaAnime.Wait);
				// Otherwise it faces m_AudienceLookPoint, passed through TransformPoint, and idles
				// on the Wait loop for 1 to 2 seconds.
				yield return null;
				
				// ある程度値が決まるまで待機.
				float now = 0.0f;
				float limit = UnityEngine.Random.Range(1.0f, 2.0f);
				while(now < limit)
				{
					now += Time.deltaTime;				
					// 空コルーチン.
					yield return null;
				}
			}
		}

		// 終了位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldEnd.m_Audience1)
		{
			// Leaves by walking the m_Audience1 end threshold points before running to the exit
			// point.
			this.GotoWalkLinerNoNormalize(this.TransformPoint(p));
			yield return null;
		}

		// 終了位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_ExitPoint);
		yield return null;
	}

	/// <summary>
	/// 客席モード2.
	/// </summary>
	private IEnumerator _AudienceMode2()
	{
		// 開始位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_EntryPoint);
		// Identical to _AudienceMode1 apart from using the m_Audience2 threshold lists.
		yield return null;
		
		// スレッショルド発動とルートに沿って中心位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldStart.m_Audience2)
		{
			this.GotoRunningLinerNoNormalize(this.TransformPoint(p));
			yield return null;
		}

		for(int index=0; index<UnityEngine.Random.Range(10, 30); ++index)
		{
			if(UnityEngine.Random.value < 0.5f)
			{
				// 中心向き.
				this.SetLookDirection(this.m_BasePosition);
				
				// おじぎモーション.
				this.PlayAnimeAsync(CharaAnime.Glad, 3, false);
				yield return null;
			}
			else
			{
				// 中心向き.
				this.SetLookDirection(this.TransformPoint(this.m_Decoparts.m_AudienceLookPoint));
				
				// ループ再生開始.
				this.PlayLoop(CharaAnime.Wait);
				yield return null;
				
				// ある程度値が決まるまで待機.
				float now = 0.0f;
				float limit = UnityEngine.Random.Range(1.0f, 2.0f);
				while(now < limit)
				{
					now += Time.deltaTime;				
					// 空コルーチン.
					yield return null;
				}
			}
		}

		// 終了位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldEnd.m_Audience2)
		{
			this.GotoWalkLinerNoNormalize(this.TransformPoint(p));
			yield return null;
		}

		// 終了位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_ExitPoint);
		yield return null;
	}

	/// <summary>
	/// 客席モード3.
	/// </summary>
	private IEnumerator _AudienceMode3()
	{
		// 開始位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_EntryPoint);
		// Identical to _AudienceMode1 apart from the m_Audience3 threshold lists;
		// m_AudienceLookPoint is shared by all four audience routines.
		yield return null;
		
		// スレッショルド発動とルートに沿って中心位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldStart.m_Audience3)
		{
			this.GotoRunningLinerNoNormalize(this.TransformPoint(p));
			yield return null;
		}

		for(int index=0; index<UnityEngine.Random.Range(10, 30); ++index)
		{
			if(UnityEngine.Random.value < 0.5f)
			{
				// 中心向き.
				this.SetLookDirection(this.m_BasePosition);
				
				// おじぎモーション.
				this.PlayAnimeAsync(CharaAnime.Glad, 3, false);
				yield return null;
			}
			else
			{
				// 中心向き.
				this.SetLookDirection(this.TransformPoint(this.m_Decoparts.m_AudienceLookPoint));
				
				// ループ再生開始.
				this.PlayLoop(CharaAnime.Wait);
				yield return null;
				
				// ある程度値が決まるまで待機.
				float now = 0.0f;
				float limit = UnityEngine.Random.Range(1.0f, 2.0f);
				while(now < limit)
				{
					now += Time.deltaTime;				
					// 空コルーチン.
					yield return null;
				}
			}
		}

		// 終了位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldEnd.m_Audience3)
		{
			this.GotoWalkLinerNoNormalize(this.TransformPoint(p));
			yield return null;
		}

		// 終了位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_ExitPoint);
		yield return null;
	}

	/// <summary>
	/// 客席モード4.
	/// </summary>
	private IEnumerator _AudienceMode4()
	{
		// 開始位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_EntryPoint);
		// Identical to _AudienceMode1 apart from the m_Audience4 threshold lists.
		yield return null;
		
		// スレッショルド発動とルートに沿って中心位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldStart.m_Audience4)
		{
			this.GotoRunningLinerNoNormalize(this.TransformPoint(p));
			yield return null;
		}

		// Again 10 to 29 coin-flip actions, each either a bow toward the base position or an idle
		// facing the audience look point.
		for(int index=0; index<UnityEngine.Random.Range(10, 30); ++index)
		{
			if(UnityEngine.Random.value < 0.5f)
			{
				// 中心向き.
				this.SetLookDirection(this.m_BasePosition);
				
				// おじぎモーション.
				this.PlayAnimeAsync(CharaAnime.Glad, 3, false);
				yield return null;
			}
			else
			{
				// 中心向き.
				this.SetLookDirection(this.TransformPoint(this.m_Decoparts.m_AudienceLookPoint));
				
				// ループ再生開始.
				this.PlayLoop(CharaAnime.Wait);
				yield return null;
				
				// ある程度値が決まるまで待機.
				float now = 0.0f;
				float limit = UnityEngine.Random.Range(1.0f, 2.0f);
				while(now < limit)
				{
					now += Time.deltaTime;				
					// 空コルーチン.
					yield return null;
				}
			}
		}

		// 終了位置へランニングしていく.
		foreach(Vector3 p in this.m_Decoparts.m_ThreashouldEnd.m_Audience4)
		{
			this.GotoWalkLinerNoNormalize(this.TransformPoint(p));
			yield return null;
		}

		// 終了位置へランニングしていく.
		this.GotoRunningLinerNoNormalize(this.m_ExitPoint);
		// As in every routine, the last request is the run to m_ExitPoint, the same point
		// OnFinished sends the character walking to.
		yield return null;
	}
}
