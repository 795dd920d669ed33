using UnityEngine;

/// <summary>
/// A tile of ice rink: while it lies on the map it is known by its cell to the tile decorations'
/// manager, so a rink can be found by cell.
/// </summary>
public class IceRink : MonoBehaviour
{
	private ObjectManager m_ObjManager;
	private bool m_Registered;
	private Vector2Int m_Coord;

	private void Awake()
	{
		m_ObjManager = GetComponent<ObjectManager>();
	}

	private void Update()
	{
		if (m_ObjManager == null || !m_ObjManager.IsFixed()) {
			_Unregister();
			return;
		}
		if (!m_Registered || m_Coord != m_ObjManager.m_Coord) {
			_Unregister();
			m_Coord = m_ObjManager.m_Coord;
			TileDecopartsManager.GetInstance().UpdateIceRink(m_Coord, this);
			m_Registered = true;
		}
	}

	private void OnDestroy()
	{
		_Unregister();
	}

	private void _Unregister()
	{
		if (!m_Registered) {
			return;
		}
		m_Registered = false;
		var manager = TileDecopartsManager.GetInstance();
		if (manager != null && manager.GetIceRink(m_Coord) == this) {
			manager.UnregisterIceRink(m_Coord, this);
		}
	}
}
