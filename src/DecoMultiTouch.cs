/*
 * Stores a touch position and reports whether it falls on the object's left or right side. The
 * comparison is mirrored when the ObjectManager's TurnFlag is set. SetTouchPosition must be called
 * first, otherwise the stored position is the zero vector.
 */
using UnityEngine;

public class DecoMultiTouch : MonoBehaviour
{
	private Vector3 m_TouchPosition;
	private ObjectManager m_ObjectManager;
	
	private void Awake()
	{
		if(m_ObjectManager == null)
		{
			m_ObjectManager = transform.GetComponent<ObjectManager>();
		}
	}
	
	public void SetTouchPosition(Vector3 touchPosition)
	{
		Debug.Log("@@@ Point " + touchPosition);
		Debug.Log("@@@ Trans " + transform.localPosition);
		
		m_TouchPosition = touchPosition;
	}
	
	public bool IsTouchLeft()
	{
		// When turned, the sides are swapped. With the object at x 10 and a touch at x 15, a
		// turned object returns true and an unturned one returns false. Equal x returns false in
		// both cases.
		if(m_ObjectManager.TurnFlag == true)
		{
			var localPos = transform.localPosition;
			
			if(localPos.x < m_TouchPosition.x)
			{
				Debug.Log("@@@ Left Object. " + m_ObjectManager.TurnFlag);
				return true;
			}
			else
			{
				Debug.Log("@@@ Right Object. " + m_ObjectManager.TurnFlag);
				return false;
			}
		}
		else
		{
			if(m_TouchPosition.x < transform.localPosition.x)
			{
				Debug.Log("@@@ Left Object. " + m_ObjectManager.TurnFlag);
				return true;
			}
			else
			{
				Debug.Log("@@@ Right Object. " + m_ObjectManager.TurnFlag);
				return false;
			}
		}
	}
}
