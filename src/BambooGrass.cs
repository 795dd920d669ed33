/*
 * Each frame, every assigned lamp that is not already playing AnimationName starts it with a
 * RandomPercent in 100 chance, because Range(0,100) yields 0 to 99.
 */
using UnityEngine;

public class BambooGrass : MonoBehaviour 
{
	[SerializeField]
	private Animation[]									lamp;

	[SerializeField]
	private string						AnimationName;					// アニメーション名

	[SerializeField]
	private int							RandomPercent;					// ランダムプロープ		

	void Update()
	{
		RandomLamp();

	}



	// ランタンをランダムに光らせる
	public void RandomLamp()
	{
		for ( int i = 0; i < lamp.Length; i++ ) 
		{
			int randomNum					= UnityEngine.Random.Range( 0, 100 );	// ランタンをランダムに光らせる

			if ( lamp[i] != null &&	! lamp[i].IsPlaying( AnimationName ) && randomNum < RandomPercent )
			{
				lamp[i].Play( AnimationName );
			}
		}

	}
}
