using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bushes at the first island's edges and their signboards (Kanban_0, Kanban_1, ...), each
/// an ExtendFieldManager that opens a strip of land.
/// </summary>
public class BushManager : MonoBehaviour
{
	private const string SIGNBOARD_PREFIX = "Kanban_";

	private List<ExtendFieldManager> m_SignBoards = null;

	/// <summary>The signboards in their number's order; an area id indexes this list.</summary>
	public List<ExtendFieldManager> GetSignBoards()
	{
		if (m_SignBoards == null)
		{
			m_SignBoards = new List<ExtendFieldManager>();
			for (int i = 0; ; i++)
			{
				Transform board = transform.Find(SIGNBOARD_PREFIX + i);
				ExtendFieldManager field = (board != null) ? board.GetComponent<ExtendFieldManager>() : null;
				if (field == null)
				{
					break;
				}
				m_SignBoards.Add(field);
			}
		}
		return m_SignBoards;
	}
}
