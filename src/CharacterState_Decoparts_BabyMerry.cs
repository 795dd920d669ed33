/*
 * Sends a character to a decoration using GoldFishBowl parameters: it walks to the sit point, then
 * either crouches or lies down to sleep for a random time, and walks back to the entry point. The
 * parameter object is kept in a field so that OnFinished can pass its useMask to the part's
 * Finish.
 */
using UnityEngine;
using System;
using System.Collections;

public class CharacterState_Decoparts_BabyMerry : CharacterState_DecopartsBase
{
	private GoldFishBowl.RoutineParam param;

	public CharacterState_Decoparts_BabyMerry (Character chara, CharacterAnimeManager anime, object param, bool resume) : 
		base (chara, anime, CharacterState.Decoparts_BabyMerry) {
	}

	public override void OnFinished ()
	{
		base.OnFinished ();
		// 使用中のデコパーツがあったら終了処理
		if (decoparts != null && this.param != null) {
			((GoldFishBowl)decoparts).Finish(this.param.useMask);
		}
	}

	protected override IEnumerator DecopartsRoutine (object _param, bool resumed)
	{
		this.param = (GoldFishBowl.RoutineParam)_param;

		Vector3 basePosition = decoparts.transform.localPosition;
		Vector3 entryPoint = basePosition + param.entryPoint;
		Vector3 sitEndPoint = basePosition + param.sitPoint;

		// 座る場所まで移動
		character.SetFront();
		SetDirection(false);
		GotoWalkLinerNoNormalize (sitEndPoint);
		yield return null;
			
		// 池を見てしゃがむか、身体を傾けて寝るか（寝ている場合は横で寝る
		var random = param.sleepPro;
		// sleepPro works as a percentage: a roll from 0 to 99 that is above it makes the character
		// crouch, and any other roll makes it sleep, so with sleepPro 30 the character sleeps on
		// rolls 0 to 30.
		if(UnityEngine.Random.Range(0, 100) > random) {
			animeManager.PlayLoop(CharaAnime.Crouch, false);
			this.WaitForSecondWithRequestingAbort(UnityEngine.Random.Range(param.minActionTime, param.maxActionTime));
			yield return null;
		} else {
			var startPos = GetPosition();
			SetLookDirectionLR(decoparts.transform.localPosition);
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sleeping, false);							//ねむにゃんる
			this.WaitForSecondWithRequestingAbort(UnityEngine.Random.Range(param.minActionTime, param.maxActionTime));
			yield return null;
		}

		 //戻ってくる
		GotoWalkLiner (entryPoint);
		yield return null;
	}
}
