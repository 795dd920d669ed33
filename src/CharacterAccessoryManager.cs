using System;
using System.Collections.Generic;
using DynamicAtlas;
using UnityEngine;

/// <summary>
/// The outfits a cat wears: copies of the outfit pieces put on the cat's sprites, their sprite
/// loading, and the worn outfits' ids for the save.
/// </summary>
public class CharacterAccessoryManager : MonoBehaviour
{
	/// <summary>A piece put on the cat, with the piece and outfit it was copied from.</summary>
	private class Worn
	{
		public Accessory instance;
		public Accessory source;
		public WearAccessoryInfo info;
	}

	/// <summary>Every piece put on a cat, so that copying it to another cat copies its outfit too.</summary>
	private static Dictionary<Accessory, Worn> sWornByInstance = new Dictionary<Accessory, Worn>();

	private List<Worn> m_Worn = new List<Worn>();
	private ResourceLoader.PRIORITY m_Priority = ResourceLoader.PRIORITY.CHARA;
	private bool m_WaitVisible;
	private List<Action> m_OnLoaded = new List<Action>();

	//-----------------------------------------------------------------------------------
	// Wearing
	//-----------------------------------------------------------------------------------
	/// <summary>Puts on the outfit of that name (its prefab is loaded by name); with unsetSamePart what it covers is taken off first.</summary>
	public void SetWearAccessory(string name, bool unsetSamePart = true, Action onLoaded = null)
	{
		var prefab = AccessoryResourceHolder.I.GetAccessoryResource(name);
		if (prefab == null)
		{
			return;
		}
		var info = prefab.GetComponent<WearAccessoryInfo>();
		if (info == null)
		{
			Debug.LogError(name + " is no outfit.");
			return;
		}
		if (unsetSamePart)
		{
			UnSetSamePart(info);
		}
		else if (IsWearing(info.name))
		{
			return;
		}
		SetAccessories(info.AccessoryList, false);
		if (onLoaded != null)
		{
			m_OnLoaded.Add(onLoaded);
		}
	}

	/// <summary>Puts a copy of each piece on the cat; with save the change is saved.</summary>
	public void SetAccessories(List<Accessory> accessories, bool save)
	{
		foreach (var accessory in accessories)
		{
			SetAccessory(accessory);
		}
		if (save)
		{
			AutoSave.SaveWhenNextFrame(true);
		}
	}

	/// <summary>Puts a copy of the piece (of an outfit prefab, or worn by another cat) on this cat.</summary>
	public void SetAccessory(Accessory accessory)
	{
		if (accessory == null)
		{
			return;
		}
		var source = accessory;
		var info = accessory.GetComponentInParent<WearAccessoryInfo>();
		Worn copied;
		if (sWornByInstance.TryGetValue(accessory, out copied))
		{
			source = copied.source;
			info = copied.info;
		}
		foreach (var worn in m_Worn)
		{
			if (worn.source == source)
			{
				return;
			}
		}
		var instance = UnityEngine.Object.Instantiate(source) as Accessory;
		instance.name = source.name;
		var entry = new Worn();
		entry.instance = instance;
		entry.source = source;
		entry.info = info;
		m_Worn.Add(entry);
		sWornByInstance[instance] = entry;
		AttachAccessory(instance, null);
		instance.transform.localPosition = source.transform.localPosition;
		instance.transform.localRotation = source.transform.localRotation;
		instance.transform.localScale = source.transform.localScale;
		_SetVisible(instance, false);
		_Load(instance);
		m_WaitVisible = true;
	}

	/// <summary>Puts the piece on the sprite given, or on its own sprite when target is null.</summary>
	public void AttachAccessory(Accessory accessory, Transform target)
	{
		if (target == null)
		{
			target = _FindChild(transform, accessory.parentName);
			if (target == null)
			{
				target = transform;
			}
		}
		if (accessory.transform.parent != target)
		{
			Vector3 position = accessory.transform.localPosition;
			accessory.transform.parent = target;
			accessory.transform.localPosition = position;
		}
	}

	public void UnsetAccessory(string name)
	{
		_Remove(worn => worn.info != null && worn.info.name == name);
	}

	/// <summary>Takes off every outfit that covers a place the given one covers.</summary>
	public void UnSetSamePart(WearAccessoryInfo info)
	{
		if (info == null)
		{
			return;
		}
		var part = info.Part;
		var infos = GetWearAccessoryInfos();
		foreach (var wear in infos)
		{
			if ((wear.Part & part) != 0 || wear.name == info.name)
			{
				UnsetAccessory(wear.name);
			}
		}
	}

	public void UnSetAccessoryAll()
	{
		_Remove(worn => true);
	}

