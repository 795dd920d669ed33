/*
 * Drives a character visiting a miniature train, run as a coroutine. DecopartsRoutine gets a param
 * from TrainMini.Assign and quits with an angry or heartbroken reaction when it gets none. The
 * first character to find TrainMini.Dancing false takes the dancer role, jumps through the
 * threshold points to the action point and dances. Every other character boards, follows the
 * position the train reports for its param in _Sit, then gets off. GetOff sets a flag that ends
 * both the _Sit and _Dance loops. OnFinished releases the param, gives back the dancer role and
 * leaves the train.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Define ステートクラス
// =============================================
// ミニチュア電車のためのキャラクターステート定義
public class CharacterState_Decoparts_TrainMini : CharacterState_DecopartsBase
{
	/*====================================================
	変数
	=====================================================*/

	// パラメーター
	private TrainMini.RoutineParam param;

	private TrainMini trainmini;
	private Train train;
	/// <summary>
	/// Set only by GetOff and never cleared here, so once set, the ride and dance loops of this
	/// state stay finished.
	/// </summary>
	private bool getoff;

	/// <summary>
	/// True only for the state that switched TrainMini.Dancing on; OnFinished uses it to clear the
	/// shared flag only in that case.
	/// </summary>
	public bool Dancing { get; private set; }

	/// <summary>
	/// Reset at the start of the routine and set once the character is seated on the train or
	/// starts dancing.
	/// </summary>
	public bool DoesGetOn { get; private set; }

	/*====================================================
	基底メソッド
	=====================================================*/

	// コンストラクタ
	public CharacterState_Decoparts_TrainMini(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_TrainMini)
	{
	}

	/// <summary>
	/// Clears playing and the in-train scale. Then, if a param was assigned, releases it, drops the
	/// dancer flag if this state owned it and leaves the train. The shadow is restored last.
	/// </summary>
	public override void OnFinished()
	{
		base.OnFinished();
		playing = false;
		_ResetCharaSize();
		if (param != null)
		{
			if (trainmini != null)
			{
				trainmini.Release(param);
				if (Dancing)
				{
					trainmini.Dancing = false;
				}
			}
			if (train != null)
			{
				train.Leave(param);
			}
		}
		RestoreShadow();
	}

	private void _ResetCharaSize()
	{
		// Undoes the charaScaleInTrain scaling applied in _GetOn.
		character.transform.localScale = Vector3.one;
	}

	// ミニチュア電車ルーチン
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		DoesGetOn = false;
		trainmini = (decoparts as TrainMini);
		param = trainmini.Assign(this);

		// With no param from Assign, the character shows its reaction and quits without touching
		// the train.
		if (param == null)
		{
			PlayAngryOrHeartBrokenAnimeAsync();
			yield return null;
			QuitCurrentState();
			yield break;
		}

		// The first caller to find the shared flag false takes it, and later callers take the
		// riding path.
		if (trainmini.Dancing == false)
		{
			trainmini.Dancing = true;
			Dancing = true;
		}

		train = param.train;

		playing = true;

		if (Dancing)
		{
			//  しきい値へ移動
			for (var i = 0; i < param.thresholdPoints.Length; ++i)
			{
				SetLookDirection(param.thresholdPoints[i]);
				PlayJumpMotionAsync(param.thresholdPoints[i], DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
				yield return null;
			}

			//  乗る場所へ移動
			SetLookDirection(param.actionPoint);
			PlayJumpMotionAsync(param.actionPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;

			//  乗る
			DoesGetOn = true;
			RunAsyncAndBlockedResume(_Dance(), null, null);
			yield return null;

			//  元の道に戻る
			List<Vector3> _tempPath = new List<Vector3>(param.thresholdPoints);
			// Reverses a copy, so param.thresholdPoints itself keeps its order for the way back
			// out.
			_tempPath.Reverse();
			for (var i = 0; i < _tempPath.Count; ++i)
			{
				SetLookDirection(_tempPath[i]);
				PlayJumpMotionAsync(_tempPath[i], DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
				yield return null;
			}

			//  出口へ移動
			var exit = _GetExitPoint();
			SetLookDirection(exit);
			PlayJumpMotionAsync(exit, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		else
		{
			// 乗る
			RunAsyncAndBlockedResume(_GetOn(), null, null);
			yield return null;

			// 乗車状態
			RunAsyncAndBlockedResume(_Sit(), null, null);
			yield return null;

			// 離れる
			if (RequestingAbort() == false)
			{
				// 降りる
				RunAsyncAndBlockedResume(_GetOff(), null, null);
				yield return null;

				// The param is released only after the get-off sequence has finished.
				trainmini.Release(param);
			}
			else
			{
				// 降りるところからやり直す。
				trainmini.Release(param);
				// On abort, the param is released and the scale reset, then the character jumps
				// from its train position down to the nearest exit.
				_ResetCharaSize();
				// Passes the two position methods themselves, not their values, with an upward
				// offset of 0.5.
				PlayJumpMotionToGroundAsync(_GetExitPoint, _GetPositionOnTrain, new Vector3(0f, 0.5f, 0f), DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
				yield return null;
			}
		}
	}

	public void GetOff()
	{
		getoff = true;
	}

	/*====================================================
	コルーチン処理
	=====================================================*/

	// 乗るコルーチン
	private IEnumerator _GetOn()
	{
		// Walks the boarding path at speed 0.7 before entering the train.
		MovePathAsync(trainmini.GetGetOnPath(param), 0.7f);
		yield return null;

		train.Enter(param);
		character.transform.localScale = Vector3.one * trainmini.charaScaleInTrain;

		// 乗ったとき
		Train.CharaInfo info = train.GetCharaInfo(param);
		SetLookDirection(info.position);

		Vector3 p = info.position;
		// The seat position is pulled 0.2 toward the train centre and raised 0.3 before a jump
		// with height 1.5.
		p = _RevisionToTrainCenter(p);
		p += new Vector3(0f, 0.3f, 0f);
		PlayJumpMotionAsync(p, DEFAULT_JUMP_SPEED, 1.5f);
		yield return null;

		DoesGetOn = true;
	}

	private Vector3 _RevisionToTrainCenter(Vector3 p)
	{
		// Moves p 0.2 units toward the centre: a point 1 unit left of it ends 0.8 left. If p
		// equals the centre, normalized gives a zero vector and p is unchanged.
		var vec = train.GetTrainCenter() - p;
		p += vec.normalized * 0.2f;
		return p;
	}

	//----------------------------------------------
	// 転ぶコルーチン
	private IEnumerator _Tumble()
	{
		// Plays the fall, holds it for a random 1 to 2 seconds, then plays the second part.
		animeManager.Play(CharaAnime.Tumble1);

		WaitForSecond(UnityEngine.Random.Range(1f, 2f));
		yield return null;

		PlayAnimeAsync(CharaAnime.Tumble2);
		yield return null;
	}

	//----------------------------------------------
	// 降りるコルーチン
	private IEnumerator _GetOff()
	{
		MovePath path = trainmini.GetGetOffPath(param);

		// Waits a random 0 to 1 second before getting off.
		WaitForSecond(UnityEngine.Random.Range(0f, 1f));
		yield return null;

		SetLookDirection(path.points[0].position);
		_ResetCharaSize();

		// Restores normal size, then starts the hop from the centre-adjusted, raised spot.
		Vector3 p = _RevisionToTrainCenter(GetPosition());
		p += new Vector3(0f, 0.3f, 0f);
		SetPosition(p);

		PlayJumpMotionAsync(path.points[0].position, DEFAULT_JUMP_SPEED, 1.5f);
		yield return null;

		// Leaves the train only after landing on the first path point.
		train.Leave(param);

		// A train counts as fast when the absolute velocity is 120 or more, so -130 counts.
		// Util.Percent(70) is tried only when fast, while Util.Percent(20) is tried on either
		// speed.
		bool tumble = Mathf.Abs(train.velocity) >= 120f;
		if ((tumble && Util.Percent(70)) || Util.Percent(20))
		{
			RunAsyncAndBlockedResume(_Tumble(), null, null);
			yield return null;
		}

		if (RequestingAbort() == false)
		{
			PlayAnimeAsync(CharaAnime.GladMute, UnityEngine.Random.Range(3, 5));
			yield return null;
		}

		// A slow ride, or a fast one that passes Util.Percent(10), walks the path normally;
		// otherwise the character staggers toward each point.
		if (tumble == false || Util.Percent(10))
		{
			// 降りる
			MovePathAsync(path, 0.7f);
			yield return null;
		}
		else
		{
			//  ふってから普通に降りる
			foreach (MovePath.Point point in path.points)
			{
				Vector3 targetPosition = point.position;

				while (true)
				{
					Vector3 currentPosition = GetPosition();
					Vector3 move = targetPosition - currentPosition;
					float length = move.magnitude;

					if (length < 0.01f)
					{
						break;
					}

					// Steps at most 1 unit per move: 3 units away gives a 1-unit step, 0.4 away
					// gives the full 0.4. The loop ends under 0.01.
					Vector3 nextPosition = currentPosition + move * Mathf.Min(1f, 1f / length);
					GotoRunningLinerNoNormalize(nextPosition, false, 1f);
					yield return null;

					// Each step can trigger another tumble.
					if (Util.Percent(30))
					{
						RunAsyncAndBlockedResume(_Tumble(), null, null);
						yield return null;
					}
				}
			}
		}
	}

	//----------------------------------------------
	// 乗車中
	private IEnumerator _Sit()
	{
		// The handshake setting is read once for the whole ride.
		bool handshake = train.HandshakeEnable;
		bool judgedChangeAnime = false;
		while (RequestingAbort() == false && getoff == false)
		{
			Train.CharaInfo info = train.GetCharaInfo(param);
			Vector3 p = info.position;
			CharaAnime anime = info.anime;
			CharaAnime current = animeManager.CurrentAnime;

			if (handshake && anime == CharaAnime.SitSide_WithoutTail && decoparts.Working)
			{
				if (judgedChangeAnime == false)
				{
					// The roll uses 0 to 99, so handShakePersent2 is a chance out of 100. It is
					// rolled once per side-sitting stretch, and judgedChangeAnime resets when that
					// stretch ends.
					if (UnityEngine.Random.Range(0, 100) < trainmini.handShakePersent2)
					{
						current = CharaAnime.SitSide_ShakeHandWithoutTail;
					}
					judgedChangeAnime = true;
				}

				// current is the playing animation, so once the shake-hand loop is on, later
				// frames of the stretch keep it.
				if (current == CharaAnime.SitSide_ShakeHandWithoutTail)
				{
					anime = CharaAnime.SitSide_ShakeHandWithoutTail;
				}
			}
			else if (judgedChangeAnime)
			{
				judgedChangeAnime = false;
			}

			// Every frame copies the train's animation, position and facing for this param.
			PlayLoop(anime);
			SetPosition(p);
			character.SetLeftOrRight(info.turn);
			character.SetFrontOrBack(info.front);
			animeManager.UpdateImage();
			yield return null;
		}
	}

	private IEnumerator _Dance()
	{
		character.SetFront();
		while (RequestingAbort() == false && getoff == false)
		{
			// Random.value is between 0 and 1, so a turn is wanted about 60% of the time. It
			// happens only while this state is the dancer and the decoparts is working.
			bool turn = UnityEngine.Random.value > 0.4f;
			if (turn && Dancing && decoparts.Working)
			{
				const int turnCount = 2;
				for (int count = 0; count < turnCount; ++count)
				{
					PlayLoopOnlyOnce(CharaAnime.Turn);
					yield return null;
				}
			}

			PlayAnimeAsync(CharaAnime.GladMute2, 2);
			yield return null;

			const int singCount = 4;
			for (int loopCount = 0; loopCount < singCount; ++loopCount)
			{
				PlayLoopOnlyOnce(CharaAnime.Sing);
				yield return null;
			}
			yield return null;
		}
	}

	/*====================================================
	PRIVATE HELPER
	=====================================================*/

	private Vector3 _GetExitPoint()
	{
		// Converts the current position to local space, picks the nearest exitPoints entry and
		// converts it back.
		return TransformPoint(Util.GetNearPoint(InverseTransformPoint(GetPosition()), trainmini.exitPoints));
	}

	private Vector3 _GetPositionOnTrain()
	{
		return train.GetCharaInfo(param).position;
	}
}
