using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cat on the island. It runs one behaviour state at a time: ChangeState makes the class named
/// CharacterState_ + the state's name with the param given, and steps it every frame; when a state
/// ends, the next one asked for (or walking) follows.
/// </summary>
public class Character : MonoBehaviour
{
	/// <summary>
	/// Facing: the RIGHT bit for right (clear is left) and the BACK bit for away from the viewer
	/// (clear is towards), so LEFT, FRONT and DOWN are all 0.
	/// </summary>
	[Flags]
	public enum DIRECTION
	{
		LEFT = 0,
		FRONT = 0,
		DOWN = 0,
		RIGHT = 1,
		BACK = 2,
		UP = 2,
		LEFT_BOTTOM = LEFT | FRONT,
		LEFT_FRONT = LEFT | FRONT,
		LEFT_TOP = LEFT | BACK,
		LEFT_BACK = LEFT | BACK,
		RIGHT_BOTTOM = RIGHT | FRONT,
		FRONT_RIGHT = RIGHT | FRONT,
		RIGHT_TOP = RIGHT | BACK,
		BACK_RIGHT = RIGHT | BACK,
	}

	[Flags]
	public enum ROUTINE_TRAITS
	{
		None = 0,
		/// <summary>A forced state change waits for the routine to wind down instead of cutting it.</summary>
		DelayMovedState = 1,
	}

	/// <summary>Per-cat leanings, in percent.</summary>
	[Serializable]
	public class CharaParam
	{
		/// <summary>Chance to lie down across the middle of a free bench.</summary>
		public int CenterSleepOnWhiteBench = 30;
	}

	/// <summary>The way up the screen, along which jumps arc.</summary>
	public static readonly Vector3 JumpVector = Vector3.up;

	/// <summary>Cats that exist but run no state yet; they start once their outfits are loaded.</summary>
	private static List<Character> sInactiveCharas = new List<Character>();

	public int m_NId = -1;
	public string m_NName = string.Empty;
	public CharacterAccessoryManager m_AccessoryManager;

	[SerializeField] private CharacterAnimeManager m_AnimeManager;
	[SerializeField] private float m_WalkSpeed = 1.0f;
	[SerializeField] private float m_RunningSpeed = 3.0f;
	[SerializeField] private float m_CrawlSpeed = 0.6f;
	[SerializeField] private float m_JumpHeight = 1.5f;
	[SerializeField] private CharaParam m_Param = new CharaParam();

	private DIRECTION m_Direction = DIRECTION.FRONT;

	private CharacterStateBase m_CurrentState;
	private CharacterState m_State = CharacterState.None;

	private bool m_HasNext;
	private CharacterState m_NextState;
	private object m_NextParam;
	private bool m_NextResume;

	private bool m_HasStartState;
	private CharacterState m_StartState = CharacterState.Walk;
	private object m_StartParam;
	private Action m_LoadStateAction;
	private bool m_Stopped;

	public DecopartsManager LastUseDecoparts { get; set; }
	public long LastUseDecopartsTime { get; set; }
	/// <summary>While above 0, walking tries a decoration at every step, counting down.</summary>
	public int ForceTryUseDcopartsFrame { get; set; }

	public float WalkSpeed { get { return m_WalkSpeed; } }
	public float RunningSpeed { get { return m_RunningSpeed; } }
	public float CrawlSpeed { get { return m_CrawlSpeed; } }
	public float JumpHeight { get { return m_JumpHeight; } }
	public CharaParam Param { get { return m_Param; } }

	public CharacterState State { get { return m_State; } }
	public CharacterStateBase CurrentState { get { return m_CurrentState; } }

	public CharacterAnimeManager AnimeManager
	{
		get
		{
			if (m_AnimeManager == null)
			{
				m_AnimeManager = GetComponentInChildren<CharacterAnimeManager>();
			}
			return m_AnimeManager;
		}
	}

	public DIRECTION Direction
	{
		get { return m_Direction; }
		set
		{
			m_Direction = value;
			if (AnimeManager != null)
			{
				AnimeManager.SetFlip((value & DIRECTION.RIGHT) != 0);
			}
		}
	}

