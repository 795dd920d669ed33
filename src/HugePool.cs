using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The huge pool: each action is a way to play in the pool (diving from the board, splashing the legs
/// at the edge, swimming across ...). Divers queue for the board; one cat swims at a time.
/// </summary>
public class HugePool : DecopartsManager
{
	public enum ACTION_TYPE
	{
		MOVE,
		DIVE,
		LEG_SWING,
		SWIM,
		EXIT,
		SWIM_START,
		CLIMB,
		GLAD,
	}

	/// <summary>One step of an action.</summary>
	[System.Serializable]
	public class ActionParam
	{
		public ACTION_TYPE actionType;
		/// <summary>The point the step goes to, from the pool's centre.</summary>
		public Vector3 nextPoint;
		/// <summary>z: depth against the water; y: how far a sitting cat sinks.</summary>
		public Vector3 nextPointOffset;
		public CharaAnime nextAnime;

		public ActionParam Clone()
		{
			return (ActionParam)MemberwiseClone();
		}
	}

	[System.Serializable]
	public class Action
	{
		public Vector3 EntryPoint;
		public Vector3 ExitPoint;
		public ActionParam[] actionParams = new ActionParam[0];
		/// <summary>The water a cat in the pool is drawn against.</summary>
		public GameObject water;
		/// <summary>The water at the far end of a swim.</summary>
		public GameObject water_end;
		public float waterZOffset;
		/// <summary>Where ripples rise, from the cat.</summary>
		public Vector3 rippleOffset;
		/// <summary>Cats that may take this action at once.</summary>
		public int maxUsers = 1;
		/// <summary>The action goes over the diving board.</summary>
		public bool diving;

		public Action Clone()
		{
			var copy = (Action)MemberwiseClone();
			copy.actionParams = System.Array.ConvertAll(actionParams, p => p.Clone());
			return copy;
		}
	}

	public class RoutineParam
	{
		public Action action;
		public GameObject ripple;
		/// <summary>The action taken (its place in the pool's list).</summary>
		public int index;
		public int usemask;
	}

	[SerializeField] private Action[] m_Actions = new Action[0];
	/// <summary>A ripple, made for each splash (it goes by itself).</summary>
	[SerializeField] private GameObject m_Ripple;
	[SerializeField] private int m_SwimIndex = -1;
	[SerializeField] private Animation m_BoardAnimation;

	public HugePoolBoard poolBoard;

	private int[] m_Users;
	private Transform m_CacheTrans;

	/// <summary>The action in which a cat swims across; one cat swims at a time.</summary>
	public int SWIM_INDEX { get { return m_SwimIndex; } }
	/// <summary>True while a cat swims (the others stop splashing).</summary>
	public bool Swimming { get; set; }
	public Transform CacheTrans
	{
		get {
			if (m_CacheTrans == null) {
				m_CacheTrans = transform;
			}
			return m_CacheTrans;
		}
	}
	/// <summary>The board springing as a cat dives.</summary>
	public Animation BoardAnimation { get { return m_BoardAnimation; } }

	protected override void Awake()
	{
		base.Awake();
		m_Users = new int[m_Actions.Length];
	}

	public bool IsDiving(int index)
	{
		return index >= 0 && index < m_Actions.Length && m_Actions[index].diving;
	}

	public override Vector3[] GetEntryPoints()
	{
		var points = new List<Vector3>();
		foreach (var action in m_Actions) {
			points.Add(RevisionTurn(action.EntryPoint));
		}
		return points.ToArray();
	}

	public override bool IsBusy()
	{
		foreach (var users in m_Users) {
			if (users > 0) {
				return true;
			}
		}
		return false;
	}

	public override bool IsAllBusy()
	{
		for (int i = 0; i < m_Actions.Length; ++i) {
			if (!_IsFull(i)) {
				return false;
			}
		}
		return true;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return entryPointIndex >= 0 && entryPointIndex < m_Actions.Length && _IsFull(entryPointIndex);
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	/// <summary>usemask has the bit of the action the cat took.</summary>
	public void Finish(int usemask)
	{
		for (int i = 0; i < m_Users.Length; ++i) {
			if ((usemask & (1 << i)) != 0 && m_Users[i] > 0) {
				--m_Users[i];
			}
		}
	}

	private bool _IsFull(int index)
	{
		if (index == m_SwimIndex && Swimming) {
			return true;
		}
		return m_Users[index] >= Mathf.Max(1, m_Actions[index].maxUsers);
	}

	protected override Param IsUsable(Character chara)
	{
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		for (int i = 0; i < m_Actions.Length; ++i) {
			if (_IsFull(i) || (IsDiving(i) && poolBoard == null)) {
				continue;
			}
			var action = m_Actions[i];
			if ((RevisionTurn(action.EntryPoint) - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var copy = action.Clone();
			copy.EntryPoint = RevisionTurn(action.EntryPoint);
			copy.ExitPoint = RevisionTurn(action.ExitPoint);
			foreach (var step in copy.actionParams) {
				step.nextPoint = RevisionTurn(step.nextPoint);
			}
			var param = new RoutineParam();
			param.action = copy;
			param.ripple = m_Ripple;
			param.index = i;
			param.usemask = 1 << i;
			++m_Users[i];
			return CreateParam(CharacterState.Decoparts_HugePool, param);
		}
		return null;
	}
}
