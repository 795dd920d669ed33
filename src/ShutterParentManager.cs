using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stock shutter that slides over the screen: it holds the shelf of stock boxes, lets the
/// player drag it up and down within the limit the box count allows, and frames the boxes that
/// the item being made needs. Closed, it waits slid off the screen, where its boxes are still made.
/// </summary>
public class ShutterParentManager : MonoBehaviour
{
	public static ShutterParentManager sInstance;

	/// <summary>Frames laid over the first boxes when they hold what a recipe needs.</summary>
	public Transform[] m_SortFrames = new Transform[0];

	/// <summary>What the drag moves: the shelf of boxes.</summary>
	[SerializeField] private Transform m_ScrollRoot;

	/// <summary>Where the closed shutter waits, off the screen; it opens where the scene puts it.</summary>
	[SerializeField] private Vector3 m_ClosedPosition;

	private Vector3 m_OpenPosition;

	private float m_Limit;
	private float m_BaseY;
	private bool m_Dragging;
	private float m_DragStartMouseY;
	private float m_DragStartY;

	private void Awake()
	{
		sInstance = this;
		if (m_ScrollRoot != null)
		{
			m_BaseY = m_ScrollRoot.localPosition.y;
		}
		m_OpenPosition = transform.localPosition;
		Close();
	}

	public bool IsOpen { get; private set; }

	/// <summary>Slides the shutter onto the screen.</summary>
	public void Open()
	{
		transform.localPosition = m_OpenPosition;
		IsOpen = true;
	}

	/// <summary>Slides the shutter off the screen.</summary>
	public void Close()
	{
		transform.localPosition = m_ClosedPosition;
		IsOpen = false;
	}

	private void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	/// <summary>How far up the shelf may be dragged from its rest; 0 keeps it still.</summary>
	public void SetLimit(int limit)
	{
		m_Limit = Mathf.Max(0, limit);
		SetScroll(GetScroll());
	}

	/// <summary>
	/// Turns the recipe sort on or off: the boxes of the recipe's materials come first, then the
	/// owned ones, and the shelf goes back to its top.
	/// </summary>
	public void SetStepSort(bool isEnable, Dictionary<ItemList, int> sortItems = null, Dictionary<ItemList, int> secondSortItems = null)
	{
		if (ShutterNormalManager.sInstance != null)
		{
			ShutterNormalManager.sInstance.SetStepSort(isEnable, sortItems, secondSortItems);
		}
		if (!isEnable)
		{
			foreach (var frame in m_SortFrames)
			{
				if (frame != null)
				{
					frame.gameObject.SetActive(false);
				}
			}
		}
		SetScroll(0f);
	}

	private float GetScroll()
	{
		return m_ScrollRoot != null ? m_ScrollRoot.localPosition.y - m_BaseY : 0f;
	}

	private void SetScroll(float scroll)
	{
		if (m_ScrollRoot == null)
		{
			return;
		}
		Vector3 p = m_ScrollRoot.localPosition;
		p.y = m_BaseY + Mathf.Clamp(scroll, 0f, m_Limit);
		m_ScrollRoot.localPosition = p;
	}

	private void Update()
	{
		TouchPhase phase;
		Vector3 position;
		if (!IsOpen || m_ScrollRoot == null || m_Limit <= 0f || !TouchController.ReadTouch(out phase, out position))
		{
			m_Dragging = false;
			return;
		}
		Camera camera = UICamera.Get();
		if (phase == TouchPhase.Began)
		{
			// Only a drag begun on the shutter (its collider, nothing in front of it) moves the shelf.
			RaycastHit hit;
			m_Dragging = camera != null && Physics.Raycast(camera.ScreenPointToRay(position), out hit) && hit.transform.IsChildOf(transform);
			m_DragStartMouseY = position.y;
			m_DragStartY = GetScroll();
		}
		else if (m_Dragging && (phase == TouchPhase.Moved || phase == TouchPhase.Stationary))
		{
			// Screen pixels to the shelf's units through the UI camera's height.
			float unitsPerPixel = (camera != null && Screen.height > 0) ? camera.orthographicSize * 2f / Screen.height : 1f;
			float moved = (position.y - m_DragStartMouseY) * unitsPerPixel / Mathf.Max(transform.lossyScale.y, 0.0001f);
			SetScroll(m_DragStartY + moved);
		}
		else
		{
			m_Dragging = false;
		}
	}
}
