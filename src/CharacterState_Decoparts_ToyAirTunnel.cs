/*
 * Crawls a character through a toy air tunnel along the parameter's crawl path and then to its end
 * point, using CrawlUp when front is true and Crawl otherwise. Each leg lasts its distance divided
 * by CrawlSpeed. OnFinished finishes the tunnel and restores the shadow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterState_Decoparts_ToyAirTunnel : CharacterState_DecopartsBase
{
	//-----------------------------------------------------------------------------------
	// CONSTRUCTOR
	//-----------------------------------------------------------------------------------
	public CharacterState_Decoparts_ToyAirTunnel(Character chara, CharacterAnimeManager anime, object param, bool resume)
	:base(chara, anime, CharacterState.Decoparts_ToyAirTunnel)
	{
	}
	
	//-----------------------------------------------------------------------------------
	// EVENT HANDLING (PUBLIC)
	//-----------------------------------------------------------------------------------
	public override void OnFinished()
	{
		base.OnFinished();
		if( decoparts != null ) {
			((ToyAirTunnel)decoparts).Finish();
		}
		RestoreShadow();
	}
	
	//-----------------------------------------------------------------------------------
	// PROTECTED
	//-----------------------------------------------------------------------------------
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		ToyAirTunnel.RoutineParam param = (ToyAirTunnel.RoutineParam)param_;
		Vector3[] path = param.crawlPath;
		SetLookDirection( param.endPoint );
		// With an empty crawl path, only the final leg to the end point runs.
		for(int crawlPointIndex = 0; crawlPointIndex < path.Length; ++crawlPointIndex) {
			Debug.Log("@@@Crawl Now");
			// 現在座標
			float length = (GetPosition() - path[crawlPointIndex]).magnitude;
			PlayLoopAnimeAndTransformAsync( (!param.front ? CharaAnime.Crawl : CharaAnime.CrawlUp), path[crawlPointIndex], length / character.CrawlSpeed);
			yield return null;
		}
		Debug.Log("@@@Finish Now");
		// The final leg's distance drops z by casting to Vector2: a difference of (3,4,10) counts
		// as 5, not about 11.2, while the path legs use the full 3D length.
		PlayLoopAnimeAndTransformAsync( (!param.front ? CharaAnime.Crawl : CharaAnime.CrawlUp), param.endPoint, ((Vector2)(param.endPoint - GetPosition())).magnitude / character.CrawlSpeed);
		yield return null;
		character.ForceTryUseDcopartsFrame = 3;						//エアチューブの次は高確率で何かのギミックを実行するように。
	}
}
