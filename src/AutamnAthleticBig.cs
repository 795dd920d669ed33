/*
 * Lets visiting characters run a route across this climbing decoration, one per free entry point.
 * IsUsable finds a free entry point near the character and reserves it as a bit in used. It then
 * clones that point's RoutineParam template, moves its points into world space, and files it in
 * m_HasRoute before wrapping it with CreateParam. While routines run, the state queries scan
 * m_HasRoute so each one can see what the others are doing. Finish frees one slot and OnMove drops
 * all of them; Awake must run first so that m_HasRoute has its size.
 */
using UnityEngine;
public class AutamnAthleticBig : DecopartsManager {

	[SerializeField]
	CharacterState m_CurrentState = CharacterState.Decoparts_AutamnAthleticBig;

	/// <summary>
	/// m_EntryPoints, m_EndPoints, m_ActorTypes and m_param are read at the same index in IsUsable,
	/// so each must be at least as long as m_EntryPoints.
	/// </summary>
	public Vector3[] m_EntryPoints;
	public Vector3[] m_EndPoints;
	public ActorType[] m_ActorTypes;

	public Vector3 m_BaseOffset = new Vector3(0, 0, 0.012f);
    public Vector3 m_SitdownOffset;
    public Vector3 m_TumbleOffset;
    public Vector3 m_JumpOffset;
    public Vector3 m_SlideEndOffset;
	public float jumpSpeed = 7.2f;
	public float slideSpeed = 2.0f;
	public float sitdownTime;
	public float tumbleTime;
	public float endParsent = 30.0f;
	public float waitTimeOnTop = 0.5f;
	public float reverseParsent = 100.0f;

	public float tumblePercent = 50.0f;

	[SerializeField]
	RoutineParam[] m_param;

	[SerializeField]
	bool simultaneousUse;

	public float minPlayTime = 10.0f;
	public float maxPlayTime = 20.0f;
	public float waitTime = 10.0f;

	[SerializeField]
	RoutineParam[] m_HasRoute;

	/// <summary>
	/// Bit i is set while entry point i is taken; with points 0 and 2 in use, used is 0b101 = 5.
	/// </summary>
	private int used;

	public enum ActionType
	{
		RUN,
		JUMP,
		SLIDE,
		TUMBLE,
		ROPE,
		CRAWL,
		ACTION
	}

	public enum State
	{
		START,
		WAIT,
		ROPE,
		SLIDE,
		END
    }

    public enum ActorType
    {
        CRAWL_VISITOR,
        ROPE_VISITOR_LEFT,
        ROPE_VISITOR_RIGHT,
        NONE,
    }

    /// <summary>
    /// One waypoint of a route; all its fields are value types, so MemberwiseClone gives a fully
    /// independent copy.
    /// </summary>
    [System.Serializable]
	public class Route : System.ICloneable
	{
        public Vector3 point;
        public Vector3 crawlOffset;
		public ActionType actionType;
		public float jumpHeight;
		public float slideSpeed = 2.0f;
		public float runningSpeed = 1.0f;		//　この地点から走る速度
		public bool slidePoint;
		public bool standBy;
		public bool end;
		public bool interruption;

		public Route ()
		{
        }

        public object Clone()
        {
            return base.MemberwiseClone();
        }
    }

    [System.Serializable]
    public class RoutineParam : System.ICloneable
    {
        public State State;
        public ActorType Ctype;
        public Route [] routes;
        public Route[] slide;
        public Vector3 entryPoint;
        public Vector3 endPoint;
		public int useFlag;
		public int index;
		public float timer;
		public bool Playing;

		public RoutineParam() { }

        /// <summary>
        /// Copies each Route one by one so that converting points in the copy leaves the serialized
        /// template untouched.
        /// </summary>
        static private Route [] RoutesClone(Route [] routes)
        {
            var a = new Route[routes.Length];
            for(int i = 0; i < a.Length; ++i)
            {
                a[i] = (Route)routes[i].Clone();
            }
            return a;
        }

        public object Clone()
        {
            // The shallow copy would still share the routes and slide arrays with the template, so
            // both are replaced with copied arrays.
            var a = (RoutineParam)base.MemberwiseClone();
            a.routes = RoutesClone(routes);
            a.slide = RoutesClone(slide);
            return a;
        }
    }

	public override Vector3 [] GetEntryPoints()
	{
		return RevisionTurn (m_EntryPoints);
	}

	public override bool IsBusy()
	{
		return used != 0;
	}

	public override bool IsAllBusy()
	{
		// With simultaneous use and 3 entry points, the decoration is full only when used == (1 <<
		// 3) - 1 = 7; without it, any one user fills it.
		return (simultaneousUse == false && used != 0) || (simultaneousUse && used == (1 << m_EntryPoints.Length) - 1);
	}

	public override bool IsPlayingAnimation()
	{
		return simultaneousUse == false ? IsBusy(): IsAllBusy();
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return simultaneousUse == true ? (((1 << entryPointIndex) & used) != 0) : used != 0;
	}

	public bool CanStateSlide()
	{
		var cnt = 0;
		// Null slots are free entry points and are skipped; any active routine in SLIDE makes this
		// true.
		for(var i = 0; i < m_HasRoute.Length; ++i)
		{
			if(m_HasRoute[i] == null)
				continue;

			if(m_HasRoute[i].State == State.SLIDE)
			{
				++cnt;
			}
		}
		return cnt > 0;
	}

