using UnityEngine;

/// <summary>
/// A decoration that joins its neighbours of the same kind (fences, hedges, roads): each of its
/// four joints shows only toward a neighbouring cell that holds the same object. The connect
/// managers run ConnectAction whenever the map changes.
/// </summary>
public class DecoPartConnect : MonoBehaviour
{
	[SerializeField]
	protected GameObject m_LeftUp = null;
	[SerializeField]
	protected GameObject m_LeftDown = null;
	[SerializeField]
	protected GameObject m_RightUp = null;
	[SerializeField]
	protected GameObject m_RightDown = null;

	public virtual void ConnectAction()
	{
		ObjectManager objManager = GetComponent<ObjectManager>();
		DIRECTION joined = DIRECTION.NONE;
		if (objManager != null && objManager.IsFixed() && MapController.sInstance != null)
		{
			joined = MapController.sInstance.GetSameCoordForDecoparts(objManager.m_Coord, objManager.m_ObjectType);
		}
		SetJoint(m_LeftUp, joined, DIRECTION.LEFT_UP);
		SetJoint(m_LeftDown, joined, DIRECTION.LEFT_DOWN);
		SetJoint(m_RightUp, joined, DIRECTION.RIGHT_UP);
		SetJoint(m_RightDown, joined, DIRECTION.RIGHT_DOWN);
	}

	private static void SetJoint(GameObject joint, DIRECTION joined, DIRECTION side)
	{
		if (joint != null)
		{
			joint.SetActive((joined & side) != 0);
		}
	}
}
