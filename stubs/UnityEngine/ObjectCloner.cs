// Stand-in for Unity's engine API: Instantiate's copying. A game object is copied with its children
// and every component; references into the copied tree point at the copies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		internal static Object Clone(Object original)
		{
			if (!Object.IsAlive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
			if ((object)source == null)
			{
				var copy = (Object)SerializedFields.Create(original.GetType());
				map[original] = copy;
				SerializedFields.Copy(original, copy, map);
				copy.m_Name = original.m_Name + "(Clone)";
				(copy as ScriptableObject)?.Wake();
				return copy;
			}

			GameObject root = CopyTree(source, null, map);
			root.m_Name = source.m_Name + "(Clone)";
			root.m_Transform.localPosition = source.m_Transform.position;
			root.m_Transform.localRotation = source.m_Transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					SerializedFields.Copy(pair.Key, pair.Value, map);
			// Only now, with every field in place, do the copies wake.
			root.SetInScene(true);
			root.RefreshActive();
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = GameObject.CreateOffScene(source.m_Name);
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			Transform from = source.m_Transform;
			Transform to = copy.m_Transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			to.AttachTo(parent);
			map[source] = copy;
			map[from] = to;
			foreach (Component component in source.m_Components)
			{
				if (component is Transform || !Object.IsAlive(component))
					continue;
				Component added = copy.Attach(component.GetType());
				if (component is Behaviour behaviour)
					((Behaviour)added).m_Enabled = behaviour.m_Enabled;
				map[component] = added;
			}
			foreach (Transform child in source.m_Transform.m_Children)
				CopyTree(child.m_GameObject, to, map);
			return copy;
		}
	}
}
