/*
 * Moves a character over a tire decoration part in one of two ways. With no running path, it jumps
 * to the end point, half the time via a jump point where it plays a short animation. Otherwise it
 * runs through each path point and then to the end point. Both ways end by setting
 * ForceTryUseDcopartsFrame to 3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterState_Decoparts_Tire : CharacterState_DecopartsBase
{
	//-----------------------------------------------------------------------------------
	// CONSTRUCTOR
	//-----------------------------------------------------------------------------------
	public CharacterState_Decoparts_Tire(Character chara, CharacterAnimeManager anime, object param, bool resume)
	:base(chara, anime, CharacterState.Decoparts_Tire)
	{
	}
	
	//-----------------------------------------------------------------------------------
	// EVENT HANDLING (PUBLIC)
	//-----------------------------------------------------------------------------------
	public override void OnFinished()
	{
		base.OnFinished();
		if( decoparts != null ) {
			((Tire)decoparts).Finish();
		}
		RestoreShadow();
	}
	
	//-----------------------------------------------------------------------------------
	// PROTECTED
	//-----------------------------------------------------------------------------------
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		Tire.RoutineParam param = (Tire.RoutineParam)param_;
		if( param.runningPath == null ) {
			//
			// 50%の確率でジャンプ地点に跳んでなにかのアニメーション再生（待機・喜ぶ・作業）。
			// 終了位置にジャンプで移動する。
			//
			SetLookDirection( param.endPoint );
			// Integer Random.Range(0, 2) returns 0 or 1, so the jump-point detour happens half the
			// time.
			if( UnityEngine.Random.Range(0, 2) == 0 ) {
				PlayJumpMotionAsync(param.jumpPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
				yield return null;
				// random is 0 to 99: 0–49 plays Wait (50%), 50–69 plays Glad with argument 2
				// (20%), and 70–99 plays FarmCare (30%).
				int random = UnityEngine.Random.Range(0, 100);
				if( random < 50 ) {
					PlayAnimeAsync(CharaAnime.Wait);
					yield return null;
				} else if( random < 70 ) {
					PlayAnimeAsync(CharaAnime.Glad, 2);
					yield return null;
				} else {
					PlayAnimeAsync(CharaAnime.FarmCare);
					yield return null;
				}
				PlayJumpMotionAsync(param.endPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
				yield return null;
			} else {
				PlayJumpMotionAsync(param.endPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
				yield return null;
			}
		} else {
			//
			// タイヤの間を走って進む
			//
			Vector3[] path = param.runningPath;
			SetLookDirection( param.endPoint );
			for(int runningPointIndex = 0; runningPointIndex < path.Length; ++runningPointIndex) {
				// 現在座標
				float length = (GetPosition() - path[runningPointIndex]).magnitude;
				PlayAnimeAndMoveAsync(CharaAnime.Run, path[runningPointIndex], length / character.RunningSpeed );
				yield return null;
			}
			//終了地点
			GotoRunningLinerNoNormalize(param.endPoint, false);
			yield return null;
		}
		character.ForceTryUseDcopartsFrame = 3;						//タイヤの次は高確率で何かのギミックを実行するように。
	}
}
