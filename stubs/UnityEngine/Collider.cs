// Stand-in for Unity's engine API: Collider, the base of the shapes that rays and triggers meet; its
// shape is a box in the object's local space, placed in the world by its transform.
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		static Collider()
		{
			Engine.BeforeUpdate += Physics.SendTriggerMessages;
			Engine.Resetting += Physics.ForgetContacts;
		}

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		// The world-space box around the shape.
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds;
				Matrix4x4 toWorld = transform.localToWorldMatrix;
				Vector3 min = local.min;
				Vector3 max = local.max;
				var world = new Bounds(toWorld.MultiplyPoint3x4(min), Vector3.zero);
				for (int corner = 1; corner < 8; corner++)
				{
					var point = new Vector3((corner & 1) != 0 ? max.x : min.x, (corner & 2) != 0 ? max.y : min.y, (corner & 4) != 0 ? max.z : min.z);
					world.Encapsulate(toWorld.MultiplyPoint3x4(point));
				}
				return world;
			}
		}

		// The shape in the object's local space.
		internal virtual Bounds LocalBounds
		{
			get { return new Bounds(Vector3.zero, Vector3.zero); }
		}

		internal Rigidbody AttachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		// Where the ray enters the shape, within maxDistance; a ray that starts inside misses, as in Unity.
		internal bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Matrix4x4 toWorld = transform.localToWorldMatrix;
			// Flattened by a zero scale, it has no size for a ray to meet, as in Unity.
			if (Mathf.Abs(toWorld.determinant) < 1e-12f)
				return false;
			Bounds box = LocalBounds;
			Matrix4x4 toLocal = toWorld.inverse;
			Vector3 origin = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 direction = toLocal.MultiplyVector(ray.direction);
			float distance;
			if (!EnterBox(origin, direction, box.min, box.max, out distance) || distance > maxDistance)
				return false;
			hit.m_Point = ray.GetPoint(distance);
			hit.m_Distance = distance;
			hit.m_Collider = this;
			return true;
		}

		// Slab test: how far along the direction the box is entered.
		static bool EnterBox(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float enter)
		{
			enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = origin[axis];
				float d = direction[axis];
				if (d == 0f)
				{
					if (o < min[axis] || o > max[axis])
						return false;
					continue;
				}
				float near = ((d > 0f ? min[axis] : max[axis]) - o) / d;
				float far = ((d > 0f ? max[axis] : min[axis]) - o) / d;
				if (near > enter)
					enter = near;
				if (far < exit)
					exit = far;
			}
			return enter >= 0f && enter <= exit;
		}
	}
}
