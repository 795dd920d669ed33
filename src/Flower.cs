/*
 * Sends one character at a time to water the flower from its nearest entry point, after a random
 * draw. A single used flag covers the whole flower: IsUsable sets it when it hands out a
 * RoutineParam, and Finish clears it.
 */
using UnityEngine;



//--------------------------------------
//花に水をやる処理
//--------------------------------------
public class Flower : DecopartsManager
{
	//ルート制御クラス
	public class RoutineParam
	{
		public Vector3 entryPoint;  //入る位置
		public Vector3 wateringPoint;//水をやる位置
}
	private bool used;

	//花に水やり確率0.0f〜1.0f
	[SerializeField] public float wateringParsent = 0.5f;

    /// <summary>
    /// The defaults mirror left and right, with each watering point 0.4 units closer to the centre
    /// than its entry. Index i of both arrays belongs together.
    /// </summary>
    [SerializeField]
	public Vector3[]entryPoints = new Vector3[] { new Vector3(-2.0f, 1.0f, -0.01f), new Vector3( 2.0f, 1.0f, -0.01f) };
	[SerializeField]
	public Vector3[]wateringPoints = new Vector3[] { new Vector3(-1.6f, 1.0f, -0.01f), new Vector3( 1.6f, 1.0f, -0.01f) };
		

	protected override void Awake()
	{
		base.Awake();
		this.used = false;
	}

	/// <summary>
	/// 使用しているかどうか
	/// </summary>
	public override bool IsBusy()
	{
		return this.used;
	}
	public override bool IsAllBusy()
	{
		return this.used;
	}
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		// Every index reports the same busy state as the whole flower.
		return this.IsAllBusy();
	}	

	/// <summary>
	/// 入る位置を取得
	/// </summary>
	public override Vector3[] GetEntryPoints()
	{
		return this.RevisionTurn(this.entryPoints);
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public void Finish()
	{
		this.used = false;
	}



	/// <summary>
	/// 入れる状態ならキャラクタのパラメータを返す
	/// </summary>
	/// <param name="chara"></param>
	/// <returns></returns>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		//キャラクタの座標から障害物までの位置を計算
		Vector3 charaToOwner = chara.transform.localPosition - base.transform.localPosition;
		
		if (this.used)
		{
			return null;
		}

		//抽選に外れれば入る状態にならない
		if ( Random.value > wateringParsent ) {
			return null;
		}

		//キャラクターが近ければ入る状態です
		for (int i = 0; i < this.entryPoints.Length; i++)
		{
			Vector3 entryPoint = this.RevisionTurn(this.entryPoints[i]);
			if ((entryPoint - charaToOwner).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				continue;
			}

			// The first entry within range wins; wateringPoints must have an element at the same
			// index.
			this.used = true;

			RoutineParam param = new RoutineParam();

			param.wateringPoint = this.RevisionTurn(this.wateringPoints[i]);
			param.entryPoint	= entryPoint;
			
			return this.CreateParam(CharacterState.Decoparts_Flower, param);
		}

		return null;
	}



}
