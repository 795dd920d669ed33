using UnityEngine;


/// <summary>
/// 空気砲
/// </summary>
[AddComponentMenu("RushHour/Decoparts/ToyAirTunnel")]
public class ToyAirTunnel : DecopartsManager
{
	/// <summary>
	/// 通り道の待機所
	/// </summary>
	[SerializeField]
	public Vector3[]			entryPoint;
	
	/// <summary>
	/// 通り道
	/// </summary>
	[SerializeField]
	public Vector3[]			crawlPoint;


	/// <summary>
	/// 使用中
	/// </summary>
	bool						busy;

	 /// <summary>
    /// 進入場所を取得します
    /// </summary>
    /// <returns>進入場所の配列</returns>
    public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoint);
	}
	
	/// <summary>
	/// このデコパーツが使用中かどうか
	/// </summary>
	/// <returns>使用中</returns>
	public override bool IsBusy()
	{
		return busy;
	}
	
	/// <summary>
	/// このデコパーツのすべての進入場所が使用中かどうか
	/// </summary>
	/// <returns>使用中</returns>
	public override bool IsAllBusy()
	{
		return IsBusy ();
	}
	
	/// <summary>
	/// このデコパーツがアニメーション中かどうか
	/// </summary>
	/// <returns>アニメーション中</returns>
	public override bool IsPlayingAnimation()
	{
		return IsBusy ();
	}
	
	/// <summary>
	/// 指定の進入場所のインデックスが使用中かどうか
	/// </summary>
	/// <param name="entryPointIndex">進入場所のインデックス</param>
	/// <returns>使用中</returns>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return IsBusy ();
	}
	
	/// <summary>
	/// デコパーツの終了処理を行います
	/// </summary>
	public void Finish()
	{
		busy = false;
	}
	
	
	/// <summary>
	/// 使用できるかどうかを判定して、使用可能な情報を返します
	/// </summary>
	/// <param name="chara">使用するキャラクターの情報</param>
	/// <returns>パラメータ</returns>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		// キャラクターが前に使用していた場合は利用しない。
		if(chara.LastUseDecoparts == this
		   && GameController.GetDiffTime(chara.LastUseDecopartsTime) < 10)
		{
			return null;
		}

		
		// 使用中かどうか
		if(busy)
		{
			return null;
		}

		// ローカル座標化
		Vector3 charaPosition = RevisionTurn(chara.transform.localPosition - this.transform.localPosition);

		// 進入場所の数だけループ
		for(int i = 0;i < entryPoint.Length;i++)
		{
			// 進入場所
			Vector3 point = entryPoint[i];

			// 引数のキャラと進入場所との距離
			Vector3 difference	= point - charaPosition;
			if(difference.sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				continue;
			}


			// パラメータ生成
			RoutineParam param	= new RoutineParam();
			param.entryPoint	= TransformPoint(point);

			// TransformPoint returns a new array here, which is then reversed for entry 1 so the
			// crawl runs from that side.
			param.crawlPath	= TransformPoint( crawlPoint );
			if(i == 1){
				System.Array.Reverse(param.crawlPath);
			}
			// There are two ends; 1-i picks the opposite one as the exit.
			param.endPoint		= TransformPoint( entryPoint[1-i] );
			param.front				= i==1?true:false;

			busy = true;
			return CreateParam( CharacterState.Decoparts_ToyAirTunnel, param );
		}
		
		return null;
	}
	

	/// <summary>
	/// 空気砲アクションのパラメータ
	/// </summary>
	[System.Serializable]
	public class RoutineParam 
	{
		/// <summary>
		/// 進入場所
		/// </summary>
		public Vector3 entryPoint;

		/// <summary>
		/// 経路
		/// </summary>
		public Vector3[] crawlPath;
		
		/// <summary>
		/// 終了地点
		/// </summary>
		public Vector3 endPoint;

		/// <summary>
		/// 前向きかどうか
		/// </summary>
		public bool front;
	}
}
