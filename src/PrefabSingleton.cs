/*
 * Spawns one instance per prefab through a static cache, recreating it once destroyed, then
 * destroys the placeholder object carrying this component.
 */
using UnityEngine;

using System.Collections.Generic;

public class PrefabSingleton : MonoBehaviour
{
	[SerializeField]
	private GameObject prefab;

	private static Dictionary<GameObject, GameObject> alreadyInstantiate = new Dictionary<GameObject, GameObject>();

	private GameObject _Create()
	{
		GameObject gameObject = Object.Instantiate(prefab) as GameObject;
		gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
		return gameObject;
	}
	
	private void Awake()
	{
		GameObject gameObject;
		if (!alreadyInstantiate.TryGetValue(prefab, out gameObject))
		{
			alreadyInstantiate.Add(prefab, _Create());
		}
		else
		{
			// Unity's overloaded equality reports a destroyed instance as null, so a dead entry is
			// replaced.
			if (gameObject == null)
				alreadyInstantiate[prefab] = _Create();
		}
		Object.Destroy(base.gameObject);
	}
}
