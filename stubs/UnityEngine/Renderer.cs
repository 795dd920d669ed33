// Stand-in for Unity's engine API: Renderer, the base of what draws an object; it keeps its state and
// draws nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		// True while m_Material is this renderer's own copy made by the material getter.
		bool m_OwnMaterial;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		// Enabled, on an active object, and inside the view of an enabled camera.
		public bool isVisible
		{
			get
			{
				if (!m_Enabled || !gameObject.activeInHierarchy)
					return false;
				Vector3 position = transform.position;
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (!camera.enabled)
						continue;
					Vector3 view = camera.WorldToViewportPoint(position);
					if (view.x >= 0f && view.x <= 1f && view.y >= 0f && view.y <= 1f
						&& view.z >= camera.nearClipPlane && view.z <= camera.farClipPlane)
						return true;
				}
				return false;
			}
		}

		public Material sharedMaterial
		{
			get { return m_Material; }
			set
			{
				m_Material = value;
				m_OwnMaterial = false;
			}
		}

		// The renderer's own material: on first use a copy of the shared one, as Unity makes; one set
		// here is taken as its own.
		public Material material
		{
			get
			{
				if (!m_OwnMaterial && m_Material != null)
				{
					m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_OwnMaterial = true;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				m_OwnMaterial = true;
			}
		}
	}
}
