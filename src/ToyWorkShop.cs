/*
 * Runs a toy workshop that one character per entry point can use. A bitmask in used and the slot
 * array charas, both indexed by entry point, track who is where. IsUsable claims a free entry
 * point near a character and hands it a RoutineParam with that slot's world positions; Assign,
 * Release and Finish later fill and clear the same slot. Create spawns toys as children, SetToy
 * starts one on its route, RailControll and the fade helpers switch rails and auto toys, and
 * SummonVisitor sends nearby free cats to the visitor points.
 */
using UnityEngine;
using System;

public class ToyWorkShop : DecopartsManager
{
	[Serializable]
	public class Rail
	{
		public string AnimeName;
		public exSpriteAnimation Clip;
		public void MoveStart()
		{
			Clip.enabled = true;
		}

		public void MoveStop()
		{
			Clip.enabled = false;
		}
	}

    public enum ActionType
    {
		Clerk,
        Customer,
    }

	[SerializeField]
	private Vector3[] m_EntryPoints;
	
	[SerializeField]
	private Vector3[] m_ThresHoldPoints;

	[SerializeField]
	private Vector3[] m_MiddlePoints;

	[SerializeField]
	private Vector3[] m_ActionPoints;

	[SerializeField]
	private Vector3[] m_WatchPoints;

	[SerializeField]
	private Vector3 CreatePoint;

	[SerializeField]
	private ActionType[] m_Types;

	[SerializeField]
	private CharacterState m_CurrentState = CharacterState.Decoparts_ToyWorkShop;

	[SerializeField]
	public float WaitActionInterval = 0.5f;

	public float PlayingTime;

	[SerializeField]
	public float MaxWaitTime = 10f;

	[SerializeField]
	public float MinActionTime = 10f;

	[SerializeField]
	public float MaxActionTime = 20f;


	[SerializeField]
	public float JumpHeight = 4f;

	[SerializeField]
	private bool simultaneousUse = true;

	public ToyWorkShop_Toy[] Toy;
	public ToyWorkShop_Toy[] AutoToy;
	public ToyWorkShop_Toy CurrentToy;

	[SerializeField]
	private GameObject m_ToyPrefab;

	public int ToyCircleCount = 3;
	[SerializeField]
	private int createCount = 3;

	public float waitActionInterval = 2f;

	[SerializeField]
	private Vector3[] m_VisitorPoints;

	[SerializeField]
	private Vector3[] m_VisitorStartPoints;

	[SerializeField]
	private Vector3[] m_VisitorExitPoints;

	/// <summary>
	/// Bit i is set while entry point i is taken.
	/// </summary>
	[SerializeField]
	private int used;

	/// <summary>
	/// Positions for one visitor, each passed through RevisionTurn in SummonVisitor.
	/// </summary>
	public class VisitorParam
	{
		public ToyWorkShop	m_Instance;
		public Vector3		m_Offset;
		public Vector3		m_ActionPoint;
		public Vector3		m_ExitPoint;
    }

	public class RoutineParam
	{
		public int CharacterIndex;
		public Vector3 EntryPoint;
		public Vector3 ThresHoldPoint;
		public Vector3 MiddlePoint;
		public Vector3 ActionPoint;
		public Vector3 WatchPoint;
		public ActionType Type;
		public ObjectManager ObjManager;
		public float MinEatInterval;	//何分間食べ終わった後か
		public float MaxEatInterval;	//最大何分間食べ終わった後か
		public int useFlag;
	}

	/// <summary> 遷移ステート用enum </summary>
	public enum MOVE_STATE
	{
		START,	//	スタート位置にいる状態
		WAIT,	//	移動可能状態
		MOVE,	//	移動中状態
		FINISH,	//	終了状態
	}
	[SerializeField]
	private MOVE_STATE m_State;

	public bool Playing { get; set; }
	public int Index { get; set; }
	public float PlayTime { get; set; }

