using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The diving board of the huge pool: one cat on it at a time, the others wait in line behind it.
/// Cats are known by their instance ids.
/// </summary>
public class HugePoolBoard : MonoBehaviour
{
	/// <summary>The places in line from the pool's centre; 0 is the foot of the board.</summary>
	[SerializeField]
	private Vector3[] m_WaitPoints = new Vector3[0];

	private int m_Current = -1;
	private List<int> m_Waiting = new List<int>();
	private DecopartsManager m_Pool;

	/// <summary>Nobody on the board and nobody waiting.</summary>
	public void Initialize()
	{
		m_Current = -1;
		m_Waiting.Clear();
	}

	/// <summary>The board is free.</summary>
	public bool IsUsable()
	{
		return m_Current == -1;
	}

	/// <summary>How many are ahead of a cat that comes now (0: the board is its at once).</summary>
	public int GetNextIndex()
	{
		return (m_Current != -1 ? 1 : 0) + m_Waiting.Count;
	}

	/// <summary>Takes the board with nobody in line.</summary>
	public void SetChara(int chara)
	{
		m_Current = chara;
	}

	public void AddWaitChara(int chara)
	{
		if (!m_Waiting.Contains(chara)) {
			m_Waiting.Add(chara);
		}
	}

	/// <summary>The cat on the board, -1 for none.</summary>
	public int GetCurrentCharacter()
	{
		return m_Current;
	}

	/// <summary>The first in line, -1 for none.</summary>
	public int GetNextChara()
	{
		return m_Waiting.Count > 0 ? m_Waiting[0] : -1;
	}

	/// <summary>The first in line steps onto the free board; false for anybody else.</summary>
	public bool SetCurrentChara(int chara)
	{
		if (m_Current != -1 || GetNextChara() != chara) {
			return false;
		}
		m_Waiting.RemoveAt(0);
		m_Current = chara;
		return true;
	}

	/// <summary>The cat is done with the board (or gives up its place in line).</summary>
	public void Complete(int chara)
	{
		if (m_Current == chara) {
			m_Current = -1;
		}
		m_Waiting.Remove(chara);
	}

	/// <summary>The place in line of that index, on the map.</summary>
	public Vector3 GetNextPoint(int index)
	{
		if (m_Pool == null) {
			m_Pool = GetComponentInParent<DecopartsManager>();
		}
		if (m_WaitPoints.Length == 0) {
			return m_Pool.transform.localPosition;
		}
		index = Mathf.Clamp(index, 0, m_WaitPoints.Length - 1);
		return m_Pool.TransformPoint(m_WaitPoints[index]);
	}
}
