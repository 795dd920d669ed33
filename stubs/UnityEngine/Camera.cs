// Stand-in for Unity's engine API: Camera, which maps between the screen, the viewport and the world
// from its transform and its projection (orthographic or perspective); it draws nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] bool m_Orthographic;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] float m_NearClipPlane = 0.3f;
		[SerializeField] float m_FarClipPlane = 1000f;
		// The part of the screen it covers, in viewport units.
		[SerializeField] Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera of an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled)
						return camera;
				}
				return null;
			}
		}

		public bool orthographic
		{
			get { return m_Orthographic; }
			set { m_Orthographic = value; }
		}

		// Half the height of the view in world units, when orthographic.
		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		// The vertical angle of view in degrees, when perspective.
		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return m_NearClipPlane; }
			set { m_NearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_FarClipPlane; }
			set { m_FarClipPlane = value; }
		}

		public Rect rect
		{
			get { return m_NormalizedViewPortRect; }
			set { m_NormalizedViewPortRect = value; }
		}

		public Rect pixelRect
		{
			get
			{
				Rect r = m_NormalizedViewPortRect;
				return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
			}
		}

		public int pixelWidth
		{
			get { return (int)pixelRect.width; }
		}

		public int pixelHeight
		{
			get { return (int)pixelRect.height; }
		}

		public float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		// x and y in pixels, z the distance in front of the camera in world units.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewport(position));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + viewport.x * r.width, r.y + viewport.y * r.height, viewport.z);
		}

		// x and y from 0 to 1 across the camera's rect, z the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeightAt(position.z);
			float halfWidth = halfHeight * aspect;
			var local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeightAt(local.z);
			float halfWidth = halfHeight * aspect;
			return new Vector3(local.x / halfWidth * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
		}

		// The ray from the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 direction = m_Orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction);
		}

		Vector3 ScreenToViewport(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		float HalfHeightAt(float distance)
		{
			if (m_Orthographic)
				return m_OrthographicSize;
			return distance * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
		}
	}
}
