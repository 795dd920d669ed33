using UnityEngine;

/// <summary>
/// The first island's background (the "BackGround" object): it holds the pieces that open land
/// (the broken bridge, the broken staircase, the sandy beach), the bridge once it is built, and
/// the track of the tram to the second island.
/// </summary>
public class FirstMapManager : MonoBehaviour
{
	[SerializeField]
	private ExtendFieldManager m_BrokenBridge = null;
	[SerializeField]
	private ExtendFieldManager m_BrokenStaircase = null;
	[SerializeField]
	private ExtendFieldManager m_BrokenSandyBeach = null;
	[SerializeField]
	private Transform m_BridgeObj = null;
	[SerializeField]
	private GameObject m_TrackObj = null;

	void Awake()
	{
		if (m_BrokenBridge == null)
		{
			m_BrokenBridge = FindField("BrokenBridgeBase");
		}
		if (m_BrokenStaircase == null)
		{
			m_BrokenStaircase = FindField("BrokenStaircaseBase");
		}
		if (m_BrokenSandyBeach == null)
		{
			m_BrokenSandyBeach = FindField("BrokenSandyBeachBase");
		}
		if (m_BridgeObj == null)
		{
			m_BridgeObj = transform.Find("Bridge");
		}
	}

	private ExtendFieldManager FindField(string childName)
	{
		Transform child = transform.Find(childName);
		return (child != null) ? child.GetComponent<ExtendFieldManager>() : null;
	}

	public ExtendFieldManager GetBrokenBridge()
	{
		return m_BrokenBridge;
	}

	public ExtendFieldManager GetBrokenStaircase()
	{
		return m_BrokenStaircase;
	}

	public ExtendFieldManager GetBrokenSandyBeach()
	{
		return m_BrokenSandyBeach;
	}

	/// <summary>The bridge over the river, shown once it is built.</summary>
	public Transform GetBridgeObj()
	{
		return m_BridgeObj;
	}

	public void ShowBridge()
	{
		if (m_BridgeObj != null)
		{
			m_BridgeObj.gameObject.SetActive(true);
		}
	}

	/// <summary>The second island is open: the tram's track is shown.</summary>
	public void OpenTrack()
	{
		if (m_TrackObj != null)
		{
			m_TrackObj.SetActive(true);
		}
	}
}