	public bool IsWearing(string name)
	{
		foreach (var worn in m_Worn)
		{
			if (worn.info != null && worn.info.name == name)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>True when the cat wears anything that can be taken off.</summary>
	public bool CanUnset()
	{
		return m_Worn.Count > 0;
	}

	/// <summary>The pieces on the cat.</summary>
	public List<Accessory> GetAccessoryList()
	{
		var list = new List<Accessory>();
		foreach (var worn in m_Worn)
		{
			list.Add(worn.instance);
		}
		return list;
	}

	/// <summary>The outfit pieces the cat's pieces were copied from.</summary>
	public List<Accessory> GetAccessoryPrefabList()
	{
		var list = new List<Accessory>();
		foreach (var worn in m_Worn)
		{
			list.Add(worn.source);
		}
		return list;
	}

	public List<WearAccessoryInfo> GetWearAccessoryInfos()
	{
		var list = new List<WearAccessoryInfo>();
		foreach (var worn in m_Worn)
		{
			if (worn.info != null && !list.Contains(worn.info))
			{
				list.Add(worn.info);
			}
		}
		return list;
	}

	/// <summary>The worn outfits as saved: item ids counted from the first accessory item.</summary>
	public int[] GetWearAccessoryInfoIds()
	{
		var ids = new List<int>();
		foreach (var info in GetWearAccessoryInfos())
		{
			int id = (int)info.ToItemList();
			if (id >= AccessoryUtil.BEGIN_ITEM_ID)
			{
				ids.Add(id - AccessoryUtil.BEGIN_ITEM_ID);
			}
		}
		return ids.ToArray();
	}

	//-----------------------------------------------------------------------------------
	// Loading
	//-----------------------------------------------------------------------------------
	/// <summary>Loads the sprites of the pieces worn at the part (every piece for NONE); they show once loaded.</summary>
	public void ReqLoad(AccessoryPart part)
	{
		foreach (var worn in m_Worn)
		{
			if (_IsPart(worn.instance, part))
			{
				_Load(worn.instance);
			}
		}
		m_WaitVisible = true;
	}

	public void StartLoad()
	{
		ReqLoad(AccessoryPart.NONE);
	}

	public void CancelLoad()
	{
		foreach (var worn in m_Worn)
		{
			foreach (var sprite in worn.instance.GetComponentsInChildren<exSprite>(true))
			{
				sprite.CancelLoad();
			}
		}
	}

	/// <summary>Lets the sprites go: loads are cancelled and the pieces hidden until StartLoad.</summary>
	public void Reset()
	{
		CancelLoad();
		m_WaitVisible = false;
		foreach (var worn in m_Worn)
		{
			_SetVisible(worn.instance, false);
		}
	}

	public void SetPriority(ResourceLoader.PRIORITY priority)
	{
		m_Priority = priority;
		foreach (var worn in m_Worn)
		{
			foreach (var sprite in worn.instance.GetComponentsInChildren<exSprite>(true))
			{
				sprite.SetDynamicSpritePriority(priority);
			}
		}
	}

	/// <summary>True when the sprites of the pieces at the part (all for NONE) have loaded.</summary>
	public bool IsLoadComplete(out bool isSuccess, AccessoryPart part = AccessoryPart.NONE)
	{
		isSuccess = true;
		foreach (var worn in m_Worn)
		{
			if (!_IsPart(worn.instance, part))
			{
				continue;
			}
			foreach (var sprite in worn.instance.GetComponentsInChildren<exSprite>(true))
			{
				if (!sprite.IsLoadComplete())
				{
					isSuccess = false;
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>Shows the pieces whose sprites have loaded.</summary>
	public void ReqVisible()
	{
		foreach (var worn in m_Worn)
		{
			bool loaded = true;
			foreach (var sprite in worn.instance.GetComponentsInChildren<exSprite>(true))
			{
				loaded &= sprite.IsLoadComplete();
			}
			if (loaded)
			{
				_SetVisible(worn.instance, true);
			}
		}
	}

	private void OnDestroy()
	{
		foreach (var worn in m_Worn)
		{
			sWornByInstance.Remove(worn.instance);
		}
	}

	private void Update()
	{
		if (!m_WaitVisible)
		{
			return;
		}
		bool success;
		if (!IsLoadComplete(out success))
		{
			return;
		}
		m_WaitVisible = false;
		ReqVisible();
		var anime = GetComponentInChildren<CharacterAnimeManager>();
		if (anime != null)
		{
			anime.SyncAccessoryAnime(true);
		}
		var onLoaded = m_OnLoaded.ToArray();
		m_OnLoaded.Clear();
		foreach (var action in onLoaded)
		{
			action();
		}
	}

	//-----------------------------------------------------------------------------------
	// Private
	//-----------------------------------------------------------------------------------
	private void _Remove(Predicate<Worn> match)
	{
		var removed = m_Worn.FindAll(match);
		foreach (var worn in removed)
		{
			m_Worn.Remove(worn);
			sWornByInstance.Remove(worn.instance);
			if (worn.instance != null)
			{
				UnityEngine.Object.Destroy(worn.instance.gameObject);
			}
		}
	}

	private void _Load(Accessory accessory)
	{
		foreach (var sprite in accessory.GetComponentsInChildren<exSprite>(true))
		{
			sprite.LoadDynamicSprite(m_Priority);
		}
	}

	private static bool _IsPart(Accessory accessory, AccessoryPart part)
	{
		return part == AccessoryPart.NONE || (accessory.part & part) != 0;
	}

	private static void _SetVisible(Accessory accessory, bool visible)
	{
		foreach (var renderer in accessory.GetComponentsInChildren<Renderer>(true))
		{
			renderer.enabled = visible;
		}
	}

	private static Transform _FindChild(Transform root, string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		foreach (Transform child in root)
		{
			if (child.name == name)
			{
				return child;
			}
			var found = _FindChild(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