	//-----------------------------------------------------------------------------------
	// Facing
	//-----------------------------------------------------------------------------------
	public void SetLeft() { Direction = m_Direction & ~DIRECTION.RIGHT; }
	public void SetRight() { Direction = m_Direction | DIRECTION.RIGHT; }
	public void SetFront() { Direction = m_Direction & ~DIRECTION.BACK; }
	public void SetBack() { Direction = m_Direction | DIRECTION.BACK; }

	public void SetLeftOrRight(bool left)
	{
		if (left) SetLeft(); else SetRight();
	}

	public void SetFrontOrBack(bool front)
	{
		if (front) SetFront(); else SetBack();
	}

	/// <summary>The facing of a move along v: right when x grows, back when y grows.</summary>
	public DIRECTION GetDirectionByVector(Vector3 v)
	{
		DIRECTION d = DIRECTION.LEFT | DIRECTION.FRONT;
		if (v.x > 0f) d |= DIRECTION.RIGHT;
		if (v.y > 0f) d |= DIRECTION.BACK;
		return d;
	}

	//-----------------------------------------------------------------------------------
	// States
	//-----------------------------------------------------------------------------------
	/// <summary>
	/// Asks for another state. A running state is asked to abort and the new one follows when its
	/// routine has ended; with none running the new one starts at once.
	/// </summary>
	public void ChangeState(CharacterState state, object param = null, bool resume = false)
	{
		_Activate();
		if (m_CurrentState == null)
		{
			_Begin(state, param, resume);
			return;
		}
		m_HasNext = true;
		m_NextState = state;
		m_NextParam = param;
		m_NextResume = resume;
		m_CurrentState.RequestAbort();
	}

	/// <summary>Cuts the running state short and starts the new one, unless the state asks to be let finish.</summary>
	public void ForceChangeState(CharacterState state, object param = null)
	{
		if (m_CurrentState != null && (m_CurrentState.RoutineTraits & ROUTINE_TRAITS.DelayMovedState) != 0)
		{
			ChangeState(state, param);
			return;
		}
		_Activate();
		_EndCurrent();
		_Begin(state, param, false);
	}

	/// <summary>Takes up again a job saved before.</summary>
	public void Resume(CharacterState state, object param)
	{
		ChangeState(state, param, true);
	}

	/// <summary>The state the cat starts in (and Restart goes back to).</summary>
	public void SetStartState(CharacterState state, object param = null)
	{
		m_HasStartState = true;
		m_StartState = state;
		m_StartParam = param;
	}

	/// <summary>Run instead of the start state once the cat is ready.</summary>
	public void SetLoadStateAction(Action action)
	{
		m_LoadStateAction = action;
	}

	/// <summary>Drops the running state and begins the start state again.</summary>
	public void Restart(bool resume)
	{
		_Activate();
		_EndCurrent();
		_Begin(m_HasStartState ? m_StartState : CharacterState.Walk, m_StartParam, resume);
	}

	/// <summary>Drops the running state; the cat stays still until Restart or ChangeState.</summary>
	public void Stop()
	{
		_EndCurrent();
		sInactiveCharas.Remove(this);
		m_Stopped = true;
		if (AnimeManager != null)
		{
			AnimeManager.PlayLoop(CharaAnime.Wait);
		}
	}

	public void Destroy()
	{
		_EndCurrent();
		sInactiveCharas.Remove(this);
		UnityEngine.Object.Destroy(gameObject);
	}

	public bool RequestingAbort()
	{
		return m_CurrentState != null && m_CurrentState.RequestingAbort();
	}

	/// <summary>True while the cat plays on a decoration.</summary>
	public bool IsPlaying()
	{
		return m_CurrentState != null && m_CurrentState.Type == CharacterStateType.Play;
	}

	/// <summary>The running state when it is of that class, else null.</summary>
	public T GetStateClass<T>() where T : CharacterStateBase
	{
		return m_CurrentState as T;
	}

