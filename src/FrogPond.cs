/*
 * Lets characters watch a frog pond, either one at a time or one per entry point depending on
 * simultaneousUse, tracking claimed entry points as bits of `used`. IsUsable claims a free, nearby
 * entry point, draws a random watch time and a weighted Sit or Stand action, and returns them in a
 * RoutineParam. Finish clears the bit that is handed back. The first claim starts
 * _DecopartsAction, which toggles the frogs open and closed while any bit stays set and plays a
 * sound for one chosen frog. The frogs are closed once the last user finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrogPond : DecopartsManager
{
	// Serializeables ==========================================
	// This is the data that need to be serialized

	#region SerializeField

	[SerializeField] private float WatchMaxTime = 10.0f;
	/// <summary>
	/// Together with WatchMaxTime, bounds the random watchTime given to each character.
	/// </summary>
	[SerializeField] private float WatchMinTime = 30.0f;
	/// <summary>
	/// Relative weights: a draw in [0, SitRate + StandRate] at or below SitRate means Sit, so 50
	/// and 50 give about even odds.
	/// </summary>
	[SerializeField] private float SitRate = 50.0f;
	[SerializeField] private float StandRate = 50.0f;

	/// <summary>
	/// When false, any claim blocks the whole pond; when true, each entry point can be held by its
	/// own character.
	/// </summary>
	[SerializeField] private bool       simultaneousUse;
    /// <summary>
    /// watchingPoint and exitPoint are read with the same index, so each needs at least
    /// entryPoint.Length elements.
    /// </summary>
    [SerializeField] private Vector3[]  entryPoint;
    [SerializeField] private Vector3[]  watchingPoint;
    [SerializeField] private Vector3[]  exitPoint;

	[SerializeField] private Vector3 lookPoint;

    /// <summary>
    /// Changes character state with FrogPond.
    /// </summary>
    [SerializeField]
    private CharacterState changeState = CharacterState.Decoparts_FrogPond;

    [SerializeField]
    private SoundManager.SE frogSound;
    /// <summary>
    /// Each frog needs children named "open" and "close", which FrogChangeOpen toggles.
    /// </summary>
    [SerializeField]
    private GameObject[] Frogs;
    /// <summary>
    /// May be null; the sound plays only while this renderer is assigned and visible.
    /// </summary>
    [SerializeField]
    private Renderer FrogRenderer;

    #endregion
    // ~Serializeables =========================================

    private int used;
    private List<bool> entry = new List<bool>();

    // Public classes ==========================================

    public enum ActionType { Sit, Stand }

    /// <summary>
    /// The parameters are used in the Decoparts routine.
    /// </summary>
    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 watchingPoint;
        public Vector3 exitPoint;
        public Vector3 lookPoint;
        public ActionType actionType;
        /// <summary>Seconds of watching time (second).</summary>
        public float watchTime;
        public int useFlag;
    }

    // ~Public classes =========================================


    // Public members ==========================================

    public override Vector3[]	GetEntryPoints()
	{
		return RevisionTurn(entryPoint);
	}

    public override bool IsBusy()
	{
		return  used != 0;
	}

    public override bool IsAllBusy()
    {
        // Example with simultaneousUse and three entry points: the pond is all busy only when used
        // is 7.
        return (!simultaneousUse && used != 0) ||
               ( simultaneousUse && used == ((1 << entryPoint.Length) - 1));
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        if (simultaneousUse) return ((1 << entryPointIndex & used) != 0);
        else return (used != 0);
    }

    public override bool IsPlayingAnimation()
    {
        return IsAllBusy();
    }

	// ~Public members =========================================

	public void Finish(int useFlag)
	{
		// Example: with used = 3, Finish(1) leaves 2 and the frogs keep moving; a later Finish(2)
		// reaches 0 and closes them.
		used &= ~ useFlag;

		if (used == 0)
			AllFrogClose();
	}

	protected override void Awake()
	{
		base.Awake();
		used = 0;
	}

	// Private members =========================================
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		if (! simultaneousUse && used != 0)
			return null;

		Vector3 charaLocalPosition = chara.transform.localPosition - transform.localPosition;

		for (int id = 0; id < entryPoint.Length; ++ id)
		{
			Vector3	entryPoint		= GetEntryPoints()[id];
			Vector3 watchingPoint   = RevisionTurn(this.watchingPoint[id]);
			Vector3	exitPoint       = RevisionTurn(this.exitPoint[id]);
			Vector3 lookPoint       = RevisionTurn(this.lookPoint);

            int mask = 1 << id;

			if ((mask & used) != 0)
                continue;
			
			if ((entryPoint - charaLocalPosition).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
				continue;

			// The bit is set before StartCoroutine because the coroutine runs to its first yield
			// at once and its loop tests IsBusy. Only the first user starts the loop; later users
			// join the one already running.
			if (! IsBusy())
			{
				used |= mask;
				StartCoroutine(_DecopartsAction());
			}
			else
			{
				used |= mask;
			}

			FrogPond.RoutineParam param = new FrogPond.RoutineParam();
            param.entryPoint        = entryPoint;
            param.watchingPoint     = watchingPoint;
            param.exitPoint         = exitPoint;
            param.lookPoint         = lookPoint;

            param.watchTime = Random.Range(WatchMinTime, WatchMaxTime);
			if (Random.Range(0.0f, SitRate + StandRate) <= SitRate)
				param.actionType = ActionType.Sit;
			else
				param.actionType = ActionType.Stand;

			param.useFlag = mask;

			return CreateParam(changeState, param);
		}
		return null;
	}

	public bool	IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}

	// Coroutine functions =====================================
	private IEnumerator _DecopartsAction()
	{
		int SingingCount = 0;
		int SingMax = 1;
		
		bool[] IsOpenFrog = new bool[Frogs.Length];
		
		// The singer is always open. Each other frog opens on a coin flip, since Random.Range(0,2)
		// returns 0 or 1.
		int SingFrogIndex = Random.Range(0,Frogs.Length);
		
		for(int i=0; i<Frogs.Length; i++)
		{
			if(i == SingFrogIndex)
			{
				IsOpenFrog[i] = true;
			}
			else
			{
				IsOpenFrog[i] = (Random.Range(0,2) == 1);
			}
		}
		
		// The first closed phase lasts 0.4 s; later closed phases draw 0.35–0.45 s and open phases
		// draw 0.75–0.85 s.
		float FrogCloseTime = 0.4f;
		float FrogOpenTime = 0.8f;
		float FrogDiffTime = 0.0f;
		bool IsOpenTime = false;
		
		while (IsBusy())
		{
			if(IsOpenTime)
			{
				if(FrogDiffTime >= FrogOpenTime)
				{
					FrogDiffTime = 0.0f;
					
					FrogCloseTime = Random.Range(0.35f,0.45f);
					
					IsOpenTime = false;
					
					for(int i=0; i<Frogs.Length; i++)
					{
						FrogChangeOpen(i,false);
					}
					
					// Counts one completed open-then-close cycle. With SingMax at 1, a new singer
					// and a new set of open frogs are chosen after every cycle.
					SingingCount++;
				}
			}
			else
			{
				if(FrogDiffTime >= FrogCloseTime)
				{
					FrogDiffTime = 0.0f;
					
					FrogOpenTime = Random.Range(0.75f,0.85f);
					
					IsOpenTime = true;
						
					for(int i=0; i<Frogs.Length; i++)
					{
						if(IsOpenFrog[i])
						{
							// The sound plays once per opening, and only for the singer.
							if(i == SingFrogIndex && FrogRenderer != null && FrogRenderer.isVisible)
							{
			                    EL_Singleton<SoundManager>.GetInstance().Play(frogSound, -1);
			                }
							FrogChangeOpen(i,true);
						}
					}
				}
			}
			
			FrogDiffTime += Time.deltaTime;

			if(SingingCount >= SingMax)
			{
				SingingCount = 0;
				
				SingFrogIndex = Random.Range(0,Frogs.Length);
				
				for(int i=0; i<Frogs.Length; i++)
				{
					if(i == SingFrogIndex)
					{
						IsOpenFrog[i] = true;
					}
					else
					{
						IsOpenFrog[i] = (Random.Range(0,2) == 1);
					}
				}
			}

			yield return null;
		}

		// Reached after Finish has cleared every bit; this shuts any frog left open mid-phase.
		AllFrogClose();
	}
	
	private void FrogChangeOpen(int index,bool isOpen)
	{
		// After each call, exactly one of the two children is active.
		Frogs[index].transform.FindChild("open").gameObject.SetActive(isOpen);
		Frogs[index].transform.FindChild("close").gameObject.SetActive(!isOpen);
	}

	private void AllFrogClose()
	{
		for (int i = 0; i < Frogs.Length; i++)
		{
			FrogChangeOpen(i,false);
		}
	}
}
