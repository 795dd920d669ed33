/*
 * Runs a fishing-battle tutorial. It switches the comment text between two strings and spawns a
 * star on success or a cross on failure. Each effect is cloned from a template under
 * Field/HitEffectObjects, placed just in front of the fish and tweened 100 units upward with a
 * spin. DestroyHitEffect clears every child of Field/HitEffectBox. Reset shows the fish again and
 * restores the first comment.
 */
using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////
// 釣りバトルチュートリアル
///////////////////////////////////////////////////////////////
public class TutorialAnime_FightFish : TutorialAnimeBase
{
	[SerializeField] private Transform m_Hand;				// 指
	[SerializeField] private GameObject m_TutorialFish;     // モザイク魚
	[SerializeField] private TextMeshHelper m_CommentText;  // コメントテキスト

	protected override void Awake()
	{
		base.Awake();

		m_CommentText.text = GameString.GetString( "FISHINGBATTLETUTORIALCOMMENT1" );
	}

	// リセット
	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		m_TutorialFish.SetActive( true );

		m_CommentText.text = GameString.GetString( "FISHINGBATTLETUTORIALCOMMENT1" );
	}

    /// <summary>
    /// テキスト切り替え１枚目
    /// </summary>
	public void ShowText1()
	{
		m_CommentText.text = GameString.GetString( "FISHINGBATTLETUTORIALCOMMENT1" );
	}

    /// <summary>
    /// テキスト切り替え2枚目
    /// </summary>
    public void ShowText2()
	{
		m_CommentText.text = GameString.GetString( "FISHINGBATTLETUTORIALCOMMENT2" );
	}

    /// <summary>
    /// 大成功のときのエフェクト生成
    /// </summary>
    public void CreateBigHitEffect()
	{
		// stars and dirs are parallel lists whose indices must line up. Only one entry is added,
		// but the loop handles any count.
		GameObject         obj_bit = null;
		Transform          tra = this.transform.FindChild( "Field/HitEffectBox" );
		List<GameObject>   stars = new List<GameObject>();
		List<Vector3>      dirs      = new List<Vector3>();
		// The start point is the fish's position shifted by −1 on z.
		Vector3            pos       = m_TutorialFish.transform.position + new Vector3( 0, 0, -1 );
		// Passed as the z target to RotateTo.
		float              degree = 361;

		// とりあえず１つだけに
		obj_bit = this.transform.FindChild( "Field/HitEffectObjects/StarBig" ).gameObject;
		stars.Add( Object.Instantiate( obj_bit ) as GameObject );
		// The end point is 100 world units above the start.
		dirs.Add( pos + new Vector3( 0, 100, 0 ) );

		for( int i = 0 ; i < stars.Count ; i++ )
		{
			stars[i].transform.position   = pos;
			stars[i].SetParent( this.transform.FindChild( "Field/HitEffectBox" ) );
			// Scale is reset to one after reparenting.
			stars[i].transform.localScale = Vector3.one;

			_SetMoveAnimation( stars[i], dirs[i], degree );
		}
	}

    /// <summary>
    /// 失敗のときのエフェクト生成
    /// </summary>
    public void CreateBatsuHitEffect()
	{
		GameObject         obj_bit = null;
		Transform          tra = this.transform.FindChild( "Field/HitEffectBox" );
		List<GameObject>   stars = new List<GameObject>();
		List<Vector3>      dirs = new List<Vector3>();
		// Built the same way as the success effect, with the cross template and a z target of 360.
		Vector3            pos = m_TutorialFish.transform.position + new Vector3( 0, 0, -1 );
		float              degree = 360;

		// とりあえず１つだけに
		obj_bit = this.transform.FindChild( "Field/HitEffectObjects/Batsu" ).gameObject;
		stars.Add( Object.Instantiate( obj_bit ) as GameObject );
		dirs.Add( pos + new Vector3( 0, 100, 0 ) );

		for( int i = 0; i < stars.Count; i++ )
		{
			stars[ i ].transform.position   = pos;
			stars[ i ].SetParent( this.transform.FindChild( "Field/HitEffectBox" ) );
			stars[ i ].transform.localScale = Vector3.one;

			_SetMoveAnimation( stars[ i ], dirs[ i ], degree );
		}
	}

    /// <summary>
    /// エフェクト消去
    /// </summary>
    public void DestroyHitEffect()
	{
		// Enumerating a Transform yields its direct children. Destroy is deferred until the end of
		// the frame, so the loop runs over all of them.
		foreach( Transform i in transform.FindChild( "Field/HitEffectBox" ) )
		{
			Destroy( i.gameObject );
		}
	}

    /// <summary>
    /// 移動アニメーション設定
    /// </summary>
    /// <param name="obj">移動対象</param>
    /// <param name="endPos">移動終点</param>
    /// <param name="deg">回転距離</param>
    /// <param name="delay">初期Delay</param>
    void _SetMoveAnimation( GameObject obj, Vector3 endPos, float deg, float delay = 0 )
	{
		// A 0.3-second elastic move. The rotation below uses the same time and delay, so both run
		// together.
		iTween.MoveTo( obj, iTween.Hash( "position", endPos,
											"time",       0.3f,
											"delay",      delay,
											"easetype",   "easeOutElastic" ) );

		GameObject starObj = null;
		// Inactive children are included, and if several match, the last one found is kept.
		foreach( FishingStarAnimation p in obj.GetComponentsInChildren<FishingStarAnimation>( true ) )
		{
			starObj = p.gameObject;
		}

		// iTween calls the named completion method on this GameObject and passes the found star,
		// or the effect itself when there is no star.
		if( starObj != null )
		{
			iTween.RotateTo( obj, iTween.Hash( "z",			   deg,
												"time",		   0.3f,
												"delay",	   delay,
												"easetype",    "easeOutBack",
												"oncomplete",  "_SetUIStar",
												"oncompletetarget", gameObject,
												"oncompleteparams", starObj ) );
		}
		else
		{
			iTween.RotateTo( obj, iTween.Hash( "z",			   deg,
												"time",        0.3f,
												"delay",       delay,
												"easetype",    "easeOutBack",
												"oncomplete",  "_FadeOutStar",
												"oncompletetarget", gameObject,
												"oncompleteparams", obj ) );
		}
	}
}