	/// <summary>The facility has finished the work it took this cat for.</summary>
	public void EndFacilityWorking()
	{
		var facility = m_CurrentState as CharacterState_Facility;
		if (facility != null)
		{
			facility.EndWorking();
		}
	}

	/// <summary>The player tapped the cat.</summary>
	public void Tap()
	{
		if (m_CurrentState != null)
		{
			m_CurrentState.Tap();
		}
	}

	/// <summary>Starts the cats that were made without a state once their looks are ready.</summary>
	public static void UpdateInactiveChara()
	{
		var charas = sInactiveCharas.ToArray();
		foreach (var chara in charas)
		{
			if (chara == null)
			{
				sInactiveCharas.Remove(chara);
				continue;
			}
			if (chara.m_CurrentState != null || chara.m_Stopped)
			{
				sInactiveCharas.Remove(chara);
				continue;
			}
			bool success;
			if (chara.m_AccessoryManager != null && !chara.m_AccessoryManager.IsLoadComplete(out success))
			{
				continue;
			}
			sInactiveCharas.Remove(chara);
			if (chara.m_AccessoryManager != null)
			{
				chara.m_AccessoryManager.ReqVisible();
			}
			if (chara.m_LoadStateAction != null)
			{
				var action = chara.m_LoadStateAction;
				chara.m_LoadStateAction = null;
				action();
			}
			else
			{
				chara.ChangeState(chara.m_HasStartState ? chara.m_StartState : CharacterState.Walk, chara.m_StartParam);
			}
		}
	}

	private void _Activate()
	{
		m_Stopped = false;
		sInactiveCharas.Remove(this);
	}

	private void _EndCurrent()
	{
		var current = m_CurrentState;
		if (current != null)
		{
			current.Terminate();
		}
		m_HasNext = false;
		m_CurrentState = null;
		m_State = CharacterState.None;
	}

	private void _Begin(CharacterState state, object param, bool resume)
	{
		var type = Type.GetType("CharacterState_" + state.ToString());
		if (type == null || !typeof(CharacterStateBase).IsAssignableFrom(type))
		{
			Debug.LogError("No state class for " + state);
			if (state != CharacterState.Walk)
			{
				_Begin(CharacterState.Walk, null, false);
			}
			return;
		}
		// A state run outside a decoration gets the decoration's param itself.
		var decoParam = param as DecopartsManager.Param;
		if (decoParam != null && !typeof(CharacterState_DecopartsBase).IsAssignableFrom(type))
		{
			param = decoParam.param;
		}
		var instance = (CharacterStateBase)Activator.CreateInstance(type, this, AnimeManager, param, resume);
		m_CurrentState = instance;
		m_State = state;
		instance.Start(param, resume);
	}

	private void _OnStateEnded()
	{
		m_CurrentState = null;
		m_State = CharacterState.None;
		if (m_HasNext)
		{
			m_HasNext = false;
			var next = m_NextState;
			var param = m_NextParam;
			m_NextParam = null;
			_Begin(next, param, m_NextResume);
		}
		else
		{
			_Begin(CharacterState.Walk, null, false);
		}
	}

	//-----------------------------------------------------------------------------------
	// Unity messages
	//-----------------------------------------------------------------------------------
	private void Awake()
	{
		if (m_AccessoryManager == null)
		{
			m_AccessoryManager = GetComponent<CharacterAccessoryManager>();
		}
	}

	private void Start()
	{
		// Island cats (given an id) and cats given a start wait to start; figures in dialogs stay still.
		bool islandCat = m_NId >= 0 || m_HasStartState || m_LoadStateAction != null;
		if (islandCat && m_CurrentState == null && !m_Stopped && !sInactiveCharas.Contains(this))
		{
			sInactiveCharas.Add(this);
		}
	}

	private void Update()
	{
		var state = m_CurrentState;
		if (state == null)
		{
			return;
		}
		if (!state.Step() && state == m_CurrentState)
		{
			_OnStateEnded();
		}
	}

	private void OnDestroy()
	{
		sInactiveCharas.Remove(this);
		var current = m_CurrentState;
		m_CurrentState = null;
		if (current != null)
		{
			current.Terminate();
		}
	}
}
