using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The waiting line of a decoration that takes one cat at a time (the toy factory). A cat that
/// comes to an entry point joins the end of the line and walks to its place; when the decoration
/// can take the first in line, that cat goes in and the others move up one place.
/// </summary>
public class QueueSystem : MonoBehaviour
{
	/// <summary>The state a cat at the head of the line is let in with.</summary>
	[SerializeField]
	private CharacterState m_EnterState = CharacterState.Decoparts_ToyFactory;

	[SerializeField]
	private Vector3[] m_EntryPoints = new Vector3[0];

	/// <summary>The places in line from the decoration's centre; place 0 is the head.</summary>
	[SerializeField]
	private Vector3[] m_LinePoints = new Vector3[0];

	private DecopartsManager m_Owner;
	private List<Character> m_Line = new List<Character>();

	private void Awake()
	{
		m_Owner = GetComponent<DecopartsManager>();
	}

	public Vector3[] GetEntryPoints()
	{
		return m_Owner.RevisionTurn(m_EntryPoints);
	}

	/// <summary>The line is full, so no cat can join it by any entry.</summary>
	public bool IsBusyByEntryPoint(int entryPointIndex)
	{
		_Prune();
		return m_Line.Count >= m_LinePoints.Length;
	}

	/// <summary>True while cats wait in line.</summary>
	public bool Any()
	{
		_Prune();
		return m_Line.Count > 0;
	}

	/// <summary>
	/// Lets the head of the line in when the decoration takes it; any other cat in line (or newly
	/// come to an entry point) is sent to its place in line.
	/// </summary>
	public DecopartsManager.Param IsUsable(Character chara)
	{
		_Prune();
		int place = m_Line.IndexOf(chara);
		if (place < 0) {
			if (m_Line.Count >= m_LinePoints.Length || !_AtEntry(chara)) {
				return null;
			}
			m_Line.Add(chara);
			place = m_Line.Count - 1;
		}
		if (place == 0 && m_Owner.AcceptableFromQueue()) {
			m_Line.RemoveAt(0);
			return new DecopartsManager.Param(m_Owner, null, m_EnterState);
		}
		Vector3 point = m_Owner.RevisionTurn(m_LinePoints[place]);
		var goto_ = new CharacterState_GotoDecoparts.Parameter(m_Owner.GetComponent<ObjectManager>(), point);
		return new DecopartsManager.Param(m_Owner, goto_, CharacterState.GotoDecoparts);
	}

	private bool _AtEntry(Character chara)
	{
		Vector3 charaPos = chara.transform.localPosition - m_Owner.transform.localPosition;
		foreach (var entry in m_EntryPoints) {
			if ((m_Owner.RevisionTurn(entry) - charaPos).sqrMagnitude <= DecopartsManager.ENTRY_DISTANCE_LIMIT_SQR) {
				return true;
			}
		}
		return false;
	}

	/// <summary>Cats that went off to do something else leave the line.</summary>
	private void _Prune()
	{
		m_Line.RemoveAll(c => c == null || c.State != CharacterState.GotoDecoparts);
	}
}
