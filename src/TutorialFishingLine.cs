/*
 * Draws a two-point tutorial fishing line with this object's LineRenderer between two followed
 * transforms, each plus an offset. Update calls Sync every frame, and Sync redraws only when both
 * transforms are set and the renderer is enabled. SetActive toggles that renderer, and the length
 * getters measure the same end points.
 */
using UnityEngine;


/// <summary>
/// チュートリアルの釣り糸
/// </summary>
public class TutorialFishingLine : MonoBehaviour
{

	/// <summary>始点の追従オブジェクト</summary>
	[SerializeField] private Transform beginTransform;
	/// <summary>終点の追従オブジェクト</summary>
	[SerializeField] private Transform endTransform;
	
	/// <summary>始点のオフセット</summary>
	[SerializeField] private Vector3	beginOffset = Vector3.zero;
	/// <summary>終点のオフセット</summary>
	[SerializeField] private Vector3	endOffset = Vector3.zero;
	
	/// <summary>始点</summary>
	private Vector3						beginPoint = Vector3.zero;
	/// <summary>終点</summary>
	private Vector3						endPoint = Vector3.zero;
	
	/// <summary>釣り糸のたわみ具合</summary>
	[SerializeField] private float dangleParam = 0.3f;
	/// <summary>ダブルタップの時にたわみ具合が変わる</summary>
	[SerializeField] private float dangle2Param = 0.3f;

	/// <summary>たわみをアニメさせる時間。反動感をだす</summary>
	[SerializeField] private float dangleAnimeTimeParam = 0.1f;
	/// <summary>たわみをアニメさせる時間</summary>
	private float				animeTime;
	/// <summary>たわみをアニメさせる時間のカウント</summary>
	private float				animeTimeCount;

	/// <summary>描画するラインレンダラー</summary>
	private LineRenderer				lineRenderer = null;

	/// <summary>
	/// 描画するためのコンポーネントをゲットする
	/// </summary>
	/// <returns></returns>
	private LineRenderer _GetLineRenderer()
	{
		// The renderer is looked up once and then cached.
		if( this.lineRenderer == null )
		{
			this.lineRenderer = GetComponent<LineRenderer>();
		}
		
		return this.lineRenderer;
	}

	void Update()
	{
		this.Sync();
	}

	/// <summary>
	/// 描画するか
	/// </summary>
	/// <param name="active"></param>
	public void		SetActive( bool active )
	{
		_GetLineRenderer().enabled = active;
	}
		
	/// <summary>
	/// 始点と終点の距離を取得する
	/// </summary>
	/// <returns>始点と終点の距離</returns>
	public float	GetLength()
	{
		return ( _GetBeginPoint() - _GetEndPoint() ).magnitude;
	}
		
	/// <summary>
	/// 始点と終点の距離を取得する２Dのみ
	/// </summary>
	/// <returns>始点と終点の距離</returns>
	public float	GetLength2D()
	{
		// Casting to Vector2 drops z: a begin of (0,0,5) and an end of (3,4,0) give 5 here, but
		// about 7.07 from GetLength.
		Vector2 _begin	= (Vector2)_GetBeginPoint();
		Vector2 _end	= (Vector2)_GetEndPoint();
		
		return ( _end - _begin ).magnitude;
	}
		
	/// <summary>
	/// 始点を取得
	/// </summary>
	/// <returns>始点</returns>
	private Vector3 _GetBeginPoint()
	{
		// With no transform, the last computed point is returned unchanged, and that point starts
		// at zero.
		if( this.beginTransform != null )
		{
			this.beginPoint = this.beginTransform.position + this.beginOffset;
		}
		return this.beginPoint;
	}
		
	/// <summary>
	/// 終点を取得
	/// </summary>
	/// <returns>終点</returns>
	private Vector3 _GetEndPoint()
	{
		if( this.endTransform != null )
		{
			this.endPoint = this.endTransform.position + this.endOffset;
		}
		return this.endPoint;
	}
		
	/// <summary>
	/// ラインの位置を同期する
	/// </summary>
	private void Sync()
	{
		if( this.beginTransform == null || this.endTransform == null )
		{
			return;
		}
		LineRenderer _lineRenderer = this._GetLineRenderer();
		if( !_lineRenderer.enabled )
		{
			return;
		}


		Vector3 basePosition = transform.position;
		// Points are given relative to this object's position, so the line lands on its targets
		// when the renderer draws in local space.
		Vector3 offsetBeginPos = _GetBeginPoint() - basePosition; 
		Vector3 offsetEndPos = _GetEndPoint() - basePosition;

		//ラインレンダラーの始点と終点を設定
		_lineRenderer.SetVertexCount( 2 );
		_lineRenderer.SetPosition( 0, offsetBeginPos );
		_lineRenderer.SetPosition( 1, offsetEndPos );
		// Both ends are reset to a width of 10 on every sync.
		_lineRenderer.SetWidth( 10, 10 );
	}
}
