/*
 * Moves a character through one visit to a toy workshop, run as a coroutine. DecopartsRoutine
 * reads the entry, threshold, middle and action points from the routine param and moves the
 * character in along them. It then runs _Wait, _Main and _Finish in order and goes back out over
 * the same points. _Wait and _Finish write m_State, and DecopartsRoutine reads it to decide
 * whether _Main runs. _Main advances the PlayingTime held on the workshop and reacts to the
 * current toy's STOP or MOVE state. OnFinished and OnDecopartsMoving restore the shadow and pass
 * the param back to the workshop through Finish or Reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// Define ステートクラス
// =============================================
// ToyWorkShopのためのキャラクターステート定義
public class CharacterState_Decoparts_ToyWorkShop : CharacterState_DecopartsBase
{
	/*====================================================
	変数
	=====================================================*/
	private ToyWorkShop m_Decoparts;
	/// <summary>
	/// Set at the start of DecopartsRoutine. OnFinished and OnDecopartsMoving test it for null, so
	/// a state that ends before the routine assigned it never calls Finish or Reset on the
	/// workshop.
	/// </summary>
	private ToyWorkShop.RoutineParam m_Param;
	/// <summary>
	/// Written only by _Wait (MOVE when a partner arrived) and _Finish (FINISH). DecopartsRoutine
	/// reads it right after _Wait to skip play when the wait gave up.
	/// </summary>
	private ToyWorkShop.MOVE_STATE m_State;

	/*====================================================
	基底メソッド
	=====================================================*/
	// コンストラクタ
	public CharacterState_Decoparts_ToyWorkShop(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_ToyWorkShop)
	{
	}

	/// <summary>
	/// Restores the shadow before the base finish and switches it on again afterwards. Then, only
	/// if a param was assigned, lets the workshop finish for this param. The cast assumes decoparts
	/// is a ToyWorkShop.
	/// </summary>
	public override void OnFinished()
	{
		RestoreShadow();
		base.OnFinished();
		animeManager.SetActiveShadow(true);

		if (decoparts != null && m_Param != null)
		{
			(decoparts as ToyWorkShop).Finish(m_Param);
		}
	}

	// 移動途中でインタラプトを掛けられた時の処理
	protected override IEnumerator OnDecopartsMoving()
	{
		// 影の表示を復元
		RestoreShadow();
		animeManager.SetActiveShadow(true);

		// デコパーツの状態をリセット
		if (decoparts != null)
		{
			// Puts the workshop object back to unit scale and zero rotation before the base
			// interrupt handling runs.
			decoparts.transform.localScale = Vector3.one;
			decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);

			if (m_Param != null)
			{
				(decoparts as ToyWorkShop).Reset();
			}
		}

		// The base handling runs only after the shadow and the workshop have been restored.
		RunAsyncAndBlockedResume(base.OnDecopartsMoving(), null, null);
		yield return null;
	}

	/// <summary>
	/// Returns what the workshop reports as the partner for this param; _Wait treats null as "no
	/// partner yet". It needs m_Decoparts and m_Param, which DecopartsRoutine sets first.
	/// </summary>
	private CharacterState_Decoparts_ToyWorkShop _GetPartner()
	{
		return m_Decoparts.GetPartner(m_Param);
	}

	// おもちゃ工房ルーチン
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		// パラメータとデコパーツオブジェクトを取得しておく
		m_Param = (ToyWorkShop.RoutineParam)param_;
		// Assign registers this state and its param with the workshop; _GetPartner and the later
		// Release both depend on it having run.
		m_Decoparts = decoparts.GetComponent<ToyWorkShop>();
		m_Decoparts.Assign(this, m_Param);

		// 移動ポイントをローカル変数に読み込み
		Vector3 fromPosition = m_Param.EntryPoint;
		Vector3 tresPosition = m_Param.ThresHoldPoint;
		Vector3 middlePosition = m_Param.MiddlePoint;
		Vector3 toPosition = m_Param.ActionPoint;

		// 開始点へ移動
		SetLookDirection(fromPosition);
		// Places the character at the entry point before it walks to the threshold and middle
		// points and jumps to the action point.
		KeepGotoNoNormalize(fromPosition);
		yield return null;

		// しきい値へ移動
		SetLookDirection(tresPosition);
		GotoRunningLiner(tresPosition, false, true);
		yield return null;

		// 中間地点へ移動
		SetLookDirection(middlePosition);
		GotoRunningLiner(middlePosition, false, true);
		yield return null;

		// ジャンプして遊ぶ位置に移動
		PlayJumpMotionAsync(toPosition, DEFAULT_JUMP_SPEED, m_Decoparts.JumpHeight);
		yield return null;

		// The steps run in order: wait for a partner, play, then finish. A wait that found no
		// partner has finished already, so the toy is not played.
		RunAsyncAndBlockedResume(_Wait(), null, null);
		yield return null;

		if (m_State != ToyWorkShop.MOVE_STATE.FINISH)
		{
			RunAsyncAndBlockedResume(_Main(), null, null);
			yield return null;

			RunAsyncAndBlockedResume(_Finish(), null, null);
		}

		// Release runs on both paths, after _Finish or after a wait that found no partner, before
		// the character leaves.
		m_Decoparts.Release(this, m_Param);
		yield return null;
		// Faces the entry side again before jumping back to the middle point.
		SetLookDirection(fromPosition);

		// 出口まで戻る
		PlayJumpMotionAsync(middlePosition, DEFAULT_JUMP_SPEED, m_Decoparts.JumpHeight);
		yield return null;

		// 移動先の前しきい値へ移動
		SetLookDirection(tresPosition);
		GotoRunningLiner(tresPosition, false, true);
		yield return null;

		// random Action
		RunAsyncAndBlockedResume(_RandomAnimation(), null, null);
		yield return null;

		// しきい値から移動先へ移動
		KeepGotoNoNormalize(fromPosition);
		yield return null;
	}


	/// <summary>
	/// Shows or hides the named child of the character, setting both its exSprite and its
	/// GameObject. If no child has that name, nothing happens.
	/// </summary>
	private void _ChildTipsEnable(string pName, bool pVisible)
	{
		var obj = character.transform.FindChild(pName);
		if (obj != null)
		{
			obj.GetComponent<exSprite>().enabled = pVisible;
			obj.gameObject.SetActive(pVisible);
		}
	}

	/*====================================================
	コルーチン専用メソッド
	=====================================================*/
	//----------------------------------------------
	// キャラの向きを調整
	private void UpdateCharacterDivision(bool IsEnteringRoom)
	{
		// Entering faces the character's back and leaving faces its front, and TurnFlag mirrors
		// the side: entering with TurnFlag true gives back-left, leaving with it true gives
		// front-right.
		if (IsEnteringRoom)
		{
			character.SetBack();
			if (objManager.TurnFlag)
			{
				character.SetLeft();
			}
			else
			{
				character.SetRight();
			}

		}
		else
		{
			character.SetFront();
			if (objManager.TurnFlag)
			{
				character.SetRight();
			}
			else
			{
				character.SetLeft();
			}
		}
	}

	private IEnumerator _RandomAnimation()
	{
		// The integer overload excludes the upper bound, so it returns 0, 1 or 2, and each value
		// picks one of three reactions.
		switch (UnityEngine.Random.Range(0, 3))
		{
			case 0:
				PlayAnimeAsync(CharaAnime.Glad);
				yield return null;
				break;
			case 1:
				PlayAnimeAsync(CharaAnime.FarmCare);
				yield return null;
				break;
			case 2:
				PlayAnimeAsync(CharaAnime.Surprise);
				yield return null;
				break;
			default:
				break;
		}
		yield return null;
	}

	//----------------------------------------------
	// メインコルーチン
	private IEnumerator _Main()
	{
		var fromPosition = m_Param.EntryPoint;
		var tresPosition = m_Param.ThresHoldPoint;

		// The playing flag makes sure the toy is set up and the auto-move fade is turned off only
		// once per play. The end of this method and _Finish both clear it.
		if (playing == false)
		{
			playing = true;

			m_Decoparts.AutoMoveFade(false);

			m_Decoparts.SetToy(m_Decoparts.Index);
			yield return null;
		}

		// プレイタイムに達するか、待機状態になるか、キャラクターが外に出る指令が出されるまでループ
		while (m_Decoparts.PlayingTime < m_Decoparts.PlayTime && m_Decoparts.Playing && RequestingAbort() == false)
		{
			// Each frame adds deltaTime to the workshop's PlayingTime. For example, with a
			// PlayTime of 10 at 60 fps the loop runs about 600 frames, unless Playing turns false
			// or an abort is requested first.
			m_Decoparts.PlayingTime += Time.deltaTime;
			m_Decoparts.KeepHide();

			for (int i = 0; i < m_Decoparts.Toy.Length; i++)
			{
				// The branch is chosen by CurrentToy's state, and i only selects which Toy entry
				// is stopped or marked as moving.
				if (m_Decoparts.Toy[i] != null && m_Decoparts.CurrentToy.State == ToyWorkShop_Toy.ToyState.STOP)
				{
					float waitTime = 0f;
					m_Decoparts.RailControll(false);
					m_Decoparts.Toy[i].Stop();

					if (m_Decoparts.Toy[i].GetDetail().Wait == true)
					{
						// A waiting toy gets a reaction only when its detail CharacterIndex
						// matches this character's index. Index 0 plays the sandwich-factory loop,
						// and any other index plays the paint loop.
						if (m_Param.CharacterIndex == 0 && m_Decoparts.Toy[i].GetDetail().CharacterIndex == m_Param.CharacterIndex)
						{
							float tipsTime = 0f;
							// The work lasts four runs of the clip, so a 1.5 s clip gives 6 s. The
							// loop ends early if Playing turns false.
							waitTime = animeManager.GetAnimeLength(CharaAnime.Facility_SANDWICHFACTORY) * 4f;

							animeManager.PlayLoop(CharaAnime.Facility_SANDWICHFACTORY);

							SetLookDirection(tresPosition);

							// ループ
							while (tipsTime < waitTime && m_Decoparts.Playing == true)
							{
								// Hidden again on every frame of the work loop, not just once.
								_ChildTipsEnable("SANDWICHFACTORY1", false);

								tipsTime += Time.deltaTime;
								yield return null;
							}

							if(m_Decoparts.CurrentToy != null)
							{
								// おもちゃの色を変更
								m_Decoparts.CurrentToy.ColorChange(m_Decoparts.CurrentToy.Details);
							}

							yield return null;
						}
						else if (m_Param.CharacterIndex != 0 && m_Decoparts.Toy[i].GetDetail().CharacterIndex == m_Param.CharacterIndex)
						{
							float tipTime = 0f;
							waitTime = animeManager.GetAnimeLength(CharaAnime.Paint) * 4f;

							animeManager.PlayLoop(CharaAnime.Paint);

							// Faces left, front or back depending on whether the workshop is
							// turned.
							character.Direction = m_Decoparts.IsTurned() ?
							Character.DIRECTION.LEFT_FRONT :
							Character.DIRECTION.LEFT_BACK;

							// ループ
							while (tipTime < waitTime && m_Decoparts.Playing == true)
							{
								_ChildTipsEnable("PaintBrush", false);

								tipTime += Time.deltaTime;
								yield return null;
							}

							if(m_Decoparts.CurrentToy != null)
							{
								// おもちゃの色を変更
								m_Decoparts.CurrentToy.ColorChange(m_Decoparts.CurrentToy.Details);
							}

							yield return null;
						}

					}
				}
				else if (m_Decoparts.CurrentToy.State == ToyWorkShop_Toy.ToyState.MOVE)
				{
					// When the toy moves, the character idles, marks this Toy entry as MOVE and
					// switches the rail on.
					animeManager.PlayLoop(CharaAnime.Wait);

					m_Decoparts.Toy[i].State = ToyWorkShop_Toy.ToyState.MOVE;

					m_Decoparts.RailControll(true);

					if (m_Decoparts.CurrentToy != null)
					{
						// Workshop and toy local positions are added to get the toy's spot to look
						// at.
						SetLookDirection(decoparts.transform.localPosition + m_Decoparts.CurrentToy.transform.localPosition);
					}

					yield return null;
				}
			}

			yield return null;
		}
		yield return null;
		// Cleared only after the loop, so a later _Main call runs the toy setup again.
		playing = false;
	}

	//----------------------------------------------
	// パートナーの到着を待機するコルーチン
	private IEnumerator _Wait()
	{
		animeManager.PlayLoop(CharaAnime.Wait);

		// Starts at zero, so the look-around action fires on the first frame.
		var actionTimer = 0f;
		var limit = m_Decoparts.MaxWaitTime;
		// The loop ends when a partner appears, an abort is requested or the limit reaches zero.
		while (_GetPartner() == null && RequestingAbort() == false && limit > 0f)
		{
			var deltaTime = Time.deltaTime;
			actionTimer -= deltaTime;
			limit -= deltaTime;

			if (actionTimer < 0f)
			{
				if (decoparts.GetGotoDecopartsChara() == 0)
				{
					CatController.GotoFreeCatToDecoparts(objManager, false, 1);
				}
				else
				{
					// Here actionTimer is zero or negative, so the remaining limit shrinks by half
					// the overshoot. For example, an actionTimer of -0.02 takes 0.01 off the
					// limit.
					limit += actionTimer * 0.5f;
				}

				var beforeDirection = character.Direction;

				// 顔を左右にきょろきょろさせる
				character.SetLeftOrRight(UnityEngine.Random.Range(0, 2) == 0);
				character.SetFrontOrBack(UnityEngine.Random.Range(0, 2) == 0);

				// Sets the countdown to the next look-around.
				actionTimer = m_Decoparts.waitActionInterval;

				// 向きが変わった時のみ更新
				if (character.Direction != beforeDirection)
				{
					// Redraws the image only when the random flips really changed the direction.
					animeManager.UpdateImage();
				}
			}

			yield return null;
		}

		// いじけたモーションを再生して機能終了
		WaitForSecondWithRequestingAbort(m_Decoparts.MaxWaitTime * 0.5f);
		yield return null;
	
		if (_GetPartner() == null)
		{
			// With no partner, the heartbroken animation plays and _Finish sets FINISH, which
			// makes DecopartsRoutine skip _Main.
			PlayAnimeAsync(CharaAnime.Heartbroken, 3);
			yield return null;
			RunAsyncAndBlockedResume(_Finish(), null, null);
			yield return null;
		}
		else
		{
			m_State = ToyWorkShop.MOVE_STATE.MOVE;
			yield return null;
		}
	}

	//----------------------------------------------
	// 機能終了コルーチン
	private IEnumerator _Finish()
	{
		// Marks FINISH, removes the current toy if there is one, turns the workshop's auto-move
		// fade back on (the reverse of _Main's setup) and clears playing.
		m_State = ToyWorkShop.MOVE_STATE.FINISH;

		if (m_Decoparts.CurrentToy != null)
		{
			m_Decoparts.CurrentToy.Kill();
		}

		m_Decoparts.AutoMoveFade(true);

		playing = false;
		yield return null;
	}

}
