using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Slide that allows up to maxUseCount users at once; each user gets its own deep copy of the route
/// data.
/// </summary>
public class FrogSlide : DecopartsManager
{
	// public classes ==========================================
	// a kind of parameters

	/// <summary>
	/// Type of the move.
	/// </summary>
	public enum MoveType
	{
		Running,
		Walk,
		Jump,
		Slide,
		Tumble,
        WaitMove,
		LawJump,
	}

	/// <summary>
	/// each Route
	/// </summary>
	[System.Serializable]
	public class Route : System.ICloneable
	{
		public Vector3 p;
		public bool   front;
		public MoveType   moveType;
		public float  slideSpeed;
        public float  runningSpeed = 1.0f;
		public bool   end;
		public bool   reversePoint;
		public bool   reverseSuccess;
		public bool   reverseLR;
		public float  charaRotate;

		/// <summary>
		/// Shallow copy is enough here because Route holds only value-type fields.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}
    }

	/// <summary>
	/// Guts of Animation.
	/// </summary>
	[System.Serializable]
	public class RoutineParam : System.ICloneable
	{
		public Route[]	routes;
		public Route[]	slide;
		public Route[]	jumpPath1;
		public Route[]	jumpPath2;
		public Route[]	reverse;
		public Route[]	reverse2;
		public int		index;
		public float	offsetZ;

        private static Route[] RoutesClone(Route[] routes)
        {
            Route[] cloneRoute = new Route[routes.Length];
            for (int i = 0; i < cloneRoute.Length; ++ i)
                cloneRoute[i] = (Route)routes[i].Clone();
            return cloneRoute;
        }

		public object Clone()
		{
            // The route arrays are copied element by element so _NormalizeRoutes can rewrite
            // points on the copy while the serialized template stays unchanged.
            RoutineParam param = (RoutineParam)MemberwiseClone();
            param.routes        = RoutesClone(routes);
            param.slide         = RoutesClone(slide);
            param.jumpPath1     = RoutesClone(jumpPath1);
            param.jumpPath2     = RoutesClone(jumpPath2);
            param.reverse       = RoutesClone(reverse);
            param.reverse2      = RoutesClone(reverse2);
			return param;
		}
	}

	// Serializeables ==========================================
	// This is the data that need to be serialized

	/// <summary>The point where the chara starts the action.</summary>
	public Vector3 entryPoint;
	[SerializeField]
	public FrogSlide.RoutineParam param;

	public float          jumpSpeed = 7.2f;	// Jump
	public float	      slideSpeed = 4.2f;

	/// <summary>
	/// The "Parsent" fields are read as percentages.
	/// </summary>
	public float          endParsent = 30.0f;
	public float          waitTimeOnTop = 0.5f;
	
	public float	      reverseParsent = 100;
	public float	      slideParsent = 85;
	public float	      jumpPath1Parsent = 2.5f;
	public float	      jumpPath2Parsent = 2.5f;
	
	public Vector3        sitdownOffset;
	public float          sitdownTime;

	/// <summary>For tumbling down of chara.</summary>
	public Vector3	      tumbleOffset;
	public float	      tumbleTime;
	
	public int		      maxUseCount;
	
	public Vector3        baseOffset = new Vector3(-0.2f,-0.1f, 0.012f);
	public Vector3        baseOffset2 = new Vector3(0.2f, 0.1f, 0.000f);

	// ~Public Serializeables ==================================


	// Modules =================================================

	// variable
	private bool 		   busy;
	private int 	       useCount;
	private List<bool> 	   isUsingIndex = new List<bool>();
	
    private bool 		   semaphore;

	// ~ Modules ===============================================

	// ======================================== ~Variables =====


	// Public members ==========================================

	public override Vector3[] GetEntryPoints()
	{
		return new Vector3[]{ RevisionTurn(entryPoint) };
	}

