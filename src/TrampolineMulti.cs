/*
 * Runs a trampoline with one bit in used per entry point and a route list holding the RoutineParam
 * of each character that has joined. Characters claim an entry point through IsUsable and register
 * with SetCurrentLastRoute. StateReady then lets jumping begin once m_MaxEnteringCount have joined
 * and one is READY, or once waitLimitTime passes without a full group. Finish frees one entry
 * point and clears the route once every member is END, while KillPlay drops everything.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrampolineMulti : DecopartsManager {

	public class RoutineParam
	{
		public TrampolinState state;
		public Vector3 entryPoint;
		public Vector3 jumpPosition;
		public Vector3 centerPosition;
		public int index;
		public int useFlag;
	}
	public enum TrampolinState
	{
		NONE,
		READY,
		JUMP,
		END,
	}

	[SerializeField]
	private Vector3[] entryPoint = new Vector3[]
	{
		new Vector3(2f, 1f, -1.01f),
		new Vector3(-2f, 1f, -1.01f),
	};

	[SerializeField]
	private Vector3[] jumpPosition = new Vector3[]
	{
		new Vector3(0.9f, 2.8f, -0.01f),
		new Vector3(-0.9f, 2.8f, -0.01f),
	};

	[SerializeField]
	private Vector3 centerPosition;
	[SerializeField]
	public float param1 = 0f;
	[SerializeField]
	public float param2 = 0f;
	[SerializeField]
	public float param3 = 0f;
	[SerializeField]
	public float param4 = 0f;
	[SerializeField]
	public float param5 = 0f;
	[SerializeField]
	public float param6 = 0f;
	[SerializeField]
	private bool simultaneousUse = false;
	[SerializeField]
	private List<RoutineParam> route;

	[SerializeField]
	public List<SoundManager.SE> m_ActionSE = new List<SoundManager.SE>();

	[SerializeField]
	private int m_MaxEnteringCount = 2;

	[SerializeField]
	private int m_MaxPlayingCount = 10;

	private Renderer m_Renderer = null;

	public bool Jumping;

	private int used;

	[SerializeField]
	private float waitLimitTime = 10f;

	[SerializeField]
	private float m_ActionPercent = 50f;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoint);
	}

	public override bool IsBusy()
	{	
		return (this.used != 0);
	}

	/// <summary>
	/// Jumping always means busy. Otherwise, without simultaneous use any claimed point makes it
	/// busy, and with simultaneous use every bit must be set; with two entry points, used must
	/// equal 3.
	/// </summary>
	public override bool IsAllBusy()
	{
		bool flag;
		if (!this.Jumping && (this.simultaneousUse || this.used == 0))
		{
			flag = (this.simultaneousUse && this.used == (1 << this.entryPoint.Length  ) -1);
		}
		else
		{
			flag = true;
		}
		return flag;
	}

	public override bool IsPlayingAnimation()
	{
		return (!this.simultaneousUse) ? this.IsBusy() : this.IsAllBusy();
	}
	
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		// Without simultaneous use every entry point reports busy once any one is taken.
		return (this.simultaneousUse)? (((1 << entryPointIndex) & used) != 0): ((this.used) != 0);
	}

	/// <summary>
	/// Frees the entry point of pIndex; the route is cleared only after all characters reach END.
	/// </summary>
	public void Finish(int pIndex)
	{
        if (route.Count > 0 && _AllStateEnd() == true )
        {
			route.Clear();
			Jumping = false;
		}

		limitTime = 0f;
		used &= ~(1 << pIndex);
	}

	public void KillPlay()
    {
		route.Clear();
		Jumping = false;
		limitTime = 0f;
		used = 0;
	}

	protected override void Awake()
	{
		Jumping = false;
		limitTime = 0f;
		used = 0;
		base.Awake();
		this.route = new List<RoutineParam>();
	}

	float limitTime = 0f;

	public bool CanJumpingAction()
	{
		// Random.Range on ints excludes the top, so the roll is 0 to 99, and 50 gives true for 0
		// to 49, half the time.
		return Random.Range(0,100) < m_ActionPercent;
	}

	/// <summary>
	/// With a full group, a null entry met before any READY one returns false.
	/// </summary>
	public bool StateReady()
	{
		bool result;
		if (route.Count != m_MaxEnteringCount)
		{
			result = _GetLimitTimer();
		}
		else
		{
			for (int i = 0; i < route.Count; i++)
			{
				if (route[i] == null)
				{
					return false;
				}
				var param = route[i];
				if (param.state == TrampolinState.READY)
				{
					result = true;
					return result;
				}
			}
			result = false;
		}
		return result;
	}

	/// <summary>
	/// The loop body returns on its first step, so each call adds one frame's time and returns
	/// false until limitTime reaches waitLimitTime. For example, 10 seconds polled once per frame
	/// at 60 fps takes about 600 calls.
	/// </summary>
	private bool _GetLimitTimer()
	{
		while (limitTime < waitLimitTime)
		{
			limitTime += Time.deltaTime ;
			//状態ステートが準備完了でないので
			return false;
		}
		return true;
	}

	private bool _AllStateEnd()
	{
		int StateEndCount = 0;
		for (int i = 0; i < route.Count; i++)
		{
			var param = route[i];
			if (param.state == TrampolinState.END)
			{
				StateEndCount++;
			}
		}
		// An empty route counts as all ended.
		return (StateEndCount == route.Count);
	}

	public bool FullCatTrampolineCount()
    {
		return (route.Count == m_MaxEnteringCount);
    }

	public int TrampolineMultiPlayingCount(int pIndex)
	{
		// The upper bound is exclusive, so the default gives 4 to 9 whatever pIndex is.
		return Random.Range(4, m_MaxPlayingCount);
	}

	public void SetCurrentLastRoute(RoutineParam pRoute)
    {
		route.Add(pRoute);
    }

	public void PlayActionSound()
	{
		if (0 < m_ActionSE.Count)
		{
			if (m_Renderer == null)
			{
				m_Renderer = transform.GetComponent<Renderer>();
			}
			if(m_Renderer != null && m_Renderer.isVisible){
				SoundManager.GetInstance().Play(m_ActionSE[Random.Range(0, m_ActionSE.Count)]);
			}
		}
	}

	protected override Param IsUsable(Character chara)
	{
		if (IsAllBusy())
		{
			return null;
		}
		// The character's offset is not turned here, and the param carries the entry and jump
		// positions of the chosen index before any RevisionTurn.
		Vector3 p = chara.transform.localPosition - this.transform.localPosition;

		for (int i = 0; i < entryPoint.Length; ++i)
		{
			Vector3 point = RevisionTurn(entryPoint[i]);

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

			var param = new RoutineParam();
			param.entryPoint = entryPoint[i];
			param.jumpPosition = jumpPosition[i];
			param.centerPosition = centerPosition;
			param.index = i;
			param.useFlag = bit;
			return CreateParam(CharacterState.Decoparts_TrampolineMulti, param);
		}
		return null;
	}
}
