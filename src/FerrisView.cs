/*
 * Poses a ferris wheel ring and its gondolas for a given rotation angle, in edit mode as well as
 * play mode. Awake collects the Ferris component and each gondola's FerrisGondola, and applies the
 * configured sprite scale to every one it finds. SetRotate then tilts and yaws the ring toward the
 * viewer, mirroring with Ferris.IsTurned, spins it and places each gondola on the ring's circle at
 * a fixed depth.
 */
using UnityEngine;

/// <summary>
/// 観覧車制御クラス
/// </summary>
[ExecuteInEditMode]
public class FerrisView : MonoBehaviour
{
	[SerializeField]
	private float ringRadius = 5;
	
	[SerializeField]
	private int ringParition = 12;

	[SerializeField]
	private exAtlas ringSpriteAtlas		= null;
	
	[SerializeField]
	private string ringSpriteName		= null;

	[SerializeField]
	private GameObject ringMeshObject	= null;

	[SerializeField]
	private GameObject[] gondolas		= null;

	[SerializeField]
	private float[] gondolaPositionAngle = null;

	[SerializeField]
	private Vector2 gondolaScale = new Vector2(0.033f, 0.033f);

	[SerializeField]
	private Vector3 gondolaOffset		= Vector3.zero;

	[SerializeField]
	private float gondolaZ	= 0;

	//ゴンドラ制御クラス
	private FerrisGondola[] ferrisGondola = null;
	/// <summary>
	/// Returns the array built in _Initialize, so it is null until Awake has run.
	/// </summary>
	public FerrisGondola[] GetGondolas()
	{
		return this.ferrisGondola;
	}

	//指定軸から見たときの回転オフセット
	Quaternion eyeRotate = Quaternion.identity;

	/// <summary>
	/// 初期化します.
	/// </summary>
	void _Initialize()
	{
		this.ferris = this.GetComponent<Ferris>();

		//ゴンドラ制御クラスを取得
		this.ferrisGondola = new FerrisGondola[this.gondolas.Length];
		for (int i = 0; i < this.gondolas.Length; i++) {
			this.ferrisGondola[i] = this.gondolas[i].GetComponent<FerrisGondola>();
			
			if (this.ferrisGondola[i] != null) {
				this.ferrisGondola[i].SetSpriteScale(this.gondolaScale);
			}
		}
		
		//初期回転を設定
		this.ringMeshObject.transform.localRotation = this.eyeRotate;
	}

	//制御対象の観覧車
	private Ferris ferris = null;

	/// <summary>
	/// 回転行列を適用する
	/// </summary>
	/// <param name="angle">角度</param>
	public void SetRotate(float angle)
	{
		bool left = this.ferris.IsTurned();

		//指定軸から見たときの回転オフセット
		this.eyeRotate = Quaternion.Euler(30, 0, 0) * (!left ? Quaternion.Euler(0, -45, 0) : Quaternion.Euler(0, 45, 0) );

		//観覧車リングに回転行列を適用
		Quaternion ringRotation = this.eyeRotate * Quaternion.AngleAxis(angle, (!left ? new Vector3(0, 0, 1) : new Vector3(0, 0, -1)));


		// The ring's rotation combines a 30 degree tilt, a yaw of plus or minus 45 degrees and a
		// spin of angle degrees about plus or minus Z, with both signs following IsTurned. The
		// gondola loop reuses ringRotation so the gondolas follow the drawn ring.
		this.ringMeshObject.transform.localRotation = ringRotation;


		//ゴンドラ配置オフセット
		Vector3 gondolaOffset = this.ferris.RevisionTurn( this.gondolaOffset ) + this.ringMeshObject.transform.localPosition;


		//ゴンドラに回転行列を適用
		for (int i = 0; i < this.gondolaPositionAngle.Length; i++){
			// Angle receives the absolute angle, while placement below uses only the slot angle
			// because ringRotation already carries the spin. The loop runs over
			// gondolaPositionAngle, so gondolas and ferrisGondola need at least that many entries.
			this.ferrisGondola[i].Angle = angle + this.gondolaPositionAngle[i];
			float gondolaRad = this.gondolaPositionAngle[i] * Mathf.Deg2Rad;

			// Example: with ringRadius 5, a slot of 90 degrees and an unturned wheel, x = 0 and y
			// = 5 before rotation. A turned wheel negates x, mirroring the circle.
			float x = Mathf.Cos(gondolaRad) * (!left ? this.ringRadius : -this.ringRadius);
			float y = Mathf.Sin(gondolaRad) * this.ringRadius;

			Vector3 position = ringRotation * new Vector3(x, y, 0) + gondolaOffset;
			// Depth is overwritten after rotation, so the tilt never changes how the gondolas
			// layer.
			position.z = this.gondolaZ;

			this.gondolas[i].transform.localPosition = position;
		}
	}

	/// <summary>
	/// 初期処理
	/// </summary>
	void Awake()
	{
		this._Initialize();
	}
}
