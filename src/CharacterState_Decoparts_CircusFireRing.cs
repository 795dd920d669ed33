/*
 * Moves the character along the part's movePath and then to its endPoint, looping the parameter's
 * animation with the shadow hidden; OnFinished calls the part's Finish and shows the shadow again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// サーカスパーツ - リングたまいれ
/// </summary>
public class CharacterState_Decoparts_CircusFireRing : CharacterState_DecopartsBase
{
	public CharacterState_Decoparts_CircusFireRing(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_CircusFireRing)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if (decoparts != null) {
			((CircusFireRing)decoparts).Finish();
		}
		playing = false;

		// 影を戻す
        animeManager.SetActiveShadow( true );
		RestoreShadow();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		// ルーチンパラメータを受け取り
		var routineParam = (CircusFireRing.RoutineParam)param_;

        this.playing = true;

        this.animeManager.SetActiveShadow(false);

		var path = routineParam.movePath;

		//規定のポイントまで移動する
		SetLookDirection(routineParam.endPoint);
		// Each leg lasts distance over speed, e.g. 3 units at speed 1.5 takes 2 seconds; the final
		// leg counts only x and y through the Vector2 cast.
		for (int jumpPointIndex = 0; jumpPointIndex < path.Length; jumpPointIndex++) {
			var length = (GetPosition() - path[jumpPointIndex]).magnitude;

			PlayLoopAnimeAndMoveAsync(routineParam.anime, path[jumpPointIndex], length / routineParam.speed);

			yield return null;
		}

		//最後に規定の中央まで移動
		PlayLoopAnimeAndMoveAsync(routineParam.anime, routineParam.endPoint, ((Vector2)(routineParam.endPoint - GetPosition())).magnitude / routineParam.speed);

		yield return null;

		character.ForceTryUseDcopartsFrame = 3;

	}
}
