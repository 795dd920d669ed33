/*
 * A lazily created single instance that caches prefabs loaded by Resources path. Each name is
 * loaded once, and later requests return the same cached object.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccessoryResourceHolder
{
	private static AccessoryResourceHolder sInstance;
	
	private Dictionary<string, GameObject> m_LoadedGameObject = new Dictionary<string, GameObject>();
	
	private AccessoryResourceHolder(){}
	
	public static AccessoryResourceHolder I
	{
		get
		{
			if(sInstance == null)
			{
				sInstance = new AccessoryResourceHolder();
			}
			
			return sInstance;
		}
	}
	
	public GameObject GetAccessoryResource(string name)
	{
		GameObject ret = null;
		
		if(m_LoadedGameObject.ContainsKey(name))
		{
			Debug.Log("@@@ Get " + name);
			ret = m_LoadedGameObject[name];
		}
		else
		{
			ret = Resources.Load<GameObject>(name);
			
			// A failed load is logged and not cached, so a later request for the same name calls
			// Resources.Load again.
			if(ret == null)
			{
				Debug.LogError(name + " prefab isn't found.");
				return ret;
			}
			
			m_LoadedGameObject.Add(name, ret);
		}
		
		return ret;
	}
}