	[SerializeField]
	private Rail[] m_Rails;
	/// <summary>
	/// Sizes charas to one slot per entry point and Toy to m_Count, so Create, SetToy and the slot
	/// methods index into arrays of these lengths.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		charas = new CharacterState_Decoparts_ToyWorkShop[m_EntryPoints.Length];
		Toy = new ToyWorkShop_Toy[m_Count];
		used = 0;
		Playing = false;
	}
	/// <summary>
	/// Only the true case acts: each auto toy fades in the yellow sprite of its current detail,
	/// while false does nothing here.
	/// </summary>
	void _AutoMoveVisible(bool pVisible)
	{
		//	AutoMove目にがおかれている玩具をフェードさせる
		if (pVisible)
		{
			if (AutoToy != null && AutoToy.Length > 0)
			{
				foreach (ToyWorkShop_Toy toy in AutoToy)
				{
					StartCoroutine(toy.Fade(toy.GetDetail().YellowSprite.GetComponent<exSprite>(), true));
				}
			}
		}
	}

	public void KeepHide()
	{
		if (AutoToy != null && AutoToy.Length > 0)
		{
			foreach (ToyWorkShop_Toy toy in AutoToy)
			{
				toy.GetDetail().YellowSprite.GetComponent<exSprite>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Showing fades the yellow sprites in over time, while hiding disables them at once, as
	/// KeepHide does.
	/// </summary>
	public void AutoMoveFade(bool pVisible)
	{
		if (pVisible)
		{
			_AutoMoveVisible(true);
		}
		else
		{
			if (AutoToy != null && AutoToy.Length > 0)
			{
				foreach (ToyWorkShop_Toy toy in AutoToy)
				{
					toy.GetDetail().YellowSprite.GetComponent<exSprite>().enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing while a toy is out. Otherwise it spawns a fresh batch of m_Count toys and
	/// starts Toy[pIndex] on its route, so pIndex must be below m_Count.
	/// </summary>
	public void SetToy(int pIndex)
	{
		//	返却場所に何かおいてある場合　おけない
		if (CurrentToy == null)
		{
			Create();
			CurrentToy = Toy[pIndex];
			CurrentToy.Move();
		}
	}


	/// <summary>
	/// Each toy is parented under the workshop and placed at CreatePoint, mirrored in x when the
	/// workshop is turned; e.g. CreatePoint (3,0,0) becomes (-3,0,0).
	/// </summary>
	public void Create()
	{
		for (int i = 0; i < m_Count; i++)
		{
			var obj = GameObject.Instantiate(m_ToyPrefab) as GameObject;
			obj.transform.rotation = Quaternion.identity;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.SetParent(this.transform);

			obj.SetActive(false);

			Toy[i] = obj.GetComponent<ToyWorkShop_Toy>();

			if (IsTurned())
			{
				Vector3 pos = CreatePoint;
				pos.x *= -1.0f;
				Toy[i].gameObject.transform.localPosition = pos;
			}
			else
			{
				Toy[i].gameObject.transform.localPosition = CreatePoint;
			}
			Toy[i].gameObject.SetActive(true);
			Playing = true;
		}
	}

	/// <summary>
	/// Starts or stops every rail by enabling or disabling its animation clip.
	/// </summary>
	public void RailControll(bool pMove)
	{
		for (int i = 0; i < m_Rails.Length; i++)
		{
			if (pMove)
			{
				m_Rails[i].MoveStart();
			}
			else
			{
				m_Rails[i].MoveStop();
			}
		}
	}

	/// <summary>
	/// Kills the current toy, restarts the rails, clears the index and play state and fades the
	/// auto toys back in.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < charas.Length; i++)
		{
			if (charas[i] == null)
			{
				charas[i] = null;
			}
		}

		if (CurrentToy!=null)
		{
			CurrentToy.Kill();
		}

		RailControll(true);
		Index = 0;
		PlayingTime = 0f;
		Playing = false;
		_AutoMoveVisible(true);
	}

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints);
	}

	public override bool IsBusy()
	{
		return (used != 0);
	}

	public override bool IsAllBusy()
	{
		// Full means every entry point's bit is set; with two entry points, used must equal 3.
		return (used == (1 << m_EntryPoints.Length) - 1);
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}
	
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (((1 << entryPointIndex) & used) != 0);
	}

	/// <summary>
	/// Clears the slot's bit and its charas entry; e.g. CharacterIndex 1 with used 3 leaves used 1.
	/// </summary>
	public void Finish(RoutineParam param)
	{
		int usableIndex = param.CharacterIndex;
		used &= ~(1 << (usableIndex & 31));
		charas[usableIndex] = null;
		PlayingTime = 0f;
		Playing = false;
	}

	private bool _AllNullState()
	{
		int nullCount = 0;
		for (int i = 0; i < charas.Length; i++)
		{
			if (charas[i] == null )
			{
				nullCount++;
			}
		}
		// True only when every slot is empty.
		return nullCount == m_EntryPoints.Length;
	}


	CharacterState_Decoparts_ToyWorkShop[] charas;

	public void Assign(CharacterState_Decoparts_ToyWorkShop chara, RoutineParam param)
	{
		int usableIndex = param.CharacterIndex;
		charas[usableIndex] = chara;
	}

	/// <summary>
	/// Clears the slot only if it still holds this character, so a late Release cannot remove a
	/// newer occupant.
	/// </summary>
	public void Release( CharacterState_Decoparts_ToyWorkShop chara, RoutineParam param)
	{
		int usableIndex = param.CharacterIndex;
		if( charas[usableIndex] == chara )
		{
			charas[usableIndex] = null;
		}
	}

	public CharacterState_Decoparts_ToyWorkShop GetPartner(RoutineParam param)
	{
		int usableIndex = param.CharacterIndex;
		// Pairs slot 0 with slot 1 and slot 1 with slot 0.
		return charas[1 - usableIndex];
	}
	[SerializeField]
	private int m_Count = 1;
	/// <summary>
	/// Returns the current Index and then advances it; once Index is past the last toy it returns 0
	/// without changing Index.
	/// </summary>
	public int NextIndex()
    {
		if (Index > Toy.Length-1)
		{
			return 0;
		}
		return Index++;
    }

	/// <summary>
	/// Asks for as many free cats near the workshop as there are start points, excluding the
	/// player. Only the start points are shuffled in place, so visitor i gets a random start but
	/// the action and exit points at position i. Cats in the Walk state are skipped.
	/// </summary>
	public void SummonVisitor(Character player)
	{
		Playing = true;

		Character[] visitor = CatController.GetNearFreeCat(this.transform.localPosition, m_VisitorStartPoints.Length, new Character[] { player }, false);

		ArrayUtility_.Shuffle(m_VisitorStartPoints);
		for (int i = 0; i < visitor.Length; i++)
		{
			VisitorParam param = new VisitorParam();
			param.m_Instance = this;
			param.m_Offset = RevisionTurn(m_VisitorStartPoints[i]);
			param.m_ActionPoint = RevisionTurn(m_VisitorPoints[i]);
			param.m_ExitPoint = RevisionTurn(m_VisitorExitPoints[i]);
			if (visitor[i].State != CharacterState.Walk)
			{
				visitor[i].ChangeState(CharacterState.Decoparts_StreetStallVisitor, param, false);
			}
		}
	}

	public void LeaveVisitor()
	{
		Playing = false;
	}

	/// <summary>
	/// Both the character's offset and each entry point pass through RevisionTurn before the
	/// distance check. The first entry point that is free and within ENTRY_DISTANCE_LIMIT_SQR gets
	/// its bit set and a random play time between MinActionTime and MaxActionTime. Its index also
	/// picks the threshold, middle, action and watch points and the type, so those arrays must be
	/// at least as long as m_EntryPoints. Returns null when no entry point qualifies.
	/// </summary>
	protected override Param IsUsable(Character chara)
	{
		Vector3 p = RevisionTurn(chara.transform.localPosition - this.transform.localPosition);

		for (int i = 0; i != m_EntryPoints.Length; ++i)
		{
			Vector3 point = RevisionTurn(m_EntryPoints[i]);

			int bit = 1 << i;
			if ((bit & used) != 0)
			{
				continue;
			}
			else if ((point - p).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				continue;
			}

			used |= bit;

			PlayTime = UnityEngine.Random.Range(MinActionTime, MaxActionTime);

			RoutineParam param = new RoutineParam();
			param.EntryPoint = TransformPoint(m_EntryPoints[i]);
			param.ThresHoldPoint = TransformPoint(m_ThresHoldPoints[i]);
			param.MiddlePoint = TransformPoint(m_MiddlePoints[i]);
			param.ActionPoint = TransformPoint(m_ActionPoints[i]);
			param.WatchPoint = TransformPoint(m_WatchPoints[i]);
			param.Type = m_Types[i];
			param.ObjManager = objManager;
			param.useFlag = bit;
			param.CharacterIndex = i;
			return CreateParam(m_CurrentState, param);
		}
		return null;
	}
}
