/*
 * Stores a serialized block text; its OnBlocked handler returns at once.
 */
using UnityEngine;

public class BlockController : MonoBehaviour
{
	[SerializeField]
	private	string	m_blockText;

//==========================================
	public void		OnBlocked()
	{
		return;
	}
};
