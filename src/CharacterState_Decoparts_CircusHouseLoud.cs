/*
 * Runs a character through one CircusHouseLoud visit, chosen by m_Param.actionType: SLIDE uses
 * _WindowMode with the slide parameters, ENTERING and ENTERING2 use _StayMode with enteringParams
 * entries 0 and 1. Both modes walk to the door and request the part's animation lock, then wait
 * until the part stops animating. Then they open the door, walk inside, close it, release the lock
 * and turn the light on while playing. Leaving waits until the part is idle and CanExitRoom is
 * true. OnDecopartsMoving resets door, window, wheel animations and position to m_EntryPos;
 * OnFinished passes m_Param.useMask to Finish.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// サーカスパーツ - 大防音ハウス
/// </summary>
public class CharacterState_Decoparts_CircusHouseLoud : CharacterState_DecopartsBase
{
	//実体参照
	private CircusHouseLoud m_Decoparts;

	//ルーチンの受け渡し変数
	private CircusHouseLoud.RoutineParam m_Param;

	/// <summary>
	/// Entry point from the routine parameters; the character is put back here in OnDecopartsMoving
	/// and walks back here at the end of _StayMode.
	/// </summary>
	private Vector3 m_EntryPos = Vector3.zero;
	
	public CharacterState_Decoparts_CircusHouseLoud(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_CircusHouseLoud)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		// Both fields are set only inside DecopartsRoutine, so Finish is skipped if the state ends
		// before the routine ran.
		if (m_Decoparts != null && m_Param != null) {
			m_Decoparts.Finish(m_Param.useMask);
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		//影を戻す
		RestoreShadow();

		//キャラクターの座標を戻す
		SetPosition(m_EntryPos);

		//デコパーツの拡大ステータスを戻す
		if (m_Decoparts != null) {
			m_Decoparts.transform.localScale = Vector3.one;
			m_Decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);
			m_Decoparts.ResetDoor();
			m_Decoparts.ResetPhenomObject();
			m_Decoparts.StopFerrisAnimations();
			m_Decoparts.CloseWindow();
		}

		//キャンセル不可処理
		RunAsyncAndBlockedResume(base.OnDecopartsMoving(), null, null);

		yield return null;
	}

	/// <summary>
	/// An actionType with no case runs nothing and the routine ends at once.
	/// </summary>
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
        m_Decoparts = (CircusHouseLoud)decoparts;

		//パラメーターを取得
		m_Param = (CircusHouseLoud.RoutineParam)param_;

		//ルーチンパラメータの受け渡し
		m_EntryPos = m_Param.entryPoint;

		//Stateタイプによって処理を分ける
		switch (m_Param.actionType) {

		    case CircusHouseLoud.ActionType.SLIDE:
		    {
			    RunAsyncAndBlockedResume(_WindowMode(), null, null);

			    yield return null;
		    }
		    break;

		    case CircusHouseLoud.ActionType.ENTERING:
		    {
			    RunAsyncAndBlockedResume(_StayMode(0), null, null);

			    yield return null;
		    }
		    break;

		    case CircusHouseLoud.ActionType.ENTERING2:
		    {
			    RunAsyncAndBlockedResume(_StayMode(1), null, null);

			    yield return null;
		    }
		    break;
        }
	}

	/// <summary>
	/// Mirror of the balance-ball facing rule. Entering turns the back and picks right when
	/// objManager.TurnFlag is set, left otherwise; leaving faces front with the opposite side.
	/// _StayMode calls it with true before the door and false once seated.
	/// </summary>
	private void UpdateCharacterDivision(bool IsEnteringRoom)
	{
		if (IsEnteringRoom) {
			character.SetBack();
			if (objManager.TurnFlag) {
				character.SetRight();
			} else {
				character.SetLeft();
			}
		} else {
			character.SetFront();
			if (objManager.TurnFlag) {
				character.SetLeft();
			} else {
				character.SetRight();
			}
		}
	}

    //滑り台メソッド 大防音ハウス加工
    //第一処理：大防音ハウスを第一地点（扉の近く）まで移動
    //第二処理：扉を開ける
    //第三処理：扉を閉めない状態で、進行ポイントまで移動
    //第四処理：進行ポイントにつき次第、指定の吹き出しを出して、窓を開ける
    //第五処理：窓が開きつつ、回転台が回っていながら、ユーザーを遊ばせている状態
    //第六処理：指定時間の寝て滑ったら、ユーザーを退場させている状態にする
    //第七処理：指定の時間後、退避場所まで移動する
    //第八処理：扉を出ていけるようになったら、出口から出る
    //第九処理：扉を閉め、メインの座標近くまで戻る
    //第十処理：滑り台終了
    private IEnumerator _WindowMode () {

         var param = m_Param.enteringAndSlideParams;

        var toDoorPositions = param.toDoorPoints;
        var thresholdPosition = param.thresholdPoints;
        var actionPosition = param.actionPoints;
        var stayPosition = param.exitPoint;

        //扉近くの方向に移動する
        GotoRunningLinerNoNormalize(toDoorPositions.ToArray(), false);

        yield return null;

        //大防音ハウスの入り口から侵入するため、体を扉後ろにする
	    UpdateCharacterDivision(true);

	    //侵入する前に止まる
	    animeManager.PlayLoop( CharaAnime.Wait ,false );

	    // Half-second pause in Wait before the door is opened.
	    yield return new WaitForSeconds(0.5f);

	    //大防音ハウスでアニメーションしていない場合は以下の処理を最後まで終了する
	    m_Decoparts.RequestLockAnimation( true );
	    // The door opens only once the part has finished any running animation; the lock requested
	    // just before is released after the door closes behind the character.
	    while ( m_Decoparts.IsAnimating() ) {
	        yield return null;
	    }
	    //入路を塞いでいたオブジェクトが開く
        m_Decoparts.OpenDoor();
	    //扉近くまで移動する
	    GotoRunningLinerNoNormalize(thresholdPosition.ToArray(), false);

	    yield return null;
        //侵入したため、入路を塞ぐ
        m_Decoparts.CloseDoor();
	    m_Decoparts.RequestLockAnimation( false );
	   
	    // playing and the light cover the inside phase.
	    playing = true;
	    m_Decoparts.SetLight( true );
	    //ジャングルジム下まで移動する
	    GotoRunningLinerNoNormalize(actionPosition.ToArray(), false);

	    yield return null;
        //待機状態
        animeManager.PlayLoop( CharaAnime.Wait ,false );
	    yield return null;

	    //地点到着次第ホイールアニメーション開始
	    //ゴンドラアニメーションを渡す

	    m_Decoparts.PlayWheelAnimations();

	    m_Decoparts.PlayGondolaAnimation();

	    //影を一時的に消す
	    HideShadow();

	    //滑るアニメーションに切り替える
	    foreach (var route in param.slidingPoints) {

		    //キャラクターの移動位置を取る
		    var fromPosition = GetPosition();
		    // Each slide ends at route.p plus sitdownOffset adjusted by RevisionTurn. It lasts the
		    // x-y distance over route.slideSpeed, e.g. 4 units at speed 2 takes 2 seconds.
		    var toPosition = route.p;

		    //角度を取る
		    var charaRotate = m_Decoparts.IsTurned() ? -route.charaRotate : route.charaRotate;

		    //方向位置保存
		    var beforeDirection = character.Direction;

		    //キャラクター方向指定
		    character.SetLeftOrRight(fromPosition.x > toPosition.x ^ route.reverseLR);
		    character.SetFrontOrBack(route.isFront);

		    //方向位置保存
		    var currentDirection = character.Direction;

		    //方向位置が異なっていた場合は、アニメーションを更新する
		    if (currentDirection != beforeDirection) {
			    //後で入る処理、キャラクター向きを指定した後、アニメーションイメージを更新
			    animeManager.UpdateImage();
		    }

		    //滑りアニメーションにを切り替える
		    PlayAnimeAndTransformAsync(CharaAnime.Sit2, toPosition + m_Decoparts.RevisionTurn(m_Decoparts.sitdownOffset), charaRotate,
			    ((Vector2)(toPosition - fromPosition)).magnitude / route.slideSpeed);

		    yield return null;

	    }

	    //大防音ハウスでアニメーションしていない場合は以下の処理を最後まで終了する
	    m_Decoparts.RequestLockAnimation( true );
	    // Waits until the part is idle and also allows leaving the room.
	    while ( m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom() ) {
	        yield return null;
	    }

	    playing = false;

	    //ゴンドラアニメーション終了
	    m_Decoparts.SetLight( false );

	    //キャラクター座標を補正する

	    SetNormalizePosition();

	    //通常の静止アニメーションを行う
        //キャラクターのアニメーション  ランダム再生
        switch (UnityEngine.Random.Range(0, 4))
        {
            // Random.Range(0, 4) gives 0 to 3: 0 or 1 plays FarmCare, 2 plays Tumble then
            // Surprise, and 3 plays nothing.
            case 0:
            case 1:
                PlayAnimeAsync(CharaAnime.FarmCare, false);
                yield return null;
                break;

            case 2:
                PlayAnimeAsync(CharaAnime.Tumble, false);
                yield return null;
                PlayAnimeAsync(CharaAnime.Surprise, false);
                yield return null;
                break;
        }
	    
	    //退位ポイントまで移動する
	    GotoRunningLinerNoNormalize(stayPosition, false, 1.0f);
        yield return null;
    }

    //観覧車メソッド 大防音ハウス加工
    //第一処理：大防音ハウスを第一地点（扉の近く）まで移動
    //第二処理：扉を開ける
    //第三処理：扉を閉めない状態で、進行ポイントまで移動
    //第四処理：進行ポイントにつき次第、指定の吹き出しを出して、窓を開ける
    //第五処理：窓が開きつつ、指定の時間だけ座っている状態にする
    //第六処理：指定時間後、第四処理で進行したポイントを全て逆走する、第二進行ポイントまで
    //第七処理：扉を出ていける状態になったら、退場する（もし、出ていけなかったら、待機する）
    //第八処理：扉を閉じ、メインの座標近くまで戻る
    //第九処理：観覧車終了
	private IEnumerator _StayMode(int index)
	{

	    // index is 0 for ENTERING and 1 for ENTERING2.
	    var param = m_Param.enteringParams[index];

	    var toDoorPositions = param.toDoorPoints;
	    var thresholdPositions = param.thresholdPoints;
	    var actionPositions = param.actionPoints;
	    var stayPosition = param.stayPoint;

	    //扉近くの方向に移動する
	    GotoRunningLinerNoNormalize(toDoorPositions.ToArray(), false);

	    yield return null;

	    //大防音ハウスの入り口から侵入するため、体を扉後ろにする
	    UpdateCharacterDivision(true);

	    //侵入する前に止まる
	    animeManager.PlayLoop( CharaAnime.Wait ,false );

	    yield return new WaitForSeconds(0.5f);

        //大防音ハウスでアニメーションしていない場合は以下の処理を最後まで終了する
        m_Decoparts.RequestLockAnimation( true );
        while ( m_Decoparts.IsAnimating() ) {
            yield return null;
        }
        //入路を塞いでいたオブジェクトが開く
        m_Decoparts.OpenDoor();
	    //扉近くまで移動する
	    GotoRunningLinerNoNormalize(thresholdPositions.ToArray(), false);

	    yield return null;
        //侵入したため、入路を塞ぐ
        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation( false );
        
        playing = true;
        m_Decoparts.SetLight( true );

	    //観覧車1下まで移動する1
	    GotoRunningLinerNoNormalize(actionPositions.ToArray(), false);

	    yield return null;

	    //観覧車2下まで移動する
	    GotoRunningLinerNoNormalize(stayPosition, false, 1.0f);

	    yield return null;
        //キャラクターの待機

        animeManager.PlayLoop( CharaAnime.Wait ,false );
	    // On reaching stayPoint the character is shifted 0.1 along z and turned to face front as
	    // it sits.
	    var sitDownPosition = character.transform.localPosition;
	    sitDownPosition += Vector3.forward*0.1f;
	    SetPosition(sitDownPosition);
	    UpdateCharacterDivision(false);

        //窓を開ける
        m_Decoparts.OpenWindow();

        //紙吹雪
        m_Decoparts.SetConfetti(true);

        yield return null;

        // The window stays open for 2 seconds with confetti on before it closes.
        yield return new WaitForSeconds(2.0f);

        //窓を閉じる
        m_Decoparts.CloseWindow();

        yield return null;

        //所定時間待機する

        WaitForSecondWithRequestingAbort(UnityEngine.Random.Range(param.minStaySec, param.maxStaySec));
       
        yield return null;

        //所定時間後は配列を全て逆順にする
        m_Decoparts.RequestLockAnimation( true );
        while ( m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom() ) {
            yield return null;
        }

        playing = false;
        m_Decoparts.SetLight( false );

        //配列を全て逆再生にする
        actionPositions.Reverse ();

	    //ジャングルジム下まで移動する
	    GotoRunningLinerNoNormalize(actionPositions.ToArray(), false);

	    yield return null;
        //配列を全て逆再生にする
        thresholdPositions.Reverse ();

	    //扉近くまで移動する
	    GotoRunningLinerNoNormalize(thresholdPositions.ToArray(), false);

	    yield return null;
	    //入路を塞いでいたオブジェクトが開く
	    m_Decoparts.OpenDoor();
        //配列を全て逆再生にする
        toDoorPositions.Reverse ();

	    //扉近くの方向に移動する
	    GotoRunningLinerNoNormalize(toDoorPositions.ToArray(), false);

	    yield return null;

        //退位ポイントまで移動する
	    GotoRunningLinerNoNormalize(m_EntryPos, false, 1.0f);

	    yield return null;

	    //キャラクター座標を補正する

	    SetNormalizePosition();
	    // The door closes and the lock is released only once the character is back at the entry
	    // point.
	    m_Decoparts.CloseDoor();
	    m_Decoparts.RequestLockAnimation( false );
        //キャラクターのアニメーション  ランダム再生
        switch ( UnityEngine.Random.Range( 0, 4 ) ) {

            case 0:
                PlayAnimeAsync(CharaAnime.Glad, false);
                yield return null;
                break;
            case 1:
                PlayAnimeAsync(CharaAnime.FarmCare, false);
                yield return null;
                break;

            case 2:
                PlayAnimeAsync(CharaAnime.Tumble, false);
                yield return null;
                PlayAnimeAsync(CharaAnime.Surprise, false);
                yield return null;
                break;
        }

    }
}
