// Stand-in for the ex2D sprite plug-in: exPlane, the base of every ex2D plane (anchor, offset,
// size, camera, mesh parts). Nothing is drawn; an enabled plane turns its renderer on.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class exPlane : MonoBehaviour
{
	// Rows top to bottom, columns left to right (ex2D.exAnchor.Pivot relies on this order).
	public enum Anchor
	{
		TopLeft,
		TopCenter,
		TopRight,
		MidLeft,
		MidCenter,
		MidRight,
		BotLeft,
		BotCenter,
		BotRight,
	}

	public Anchor anchor = Anchor.MidCenter;
	public Vector2 offset = Vector2.zero;
	public Camera renderCamera;

	[SerializeField] protected float m_Width;
	[SerializeField] protected float m_Height;

	public virtual float width
	{
		get { return m_Width; }
		set { m_Width = value; }
	}

	public virtual float height
	{
		get { return m_Height; }
		set { m_Height = value; }
	}

	public MeshFilter meshFilter
	{
		get { return GetComponent<MeshFilter>(); }
	}

	/// <summary>
	/// The plane in local space: its drawn size placed around the anchor, moved by the offset.
	/// </summary>
	public Rect boundingRect
	{
		get
		{
			Vector2 size = drawnSize;
			Vector2 pivot = ex2D.exAnchor.Pivot(anchor);
			return new Rect(offset.x - size.x * pivot.x, offset.y - size.y * pivot.y, size.x, size.y);
		}
	}

	protected virtual Vector2 drawnSize
	{
		get { return new Vector2(width, height); }
	}

	// Both would rebuild the mesh from the settings; there is no mesh to draw.
	public void Commit()
	{
	}

	public void OnPreRender()
	{
	}

	protected virtual void OnEnable()
	{
		SetRendererEnabled(true);
	}

	protected virtual void OnDisable()
	{
		SetRendererEnabled(false);
	}

	void SetRendererEnabled(bool enable)
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			r.enabled = enable;
		}
	}
}
