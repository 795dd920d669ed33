using UnityEngine;

/// <summary>
/// Keeps the joining decorations under m_Target (its own children unless set) joined to their
/// neighbours: AllDecoPartCheck runs each one's ConnectAction.
/// </summary>
public class DecoPartConnectManager : MonoBehaviour
{
	[SerializeField]
	private Transform m_Target = null;

	public void AllDecoPartCheck()
	{
		Transform target = (m_Target != null) ? m_Target : transform;
		foreach (DecoPartConnect part in target.GetComponentsInChildren<DecoPartConnect>())
		{
			part.ConnectAction();
		}
	}
}
