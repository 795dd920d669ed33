using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cat from the other island arrives hanging from a balloon: it floats through the points,
/// lets go over its landing cell and drops onto it.
/// </summary>
public class CharacterState_Balloon : CharacterStateBase
{
	public class Parameter
	{
		/// <summary>The flight, first point first.</summary>
		public List<Vector3> outPosList = new List<Vector3>();
		/// <summary>The cell landed on.</summary>
		public Vector2Int lastPoint;
	}

	private const float FLY_SPEED = 3.0f;

	public CharacterState_Balloon(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Balloon, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		var param = param_ as Parameter;
		if (param == null || param.outPosList.Count == 0)
		{
			yield break;
		}
		HideShadow();
		SetPosition(param.outPosList[0]);
		animeManager.PlayLoop(CharaAnime.Balloon);
		RunAsyncAndBlockedResume(_Fly(param.outPosList));
		yield return null;

		RestoreShadow();
		var map = MapController.sInstance;
		if (map != null && map.Inside(param.lastPoint))
		{
			PlayJumpMotionAsync(map.GetCharaWalkPositionByCoord(param.lastPoint), DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		character.SetFront();
		PlayAnimeAsync(CharaAnime.Glad, 2);
		yield return null;
	}

	private IEnumerator _Fly(List<Vector3> points)
	{
		for (int i = 1; i < points.Count; i++)
		{
			Vector3 from = GetPosition();
			Vector3 to = points[i];
			character.SetLeftOrRight(to.x < from.x);
			float time = Mathf.Max((to - from).magnitude / FLY_SPEED, 0.01f);
			float t = 0f;
			while (t < time)
			{
				t += Time.deltaTime;
				SetPosition(Vector3.Lerp(from, to, Mathf.Clamp01(t / time)));
				yield return null;
			}
		}
	}

	public override void OnFinished()
	{
		RestoreShadow();
	}
}
