// Stand-in for Unity's engine API: Physics, rays against the enabled colliders of active objects, and
// the trigger messages (OnTriggerEnter / Stay / Exit) of overlapping colliders, once a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		// Every layer but "Ignore Raycast".
		public const int DefaultRaycastLayers = ~(1 << 2);

		struct Pair
		{
			internal Collider a;
			internal Collider b;
		}

		sealed class PairComparer : IEqualityComparer<Pair>
		{
			public bool Equals(Pair x, Pair y)
			{
				return ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b);
			}

			public int GetHashCode(Pair pair)
			{
				return pair.a.GetInstanceID() * 31 + pair.b.GetInstanceID();
			}
		}

		// The pairs that overlapped in the last frame.
		static HashSet<Pair> s_Touching = new HashSet<Pair>(new PairComparer());

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// The nearest hit; of hits at the same distance, the one made last.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider collider in LiveColliders())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				RaycastHit hit;
				if (collider.Raycast(ray, maxDistance, out hit) && (!found || hit.distance <= hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		// Every hit along the ray, in no set order.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider collider in LiveColliders())
			{
				RaycastHit hit;
				if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, maxDistance, out hit))
					hits.Add(hit);
			}
			return hits.ToArray();
		}

		static List<Collider> LiveColliders()
		{
			var live = new List<Collider>();
			foreach (Object found in Object.FindObjectsOfType(typeof(Collider)))
			{
				var collider = (Collider)found;
				if (collider.enabled)
					live.Add(collider);
			}
			return live;
		}

		// Unity's rule: a trigger meets another collider when one of the two has a Rigidbody (not the same one).
		internal static void SendTriggerMessages()
		{
			List<Collider> live = LiveColliders();
			var touching = new HashSet<Pair>(new PairComparer());
			if (live.Exists(collider => collider.isTrigger))
			{
				var bounds = new Bounds[live.Count];
				var bodies = new Rigidbody[live.Count];
				for (int i = 0; i < live.Count; i++)
				{
					bounds[i] = live[i].bounds;
					bodies[i] = live[i].AttachedRigidbody;
				}
				for (int i = 0; i < live.Count; i++)
				{
					if (!live[i].isTrigger)
						continue;
					for (int j = 0; j < live.Count; j++)
					{
						if (j == i || (live[j].isTrigger && j < i))
							continue;
						if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
							continue;
						if (bounds[i].Intersects(bounds[j]))
							touching.Add(new Pair { a = live[i], b = live[j] });
					}
				}
			}
			HashSet<Pair> before = s_Touching;
			s_Touching = touching;
			foreach (Pair pair in touching)
				Send(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			// A collider that was destroyed, switched off or deactivated leaves without a message, as in Unity.
			foreach (Pair pair in before)
			{
				if (!touching.Contains(pair) && IsLive(pair.a) && IsLive(pair.b))
					Send(pair, "OnTriggerExit");
			}
		}

		static bool IsLive(Collider collider)
		{
			return collider != null && collider.enabled && collider.gameObject.activeInHierarchy;
		}

		static void Send(Pair pair, string message)
		{
			SendTo(pair.a, message, pair.b);
			SendTo(pair.b, message, pair.a);
		}

		// To the collider's object, and to its Rigidbody's object when that is another.
		static void SendTo(Collider collider, string message, Collider other)
		{
			if (!IsLive(collider) || !IsLive(other))
				return;
			GameObject target = collider.gameObject;
			Rigidbody body = collider.AttachedRigidbody;
			target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != target && IsLive(collider) && IsLive(other))
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		internal static void ForgetContacts()
		{
			s_Touching.Clear();
		}
	}
}
