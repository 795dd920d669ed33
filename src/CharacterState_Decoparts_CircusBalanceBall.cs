/*
 * Drives a character through one play session on a CircusBalanceBall part. DecopartsRoutine runs
 * to an entry point set relative to the part, jumps to an action point and starts _StayAnimation.
 * For MoveTime seconds, _StayAnimation keeps picking a direction from the part and running
 * _DecoMoveBall to nudge the part's Target and the character together. Afterwards both are eased
 * back, the ball or coma animation is stopped or reversed by TargetType, and the character jumps
 * back and may play a random reaction. OnDecopartsMoving and OnFinished undo position, shadow and
 * part state, and OnFinished hands m_Param.useFlag to the part's Finish.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// サーカスパーツ - ボールたまいれ
/// </summary>
public class CharacterState_Decoparts_CircusBalanceBall : CharacterState_DecopartsBase
{
	//ルーチンの受け渡し変数
	private CircusBalanceBall.RoutineParam m_Param;

	//本体参照用
	private CircusBalanceBall m_Decoparts;

	//親の影の制御をする
	private Transform shadow;

	/// <summary>
	/// Character position read at the start of DecopartsRoutine; OnDecopartsMoving puts the
	/// character back here.
	/// </summary>
	private Vector3 defaultPosition = Vector3.zero;

	/// <summary>
	/// The part's local position plus m_Param.actionPoint; it is the jump target, the point the
	/// character is eased back to, and the base that _DecoMoveBall offsets the character from.
	/// </summary>
	private Vector3 actionPosition = Vector3.zero;

    private Vector3 basePosition = Vector3.zero;

    private Vector3 baseCharaPosition = Vector3.zero;
	
	public CharacterState_Decoparts_CircusBalanceBall(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_CircusBalanceBall)
	{
	}

	/// <summary>
	/// m_Param is assigned only once DecopartsRoutine starts, so Finish is skipped if the state
	/// ends before the routine ran.
	/// </summary>
	public override void OnFinished()
	{
		RestoreShadow();
		base.OnFinished();
		if (decoparts != null && m_Param != null) {
            ((CircusBalanceBall)decoparts).Finish(m_Param.useFlag);
		}
    }

	/// <summary>
	/// Undoes what the routine changed (shadow, character position, part scale and rotation, and
	/// the running play via KillPlay) before handing off to the base moving routine.
	/// </summary>
	protected override IEnumerator OnDecopartsMoving()
	{
		//影を戻す
		RestoreShadow();

		//キャラクターの座標を戻す
		SetPosition(defaultPosition);

		//デコパーツのパラメーターリセット
		if (decoparts != null) {
			//デコパーツの拡大ステータスを戻す
			decoparts.transform.localScale = Vector3.one;

			//デコパーツの回転ステータスを戻す
			decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);

            ((CircusBalanceBall)decoparts).KillPlay();
		}

		//キャンセル不可処理
		RunAsyncAndBlockedResume(base.OnDecopartsMoving(), null, null);

		yield return null;
	}

	/// <summary>
	/// Entry and action points are offsets added to the part's local position, so they follow the
	/// part; e.g. a part at (2,1,0) with actionPoint (0,-0.5,0) gives actionPosition (2,0.5,0).
	/// </summary>
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		//パラメーターを取得
        m_Param = (CircusBalanceBall.RoutineParam)param_;

		//ルーチンパラメータの受け渡し
        m_Decoparts = (CircusBalanceBall)decoparts;

		//キャラクターの初期座標を取得
		defaultPosition = GetPosition();

		//入路位置
		Vector3 entryPosition = decoparts.transform.localPosition + m_Param.entryPoint;

		//行動位置
		actionPosition = decoparts.transform.localPosition + m_Param.actionPoint;

		//デコパーツの初期座標を取得	
		basePosition = decoparts.transform.localPosition;

        baseCharaPosition = character.transform.localPosition + actionPosition;

        SetLookDirection(entryPosition);

		GotoRunningLiner(entryPosition, false, true);

		yield return null;

        // Looks around for a random 0 to 2 seconds before the jump.
        LookAround(UnityEngine.Random.Range(0.0f, 2.0f), true,1.0f);

        // COMA parts start their animation before the jump, while NORMAL parts start only once
        // playing begins below.
        if (this.m_Decoparts.TargetType == CircusBalanceBall.DECOTYPE.COMA) {
            this.m_Decoparts.ComaAnime(true);
        }

        yield return null;

        SetLookDirection(actionPosition);

		//ジャンプ：本体前移動
		PlayJumpMotionAsync(actionPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);

		yield return null;

        // Turns back toward the entry point while standing at the action point.
        SetLookDirection(entryPosition);

        // Both flags stay true until the easing loop below has finished.
        playing = true;

        m_Decoparts.Playing = true;

        if (this.m_Decoparts.TargetType == CircusBalanceBall.DECOTYPE.NORMAL) {
            this.m_Decoparts.BallAnime(true);
        }

        RunAsyncAndBlockedResume(_StayAnimation(), null, null);

        yield return null;

        //移動場所からTargetがデフォルトポジションにいない場合は、デフォルトの位置まで戻す
        //移動距離を取る
        var _t = m_Decoparts.ThresholdPointReachTime;

        // Eases Target back to its local origin and the character back to actionPosition, undoing
        // the last nudge. Each frame covers the fraction t/_t of the remaining gap, so with _t = 1
        // a frame at t = 0.5 closes half of it. The first frame, at t = 0, moves nothing.
        float t = 0f;

        while (t < _t)
        {

            m_Decoparts.Target.localPosition = Vector3.Lerp(m_Decoparts.Target.localPosition, Vector3.zero, t / _t);
            character.transform.localPosition = Vector3.Lerp(character.transform.localPosition, actionPosition, t / _t);

            t += Time.deltaTime;

            yield return null;

        }

        playing = false;

        // Ends the part animation by type: NORMAL stops the ball, COMA plays its reverse
        // animation, and any other type gets nothing.
        if (this.m_Decoparts.TargetType == CircusBalanceBall.DECOTYPE.NORMAL) {
            m_Decoparts.BallAnime(false);
        } else if (this.m_Decoparts.TargetType == CircusBalanceBall.DECOTYPE.COMA) {
            this.m_Decoparts.ComaReverseAnime();
        }

        yield return null;

        SetLookDirection(entryPosition);

        PlayJumpMotionAsync(entryPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);

        PlayLoop(CharaAnime.Wait);

        yield return null;

        // Random.Range with ints excludes 4, so the result is 0 to 3. 3 has no case and plays no
        // reaction, and each outcome has a one-in-four chance.
        switch ( UnityEngine.Random.Range( 0, 4 ) ) {
        case 0:
            PlayAnimeAsync(CharaAnime.Surprise, false);
            yield return null;
            break;
        case 1:
            PlayAnimeAsync(CharaAnime.FarmCare, false);
            yield return null;
            break;
        case 2:
            PlayAnimeAsync(CharaAnime.Tumble, false);
            yield return null;
            break;
        }

        //最後に使用したデコパーツの時間を更新
	    character.LastUseDecopartsTime = GameController.GetNowTime();

	    yield return null;
	}

    /// <summary>
    /// Walks, or runs for COMA, for m_Decoparts.MoveTime seconds, stopping early if an abort is
    /// requested. It starts a _DecoMoveBall step whenever actionTime is exactly zero.
    /// </summary>
    protected IEnumerator _StayAnimation () {
        
        var decoHouse = (CircusBalanceBall)decoparts;

        var dir = m_Param.dir;

        if (m_Decoparts.TargetType == CircusBalanceBall.DECOTYPE.COMA) {
            animeManager.PlayLoop(CharaAnime.Run, false);
        } else {
            animeManager.PlayLoop(CharaAnime.Walk, false);
        }

        float nowTime = 0.0f;
        float limit = m_Decoparts.MoveTime;

        float actionTime = 0.0f;
        // A step starts at time zero and again on the frame after actionTime passes a quarter of
        // MoveTime; with MoveTime 8 the interval is 2 seconds.
        float actionInterval = limit / 4.0f;
        int counter = 0;

        // 規定時間なるまで一時停止する
        while ( ( nowTime < limit ) && !RequestingAbort() ) {
           
            //行動をする
            if ( actionTime == 0.0f ) {

                counter ++;

                //行動する方向を取る
                dir = decoHouse.GetMoveDirection();

                //移動メソッドを読み込む
                RunAsyncAndBlockedResume(_DecoMoveBall (dir), null, null);

                yield return null;

            }

            //制限時間が来たかどうか
            nowTime += Time.deltaTime;

            //アクションタイム
            actionTime += Time.deltaTime;
            
            //アクション時間がインターバルを超えた場合は、リセット
            if ( actionInterval < actionTime ) {

                // Resetting to exactly zero is what arms the step check at the top of the loop.
                actionTime = 0.0f;

            }

            yield return null;
        }

        yield return null;

   }

    /// <summary>
    /// One step: it first eases Target and character back to their origins as DecopartsRoutine
    /// does, then drifts both in the chosen direction, then snaps them to the drifted positions.
    /// </summary>
    private IEnumerator _DecoMoveBall ( CircusBalanceBall.MOVE_DIRECTION dir ) {
        var decoHouse = (CircusBalanceBall)decoparts;
        var _t = decoHouse.ThresholdPointReachTime;

        float t = 0f;

        while ( t < _t ) {

            m_Decoparts.Target.localPosition = Vector3.Lerp(m_Decoparts.Target.localPosition, Vector3.zero, t / _t);
            character.transform.localPosition = Vector3.Lerp(character.transform.localPosition, actionPosition, t / _t);

            t += Time.deltaTime;

            yield return null;

        }

        // d_velocity and c_velocity are positions, not rates: the Target's offset from zero and
        // the character's offset from actionPosition.
        var d_velocity = Vector3.zero;
        var c_velocity = actionPosition;

        var d = dir;
        // Each case grows one axis by deltaTime/10 per frame for ThresholdPointReachTime seconds,
        // for a total of about that time divided by 10; a reach time of 1.5 seconds gives roughly
        // 0.15 units. TOP and BOTTOM raise and lower y, RIGHT and LEFT raise and lower x. A
        // direction with no case leaves both offsets at their start values.
        switch (d) {

            //上
            case CircusBalanceBall.MOVE_DIRECTION.TOP:
            {
                var _t1 = decoHouse.ThresholdPointReachTime;

                float t1 = 0f;

                // Lerp chases a target that moves every frame, so the Target trails the growing
                // offset until the snap after the switch.
                while (t1 < _t1) {

                    //無理やり座標 0.1~0.2
                    d_velocity.y += Time.deltaTime / 10.0f;
                    c_velocity.y += Time.deltaTime / 10.0f;

                    //移動座標を調整する
                    var aPos = Vector3.Lerp(m_Decoparts.Target.localPosition, d_velocity, t1 / _t1);
                    m_Decoparts.Target.localPosition = aPos;

                    //キャラクター座標を調整する
                    var bPos = Vector3.Lerp(character.transform.localPosition, c_velocity, t1 / _t1);
                    character.transform.localPosition = bPos;

                    t1 += Time.deltaTime;

                    yield return null;

                }
            }
            break;

        //右
        case CircusBalanceBall.MOVE_DIRECTION.RIGHT:
            {
                var _t1 = decoHouse.ThresholdPointReachTime;

                float t1 = 0f;

                while (t1 < _t1) {

                    //無理やり座標 0.1~0.2
                    d_velocity.x += Time.deltaTime / 10.0f;
                    c_velocity.x += Time.deltaTime / 10.0f;

                    //移動座標を調整する
                    var aPos = Vector3.Lerp(m_Decoparts.Target.localPosition, d_velocity, t1 / _t1);
                    m_Decoparts.Target.localPosition = aPos;

                    //キャラクター座標を調整する
                    var bPos = Vector3.Lerp(character.transform.localPosition, c_velocity, t1 / _t1);
                    character.transform.localPosition = bPos;

                    t1 += Time.deltaTime;

                    yield return null;

                }
            }
            break;

            //下
            case CircusBalanceBall.MOVE_DIRECTION.BOTTOM:
            {
                var _t1 = decoHouse.ThresholdPointReachTime;

                float t1 = 0f;

                while (t1 < _t1) {

                    //無理やり座標 0.1~0.2
                    d_velocity.y -= Time.deltaTime / 10.0f;
                    c_velocity.y -= Time.deltaTime / 10.0f;

                    //移動座標を調整する
                    var aPos = Vector3.Lerp(m_Decoparts.Target.localPosition, d_velocity, t1 / _t1);
                    m_Decoparts.Target.localPosition = aPos;

                    //キャラクター座標を調整する
                    var bPos = Vector3.Lerp(character.transform.localPosition, c_velocity, t1 / _t1);
                    character.transform.localPosition = bPos;

                    t1 += Time.deltaTime;

                    yield return null;

                }
            }
            break;

	    //左
            case CircusBalanceBall.MOVE_DIRECTION.LEFT:
            {
                var _t1 = decoHouse.ThresholdPointReachTime;

                float t1 = 0f;

                while (t1 < _t1) {

                    //無理やり座標 0.1~0.2
                    d_velocity.x -= Time.deltaTime / 10.0f;
                    c_velocity.x -= Time.deltaTime / 10.0f;

                    //移動座標を調整する
                    var aPos = Vector3.Lerp(m_Decoparts.Target.localPosition, d_velocity, t1 / _t1);
                    m_Decoparts.Target.localPosition = aPos;


                    //キャラクター座標を調整する
                    var bPos = Vector3.Lerp(character.transform.localPosition, c_velocity, t1 / _t1);
                    character.transform.localPosition = bPos;

                    t1 += Time.deltaTime;

                    yield return null;

                }
            }
            break;
        }

        // Sets the exact end positions, because the Lerp loops stop before t1/_t1 reaches 1.
        m_Decoparts.Target.localPosition = d_velocity;
        character.transform.localPosition = c_velocity;

        yield return null;

        yield return null;

    }

	/// <summary>
	/// Sets facing for entering or leaving. Entering turns the character's back and picks left when
	/// objManager.TurnFlag is set, right otherwise; leaving faces front with the opposite side.
	/// </summary>
	private void UpdateCharacterDivision(bool IsEnteringRoom)
	{
		if (IsEnteringRoom) {
			character.SetBack();
			if (objManager.TurnFlag) {
				character.SetLeft();
			} else {
				character.SetRight();
			}
		} else {
			character.SetFront();
			if (objManager.TurnFlag) {
				character.SetRight();
			} else {
				character.SetLeft();
			}
		}
	}

	/// <summary>
	/// Combines two flags with bitwise OR: LEFT when to lies at larger x, else RIGHT; FRONT when
	/// from.y is below to.y + 0.3, else BACK. A target up to 0.3 lower still counts as FRONT, e.g.
	/// from.y 1.0 and to.y 0.8 gives FRONT.
	/// </summary>
	private Character.DIRECTION _GetDirection(Vector3 from, Vector3 to)
	{
		var dir = 
			(from.x < to.x ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT) |
			(from.y < to.y + 0.3f ? Character.DIRECTION.FRONT : Character.DIRECTION.BACK);

		return dir;
	}

}
