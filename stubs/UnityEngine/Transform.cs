// Stand-in for Unity's engine API: Transform, a game object's place in the hierarchy and its pose;
// world values are worked out through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_Parent))
				return;
			for (Transform t = parent; (object)t != null; t = t.m_Parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("SetParent: '" + name + "' cannot become a child of itself or of its own child.");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			AttachTo(parent);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = (object)parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
			}
			if ((object)parent != null && parent.m_GameObject.m_InScene != m_GameObject.m_InScene)
				m_GameObject.SetInScene(parent.m_GameObject.m_InScene);
			m_GameObject.RefreshActive();
		}

		// Moves this under the parent, keeping its local values; announces nothing.
		internal void AttachTo(Transform parent)
		{
			if ((object)m_Parent != null)
				m_Parent.m_Children.RemoveAll(child => ReferenceEquals(child, this));
			m_Parent = parent;
			if ((object)parent != null)
				parent.m_Children.Add(this);
		}

		static Vector3 Divide(Vector3 value, Vector3 by)
		{
			return new Vector3(
				by.x != 0f ? value.x / by.x : value.x,
				by.y != 0f ? value.y / by.y : value.y,
				by.z != 0f ? value.z / by.z : value.z);
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		// True for this transform itself and for any transform below parent.
		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; (object)t != null; t = t.m_Parent)
				if (ReferenceEquals(t, parent))
					return true;
			return false;
		}

		// A child by name, or a descendant by a path such as "Menu/FrontPage/Button_0"; inactive ones too.
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.m_Children)
				{
					if (child.m_GameObject.m_Name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
					return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		// Over a copy of the children, so the loop may move or destroy them.
		public IEnumerator GetEnumerator()
		{
			// Unlike Unity, whose enumerator asks for the child at the next index on each step, a
			// child moved out or destroyed during the loop does not shift which children are
			// visited.
			return m_Children.ToArray().GetEnumerator();
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		// The scale in the world, taken as the product of the scales up the chain.
		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return (object)m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 inParent = m_LocalRotation * Vector3.Scale(position, m_LocalScale) + m_LocalPosition;
			return (object)m_Parent == null ? inParent : m_Parent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 inParent = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition), m_LocalScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion turn = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * turn;
			else
				rotation = turn * rotation;
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(direction, worldUp);
		}
	}
}
