using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The figure of a first-island customer: it walks its path to its place in the shop line,
/// waits there, and walks off again after its order is cleared or it is sent away.
/// </summary>
public class OrderIsland1Character : MonoBehaviour
{
	public enum State
	{
		/// <summary>Not in line; free to take the next customer.</summary>
		DEFAULT,
		/// <summary>Walking to its place in line.</summary>
		MOVESTART,
		/// <summary>Waiting at its place in line.</summary>
		WAITSHOP,
		/// <summary>Glad about its cleared order, then walking off.</summary>
		CLEARMOTION,
		/// <summary>Sent away: sad, then walking off.</summary>
		BYEBYEMOTION,
		/// <summary>Walking off along its path.</summary>
		MOVEEND,
	}

	private const string ANIME_WALK = "walk";
	private const string ANIME_WAIT = "waitflont";
	private const string ANIME_GLAD = "glad";
	private const string ANIME_BYEBYE = "byebye";

	public State m_CharaState = State.DEFAULT;
	/// <summary>The option sprites laid over the cat (hat, flower ...).</summary>
	public Transform m_OptionList;
	public OrderIsland1CatManager m_CatManager;

	[SerializeField] private float m_WalkSpeed = 2.0f;
	[SerializeField] private Animation m_Animation;

	private List<Vector3> m_Path = new List<Vector3>();
	private int m_PathIndex;
	private float m_MotionTime;

	public State CharaState
	{
		get { return m_CharaState; }
	}

	private Animation Anime
	{
		get
		{
			if (m_Animation == null)
			{
				m_Animation = GetComponentInChildren<Animation>();
			}
			return m_Animation;
		}
	}

	/// <summary>
	/// Starts a state with its path: MOVESTART walks the path into line, CLEARMOTION and
	/// BYEBYEMOTION play their motion first and then walk the path off.
	/// </summary>
	public void SetCharaParam(State state, List<Vector3> path)
	{
		m_Path = (path != null) ? new List<Vector3>(path) : new List<Vector3>();
		m_PathIndex = 0;
		m_MotionTime = 0f;
		m_CharaState = state;
		gameObject.SetActive(true);
		switch (state)
		{
		case State.MOVESTART:
		case State.MOVEEND:
			PlayAnime(ANIME_WALK);
			break;
		case State.CLEARMOTION:
			PlayAnime(ANIME_GLAD);
			break;
		case State.BYEBYEMOTION:
			PlayAnime(ANIME_BYEBYE);
			break;
		case State.WAITSHOP:
		case State.DEFAULT:
			PlayAnime(ANIME_WAIT);
			break;
		}
	}

	/// <summary>
	/// Gives a customer on its way a new place in line: replaceLast puts it instead of the path's
	/// end, otherwise it is walked to after the end.
	/// </summary>
	public void AddTargetPos(Vector3 position, bool replaceLast)
	{
		if (replaceLast && m_Path.Count > 0 && m_PathIndex < m_Path.Count)
		{
			m_Path[m_Path.Count - 1] = position;
		}
		else
		{
			m_Path.Add(position);
		}
	}

	private void Update()
	{
		switch (m_CharaState)
		{
		case State.MOVESTART:
			if (Walk())
			{
				m_CharaState = State.WAITSHOP;
				SetFront();
				PlayAnime(ANIME_WAIT);
			}
			break;
		case State.CLEARMOTION:
		case State.BYEBYEMOTION:
			m_MotionTime += Time.deltaTime;
			if (Anime == null || !Anime.isPlaying || m_MotionTime > 3.0f)
			{
				m_CharaState = State.MOVEEND;
				PlayAnime(ANIME_WALK);
			}
			break;
		case State.MOVEEND:
			if (Walk())
			{
				m_CharaState = State.DEFAULT;
				PlayAnime(ANIME_WAIT);
			}
			break;
		}
	}

	/// <summary>One frame along the path; true once its end is reached.</summary>
	private bool Walk()
	{
		float step = m_WalkSpeed * Time.deltaTime;
		while (m_PathIndex < m_Path.Count)
		{
			Vector3 target = m_Path[m_PathIndex];
			Vector3 position = transform.localPosition;
			Vector3 d = target - position;
			if (d.magnitude <= step)
			{
				transform.localPosition = target;
				step -= d.magnitude;
				m_PathIndex++;
				continue;
			}
			SetLeftOrRight(d.x);
			transform.localPosition = position + d.normalized * step;
			return false;
		}
		return true;
	}

	private void SetFront()
	{
		SetLeftOrRight(-1f);
	}

	/// <summary>The picture faces left; a move to the right mirrors it.</summary>
	private void SetLeftOrRight(float dx)
	{
		if (Mathf.Approximately(dx, 0f))
		{
			return;
		}
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * (dx > 0f ? -1f : 1f);
		transform.localScale = scale;
	}

	private void PlayAnime(string clip)
	{
		Animation anime = Anime;
		if (anime == null || anime.GetClip(clip) == null)
		{
			return;
		}
		anime.Play(clip);
		if (m_OptionList != null)
		{
			foreach (Transform option in m_OptionList)
			{
				var sync = option.GetComponent<CatOptionAnimationManager>();
				if (sync != null)
				{
					sync.SetAnimation();
				}
			}
		}
	}
}
