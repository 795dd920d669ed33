/*
 * Runs an athletic decoration whose entry points each own a prepared RoutineParam of landing
 * routes. The bitmask used marks claimed entry points, with bit i for entry i, and Finish clears a
 * bit again. IsUsable clones the chosen template, turn-corrects its points and routes, and passes
 * the copy on through CreateParam. A swing object is moved by SetSwingPosition, and the Swing and
 * WaitPoint flags are shared state that Awake clears.
 */
using UnityEngine;

public class AutamnAthletic : DecopartsManager
{
	[System.Serializable]
	public class Route : System.ICloneable
	{
		public Vector3 p;
		public Vector3[] movePath;
		public ActionType type;
		public float speed = 1.0f;
		public float jumpTurnRate = 0.5f;
		public bool turn = false;
		public bool front = false;
		public bool end =false;
		public bool waitPoint1 =false;
		public bool waitPoint2 =false;
		public object Clone()
		{
			// Shallow copy: the movePath array stays shared with the source Route.
			return MemberwiseClone();
		}
	}

	[System.Serializable]
	public class RoutineParam : System.ICloneable
	{
		public Vector3 entryPoint;
		public Vector3 exitPoint;
		public Route[] landingPoints;
		public Vector3 actionPoint;
		public int useFlag;
		public float sitTime;
		public bool reverse = false;
		public bool swing;


		static private Route[] RoutesClone(Route[] routes)
		{
			var _Result = new Route[routes.Length];
			for (int i = 0; i < _Result.Length; i++)
			{
				_Result[i] = (Route)routes[i].Clone();
			}
			return _Result;
		}

		/// <summary>
		/// The Route array and each Route in it are copied, so IsUsable can rewrite landing points
		/// without touching the serialized template.
		/// </summary>
		public object Clone()
		{
			var _Result = (RoutineParam)MemberwiseClone();
			_Result.landingPoints = RoutesClone(landingPoints);
			return _Result;
		}
	}

	public enum ActionType
	{
		Walk,
		Run,
		Jump,
   		Swing,
		SitUp,
	}

	public Vector3[] m_EntryPoints;		// 目標地点
	public Vector3[] m_SitPoints;		// 座標（アスレチックを使用する時はほとんどの場合座標が一致するため、未設定）
	public Vector3[] m_ExitPoints;		// 他用途使わず
	/// <summary>
	/// One template per entry point, indexed like m_EntryPoints, so it needs at least as many
	/// elements.
	/// </summary>
	public RoutineParam[] m_Param;

	public float m_SitTime = 0.2f;

	/// <summary>
	/// Bitmask of claimed entry points: entry point i owns the value 1 &lt;&lt; i.
	/// </summary>
	int used;							// 遊び中か否か

	[SerializeField]
	CharacterState changeState = CharacterState.Decoparts_AutamnAthletic;
	[SerializeField]
	bool simultaneousUse;

	[SerializeField]
	GameObject swing;
	[SerializeField]
	public Vector3 swingFromPoint;
	[SerializeField]
	public Vector3 swingToPoint;
	[SerializeField]
	public float swingSpeed;
	[SerializeField]
	public Vector3 charaOffset;
	[SerializeField]
	public float acceleration;


	/// <summary>
	/// エントリーポイントを取得する
	/// </summary>
	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints);
	}
	/// <summary>
	/// 使用中ならばTRUEが返る
	/// </summary>
	public override bool IsBusy()
	{
		return used != 0;
	}
	/// <summary>
	/// フル入場状態ならTRUE(捨てパラメータ)
	/// </summary>
	public override bool IsAllBusy()
	{
		// With simultaneous use, full means every entry point bit is set: 2 points give (1 << 2) -
		// 1 = 3.
		return (!simultaneousUse && used != 0) || (simultaneousUse && used == ((1 << m_EntryPoints.Length) - 1));	
	}
	/// <summary>
	/// 使用中は生成を行わないのでTRUEが返る
	/// </summary>
	public override bool IsPlayingAnimation()
	{
		return !simultaneousUse ? IsBusy() : IsAllBusy();
	}
	/// <summary>
	/// 指定エントリーポイントが使用中かどうか
	/// </summary>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		if (simultaneousUse)
		{
			return (((1 << entryPointIndex) & used) != 0);
		}
		else
		{
			return (used != 0);
		}
	}

	protected override void Awake()
	{
		// 基礎の初期化を行う
		base.Awake();

		used = 0;
		Swing = false;
		WaitPoint1 = false;
		WaitPoint2 = false;

	}

	public bool Swing
	{
		get;
		set;
	}
	public bool WaitPoint1
	{
		get;
		set;
	}
	public bool WaitPoint2
	{
		get;
		set;
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public void Finish(int useFlag)
	{
		// Clears only the given bits, so other occupants stay registered.
		used &= ~useFlag;
	}

	protected override Param IsUsable(Character chara)
	{
		// Without simultaneous use, one occupant blocks every entry point.
		if (!simultaneousUse && used != 0)
		{
			return null;
		}

		var localSrcPos = chara.transform.localPosition - transform.localPosition;

		for (int i = 0; i < m_EntryPoints.Length; i++)
		{
			Vector3 localDestPos = RevisionTurn(m_EntryPoints[i]);
			int useFlag = 1 << i;

			// 使用中ならば
			if ((useFlag & used) != 0)
			{
				continue;
			}
			// 距離規定オーバー
			if ((localDestPos - localSrcPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				continue;
			}

			// 使用始め
			used |= useFlag;


			// Cloning is needed because the points are turn-corrected in place on the param below.
			var param = (RoutineParam)m_Param[i].Clone();

			param.entryPoint = RevisionTurn(param.entryPoint);
			param.exitPoint  = RevisionTurn(param.exitPoint);
			param.actionPoint = RevisionTurn(param.actionPoint);
			_NormalizeRoutes	(param.landingPoints);

			param.useFlag = useFlag;
			param.sitTime = m_SitTime;

			return CreateParam(changeState, param);
		}

		return null;
	}
	/// <summary>
	/// 上下の座標変換を手助け
	/// </summary>
	/// <param name="routes">変換したい配列</param>
	private void _NormalizeRoutes(Route[] routes)
	{
		for (int i = 0; i < routes.Length; i++)
		{
			// Only each route's p is converted through TransformPoint; movePath and the other
			// fields stay as configured.
			routes[i].p = TransformPoint(routes[i].p);
		}
	}

	public void SetSwingPosition(Vector3 pos)
	{
		swing.transform.localPosition = pos;
	}

	public void ResetSwingPosition()
	{
		// Puts the swing back at its turn-corrected starting point.
		SetSwingPosition(RevisionTurn(swingFromPoint));
	}
}
