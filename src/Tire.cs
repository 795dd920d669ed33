using UnityEngine;


/// <summary>
/// タイヤ
/// </summary>
[AddComponentMenu("RushHour/Decoparts/Tire")]
public class Tire : DecopartsManager
{
	/// <summary>
	/// 通過位置
	/// </summary>
	[SerializeField]
	public Vector3[]				entryPoint;

	/// <summary>
	/// 走る位置
	/// </summary>
	[SerializeField]
	public Vector3[]				runningPoint;

	/// <summary>
	/// 飛ぶ位置
	/// </summary>
	[SerializeField]
	public Vector3					jumpPoint;


	/// <summary>
	/// 使用中
	/// </summary>
	bool							busy;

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
			param.entryPoint		= TransformPoint(point);
			// Entry points 0 and 1 pair with each other as a jump through; index 1-i gives the
			// opposite end (0→1, 1→0).
			if(i<2)
			{
				param.runningPath	= null;
				param.jumpPoint 	= TransformPoint(jumpPoint);
				param.endPoint		= TransformPoint( entryPoint[1-i] );
			}
			else
			{
				// Entry points 2 and 3 follow runningPoint; 5-i gives the opposite end (2→3, 3→2),
				// and starting from 3 reverses the path.
				param.runningPath	= TransformPoint( runningPoint );
				if(i==3)
				{
					System.Array.Reverse(param.runningPath);
				}
				param.endPoint		= TransformPoint( entryPoint[5-i] );
			}
			busy = true;
			return CreateParam( CharacterState.Decoparts_Tire, param );
		}
		
		return null;
	}
	

	/// <summary>
	/// 走るアクションのパラメータ
	/// </summary>
	[System.Serializable]
	public class RoutineParam 
	{
		/// <summary>
		/// 進入場所
		/// </summary>
		public Vector3 entryPoint;

		/// <summary>
		/// 走る経路
		/// </summary>
		public Vector3[] runningPath;

		/// <summary>
		/// ジャンプ
		/// </summary>
		public Vector3 jumpPoint;

		/// <summary>
		/// 通り終え位置
		/// </summary>
		public Vector3 endPoint;
	}
}