	public bool CanStateWait()
	{
		var cnt = 0;
		for(var i = 0; i < m_HasRoute.Length; ++i)
		{
			if(m_HasRoute[i] == null)
				continue;

			if(m_HasRoute[i].State == State.WAIT)
			{
				++cnt;
			}
		}
		return cnt != 0;
	}

	/// <summary>
	/// 現在実行中のデコノボリストから、ロープ状態の数を数える（右向き）
	/// </summary>
	public bool HasStateRopeLeft()
	{
		var cnt = 0;

		for(var i = 0; i < m_HasRoute.Length; ++i)
		{
			if(m_HasRoute[i] == null)
				continue;

			if(m_HasRoute[i].Playing == true)
			{
				if(m_HasRoute[i].Ctype == ActorType.ROPE_VISITOR_LEFT)
					++cnt;
			}
		}

		// Counts only routines marked Playing, and returns true only when at least two have this
		// actor type.
		return cnt > 1;
	}

	/// <summary>
	/// 現在実行中のデコノボリストから、ロープ状態の数を数える（左向き）
	/// </summary>
	public bool HasStateRopeRight()
	{
		var cnt = 0;

		for(var i = 0; i < m_HasRoute.Length; ++i)
		{
			if(m_HasRoute[i] == null)
				continue;

			if(m_HasRoute[i].Playing == true)
			{
				if(m_HasRoute[i].Ctype == ActorType.ROPE_VISITOR_RIGHT)
					++cnt;
			}
		}

		return cnt > 1;
	}

	/// <summary>
	/// 現在実行中のデコノボリストから、這いが何体いるか数える
	/// </summary>
	/// <returns><c>true</c>, if crawl was hased, <c>false</c> otherwise.</returns>
	public bool HasStateCrawl()
	{
		var cnt = 0;

		for(var i = 0; i < m_HasRoute.Length; ++i)
		{
			if(m_HasRoute[i] == null)
				continue;

			if(m_HasRoute[i].Playing == true)
			{
				if(m_HasRoute[i].Ctype == ActorType.CRAWL_VISITOR)
					++cnt;
			}
		}

		return cnt > 1;
	}

	/// <summary>
	/// ロープに待機しているデコノボリストから、何体が待機中か数える
	/// </summary>
	public int GetWaitCharacterCount()
	{
		var cnt = 0;

		for(var i = 0; i < m_HasRoute.Length; ++i)
		{
			if(m_HasRoute[i] == null)
				continue;

			if(m_HasRoute[i].State == State.WAIT)
			{
				++cnt;
			}
		}
		return cnt;
	}

	public bool CanTumble()
	{
		// Random.Range with ints excludes the maximum, so with 50 the values 0 to 49 pass, a 50 in
		// 100 chance.
		return Random.Range(0, 100) < tumblePercent;
	}

    override protected DecopartsManager.Param IsUsable(Character chara)
	{
		if(simultaneousUse == false && used != 0)
		{
			return null;
		}
		// The character's offset from the decoration, compared against each entry point after
		// RevisionTurn adjusts it for the decoration's facing.
		var vsPos = chara.transform.localPosition - transform.localPosition;

		for(int i=0; i<m_EntryPoints.Length; ++i)
		{
			var entryPoint = RevisionTurn (m_EntryPoints [i]);
			var flag = 1 << i;
			if ((flag & used) != 0)
				continue;
			// Squared distances are compared, so no square root is needed.
			if ((entryPoint - vsPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
				continue;

			used |= flag;
			// Each user gets its own copy, because State, timer and the converted points change
			// per run.
			var param = (RoutineParam)m_param [i].Clone ();
			param.State = State.START;
			param.useFlag = flag;
			param.index = i;
			param.entryPoint = TransformPoint (m_EntryPoints [i]);
			param.endPoint = TransformPoint (m_EndPoints [i]);
			param.Ctype = m_ActorTypes [i];
            _NormalizeRoutes(param.routes);
            _NormalizeRoutes(param.slide);
			// Stored under the entry index, so the state queries can see it and Finish can clear
			// it.
			m_HasRoute [i] = param;

			return CreateParam(m_CurrentState, param);
		}
		return null;
	}

    private void Awake()
    {
        base.Awake();
        // Replaces whatever was serialized with one empty slot per template.
        m_HasRoute = new RoutineParam[m_param.Length];
		used = 0;
    }

	/// <summary>
	/// pUseFlag is the bit mask from the param (1 &lt;&lt; index) and pIndex is its slot; both are
	/// needed to free one user.
	/// </summary>
	public void Finish(int pUseFlag, int pIndex)
	{
		used &= ~pUseFlag;

		for(var i = 0; i < m_HasRoute.Length; ++i)
		{
			if(pIndex == i)
			{
				m_HasRoute[i] = null;
			}
		}
	}

	/// <summary>
	/// Clears every reservation and slot at once, without telling routines that still hold their
	/// params.
	/// </summary>
	public void OnMove()
	{
        m_HasRoute = new RoutineParam[m_param.Length];
		used = 0;
    }

    /// <summary>
    /// Converts in place, so it must only be given the arrays of a clone.
    /// </summary>
    private void _NormalizeRoutes(Route[] routes)
    {
        for(int i = 0; i < routes.Length; ++i)
        {
            routes[i].point = TransformPoint(routes[i].point);
        }
    }
}
