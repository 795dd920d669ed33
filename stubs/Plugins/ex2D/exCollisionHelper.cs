// Stand-in for the ex2D sprite plug-in: exCollisionHelper, which fits the object's BoxCollider to
// its plane while autoResizeCollision is on.
using UnityEngine;

public class exCollisionHelper : MonoBehaviour
{
	[SerializeField] private bool m_AutoResizeCollision;

	public bool autoResizeCollision
	{
		get { return m_AutoResizeCollision; }
		set
		{
			m_AutoResizeCollision = value;
			if (value)
			{
				UpdateCollision();
			}
		}
	}

	void LateUpdate()
	{
		if (m_AutoResizeCollision)
		{
			UpdateCollision();
		}
	}

	// The collider keeps its depth; its face takes the plane's rectangle.
	void UpdateCollision()
	{
		exPlane plane = GetComponent<exPlane>();
		BoxCollider box = GetComponent<BoxCollider>();
		if (plane == null || box == null)
		{
			return;
		}
		Rect rect = plane.boundingRect;
		box.center = new Vector3(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f, box.center.z);
		box.size = new Vector3(rect.width, rect.height, box.size.z);
	}
}
