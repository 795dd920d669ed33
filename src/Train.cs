using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The little train of the miniature railway: it runs round its oval track while its decoration
/// works (speeding up to m_MaxVelocity degrees a second, slowing down to a stop when it does not)
/// and carries the cats that enter it, one to a seat, each seat a little further back on the
/// track. Positions are in the cats' space (the game root's).
/// </summary>
public class Train : MonoBehaviour
{
	/// <summary>Where a rider is now and how it shows.</summary>
	public class CharaInfo
	{
		public Vector3 position;
		public CharaAnime anime = CharaAnime.SitSide_WithoutTail;
		/// <summary>Faces left.</summary>
		public bool turn;
		/// <summary>Faces the front.</summary>
		public bool front;
	}

	[SerializeField]
	private Vector2 m_Radius = new Vector2(3.0f, 1.5f);
	[SerializeField]
	private float m_MaxVelocity = 180f;
	[SerializeField]
	private float m_Acceleration = 60f;
	/// <summary>Degrees of track between two seats.</summary>
	[SerializeField]
	private float m_SeatSpacing = 20f;
	[SerializeField]
	private int m_SeatCount = 4;
	[SerializeField]
	private bool m_HandshakeEnable = true;

	/// <summary>Degrees a second the train runs round; negative backwards.</summary>
	public float velocity = 0f;

	private float m_Angle = 0f;
	private readonly Dictionary<object, int> m_Riders = new Dictionary<object, int>();

	public bool HandshakeEnable
	{
		get { return m_HandshakeEnable; }
	}

	void Update()
	{
		DecopartsManager decoparts = GetComponentInParent<DecopartsManager>();
		bool working = decoparts != null && decoparts.Working;
		float target = working ? m_MaxVelocity : 0f;
		velocity = Mathf.MoveTowards(velocity, target, m_Acceleration * Time.deltaTime);
		m_Angle = Mathf.Repeat(m_Angle + velocity * Time.deltaTime, 360f);
	}

	/// <summary>The middle of the track.</summary>
	public Vector3 GetTrainCenter()
	{
		return ToCatSpace(transform.position);
	}

	/// <summary>The rider of param takes the first free seat.</summary>
	public void Enter(object param)
	{
		if (param == null || m_Riders.ContainsKey(param))
		{
			return;
		}
		for (int seat = 0; seat < m_SeatCount; seat++)
		{
			if (!m_Riders.ContainsValue(seat))
			{
				m_Riders.Add(param, seat);
				return;
			}
		}
	}

	public void Leave(object param)
	{
		if (param != null)
		{
			m_Riders.Remove(param);
		}
	}

	public CharaInfo GetCharaInfo(object param)
	{
		int seat;
		if (param == null || !m_Riders.TryGetValue(param, out seat))
		{
			seat = 0;
		}
		float angle = m_Angle - seat * m_SeatSpacing;
		CharaInfo info = new CharaInfo();
		info.position = PointOnTrack(angle);
		// The way the seat moves decides the facing.
		Vector3 ahead = PointOnTrack(angle + Mathf.Sign(velocity == 0f ? 1f : velocity));
		info.turn = ahead.x < info.position.x;
		info.front = ahead.y < info.position.y;
		return info;
	}

	private Vector3 PointOnTrack(float angle)
	{
		float rad = angle * Mathf.Deg2Rad;
		Vector3 center = GetTrainCenter();
		Vector3 p = center + new Vector3(Mathf.Cos(rad) * m_Radius.x, Mathf.Sin(rad) * m_Radius.y, 0f);
		p.z = p.y + CharacterStateBase.NORMALIZE_POSITION_REVISION;
		return p;
	}

	private static Vector3 ToCatSpace(Vector3 world)
	{
		if (GameController.sInstance != null && GameController.sInstance.m_Game != null)
		{
			return world - GameController.sInstance.m_Game.transform.position;
		}
		return world;
	}
}
