using UnityEngine;

/// <summary>
/// Circus piece, the balance ball: a cat jumps onto the ball (or the top) and rolls it about for a while.
/// </summary>
public class CircusBalanceBall : DecopartsManager
{
	public enum DECOTYPE
	{
		NORMAL,
		COMA,
	}

	public enum MOVE_DIRECTION
	{
		TOP,
		RIGHT,
		BOTTOM,
		LEFT,
	}

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 actionPoint;
		public int useFlag;
		public MOVE_DIRECTION dir;
	}

	[SerializeField]
	private DECOTYPE m_TargetType = DECOTYPE.NORMAL;

	/// <summary>The ball (or top) the cat stands on; the state moves it about its rest point.</summary>
	[SerializeField]
	private Transform m_Target;

	[SerializeField]
	private Vector3[] m_EntryPoints = new Vector3[0];

	/// <summary>Where the cat stands on the ball, from the decoration's centre.</summary>
	[SerializeField]
	private Vector3 m_ActionPoint;

	/// <summary>Seconds the cat keeps rolling.</summary>
	[SerializeField]
	private float m_MoveTime = 8f;

	/// <summary>Seconds the ball takes to reach each new point.</summary>
	[SerializeField]
	private float m_ThresholdPointReachTime = 1f;

	[SerializeField]
	private Animation m_Animation;

	[SerializeField]
	private string m_BallAnimeName = "Ball";

	[SerializeField]
	private string m_ComaAnimeName = "Coma";

	[SerializeField]
	private string m_ComaReverseAnimeName = "ComaReverse";

	private int used;

	private MOVE_DIRECTION lastDirection = MOVE_DIRECTION.TOP;

	public DECOTYPE TargetType { get { return m_TargetType; } }
	public Transform Target { get { return m_Target; } }
	public float MoveTime { get { return m_MoveTime; } }
	public float ThresholdPointReachTime { get { return m_ThresholdPointReachTime; } }
	/// <summary>True while a cat is on the ball.</summary>
	public bool Playing { get; set; }

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints);
	}

	public override bool IsBusy()
	{
		return used != 0;
	}

	public override bool IsAllBusy()
	{
		return IsBusy();
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return IsBusy();
	}

	public override bool IsPlayingAnimation()
	{
		return Playing;
	}

	public void Finish(int useFlag)
	{
		used &= ~useFlag;
		if (used == 0) {
			KillPlay();
		}
	}

	/// <summary>Stops the props and puts the ball back at rest.</summary>
	public void KillPlay()
	{
		Playing = false;
		if (m_Animation != null) {
			m_Animation.Stop();
		}
		if (m_Target != null) {
			m_Target.localPosition = Vector3.zero;
		}
	}

	public void BallAnime(bool play)
	{
		_PlayOrStop(m_BallAnimeName, play);
	}

	public void ComaAnime(bool play)
	{
		_PlayOrStop(m_ComaAnimeName, play);
	}

	/// <summary>The top spins down.</summary>
	public void ComaReverseAnime()
	{
		_PlayOrStop(m_ComaAnimeName, false);
		_PlayOrStop(m_ComaReverseAnimeName, true);
	}

	/// <summary>A random way to roll, never straight back the way it went last.</summary>
	public MOVE_DIRECTION GetMoveDirection()
	{
		var back = (MOVE_DIRECTION)(((int)lastDirection + 2) % 4);
		MOVE_DIRECTION dir;
		do {
			dir = (MOVE_DIRECTION)UnityEngine.Random.Range(0, 4);
		} while (dir == back);
		lastDirection = dir;
		return dir;
	}

	private void _PlayOrStop(string clip, bool play)
	{
		if (m_Animation == null || string.IsNullOrEmpty(clip) || m_Animation.GetClip(clip) == null) {
			return;
		}
		if (play) {
			m_Animation[clip].wrapMode = clip == m_ComaReverseAnimeName ? WrapMode.Once : WrapMode.Loop;
			m_Animation.Play(clip);
		} else {
			m_Animation.Stop(clip);
		}
	}

	protected override Param IsUsable(Character chara)
	{
		if (used != 0) {
			return null;
		}
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		for (int i = 0; i < m_EntryPoints.Length; ++i) {
			Vector3 entryPoint = RevisionTurn(m_EntryPoints[i]);
			if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var param = new RoutineParam();
			param.entryPoint = entryPoint;
			param.actionPoint = RevisionTurn(m_ActionPoint);
			param.useFlag = 1 << i;
			param.dir = GetMoveDirection();
			used |= param.useFlag;
			return CreateParam(CharacterState.Decoparts_CircusBalanceBall, param);
		}
		return null;
	}
}