    public override bool IsBusy()
	{
		// Busy means the count of users has reached maxUseCount; with maxUseCount 0 the slide is
		// always busy.
		return useCount >= maxUseCount;
	}

    public override bool IsAllBusy()
    {
        return IsBusy();
    }

    public override bool IsPlayingAnimation()
    {
        return IsBusy();
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return IsBusy();
    }

	// ~Public members =========================================


	// Private members =========================================
	protected override void Awake()
	{
		base.Awake();
		semaphore = false;
	}
	
	public void	Finish()
	{
		// There is no floor at zero, so each Finish must match exactly one successful IsUsable.
		useCount--;
		busy = false;
	}

	/// <summary>
	/// Resets the "isUsingIndex".
	/// </summary>
	public void SetResetIsUsingIndex()
	{
		isUsingIndex.Clear();
	}

	/// <summary>
	/// Release Use State.
	/// </summary>
	public void SetNotUsingIndex(int index)
	{
		// Indexes outside the list are ignored, so a release that arrives after
		// SetResetIsUsingIndex does nothing.
		if (index < isUsingIndex.Count)
		{
			isUsingIndex[index] = false;
		}
	}

	/// <summary>
	/// Normalizes the routes in place.
	/// </summary>
	/// <param name='routes'>
	/// Routes.
	/// </param>
	private void _NormalizeRoutes(Route[] routes)
	{
		for (int i = 0; i < routes.Length; ++ i)
			routes[i].p = TransformPoint(routes[i].p);
	}

	/// <summary>
	/// Interface that returns the parameters of a usable.
	/// </summary>
	/// <returns>Parameters.</returns>
	/// <param name="chara">Chara.</param>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		if (IsBusy())	return null;

		Vector3 charaLocalPosition = chara.transform.localPosition - transform.localPosition;

		Vector3	enter = RevisionTurn(entryPoint);
		if ((enter - charaLocalPosition).sqrMagnitude	> ENTRY_DISTANCE_LIMIT_SQR)
			return null;

        // Working on a clone keeps TransformPoint from being applied twice to the shared template.
        RoutineParam cloneParam = (RoutineParam)param.Clone();

		// normalize routes
		_NormalizeRoutes(cloneParam.routes);
		_NormalizeRoutes(cloneParam.slide);
		_NormalizeRoutes(cloneParam.jumpPath1);
		_NormalizeRoutes(cloneParam.jumpPath2);
		_NormalizeRoutes(cloneParam.reverse);
		_NormalizeRoutes(cloneParam.reverse2);

        // The use is counted only after the distance check passes, so rejected characters never
        // take a slot.
        useCount++;

		int id = -1;
		// The lowest free index is reused; a new index is appended only when all existing ones are
		// taken.
		for (int i = isUsingIndex.Count, j = 0; j < i; ++j)
		{
			if (isUsingIndex[j] == false)
			{
				isUsingIndex[j] = true;
				id = j;
				break;
			}
		}
		if (id < 0)
		{
			isUsingIndex.Add(true);
			id = isUsingIndex.Count - 1;
		}
		
		cloneParam.index = id;
		return CreateParam(CharacterState.Decoparts_FrogSlide, cloneParam);
	}

	/// <summary>
	/// Sets the semaphore.
	/// </summary>
	/// <returns><c>true</c>, if semaphore was set, <c>false</c> otherwise.</returns>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public bool TrySetSemaphore(bool flag = true)
	{
		// Releasing always reports success, but the flag clears only 2 seconds later through
		// DelayReset, so the slide stays locked for that time.
		if (flag == false)
		{
			// disable flag from 2 seconds after
			StartCoroutine("DelayReset");
			return true;
		}

		if (semaphore == false)
		{
            semaphore = true;
			return true;
		}

		return false;
	}

    private IEnumerator DelayReset()
    {
        yield return new WaitForSeconds(2.0f);
        semaphore = false;
    }

	// ~Private members ========================================
}
