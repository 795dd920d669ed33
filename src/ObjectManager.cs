using System;
using System.Collections.Generic;
using UnityEngine;
using DynamicAtlas;

/// <summary>
/// An object placed on the island's grid: which item it is, the cell its footprint hangs from
/// (m_Coord, the footprint's front cell; MapController.m_GridOffsets gives the rest), whether it
/// is turned, and whether it stands fixed on the map and has its sprites loaded.
/// </summary>
public class ObjectManager : MonoBehaviour
{
	/// <summary>The object the player is placing now (TouchController keeps it).</summary>
	public static ObjectManager m_MovingObject = null;

	public ItemList m_Item = ItemList.NONE;
	/// <summary>The type written into the map cells; the item id, -1 until known.</summary>
	public int m_ObjectType = -1;
	/// <summary>Cells the footprint covers: 1, 4, 9 or 16 (0 takes the item table's).</summary>
	public int m_SideDiamond = 0;
	public Vector2Int m_Coord = Vector2Int.minValue;
	/// <summary>Where the object stood before it was picked up; minValue when it had no place.</summary>
	public Vector2Int m_OldCoord = Vector2Int.minValue;
	public List<exSprite> m_ObjectAllSprite = new List<exSprite>();

	private bool m_TurnFlag = false;
	private bool m_OnMap = false;
	private bool m_BuySelectFlag = false;
	private bool m_SpriteLoading = false;
	private bool m_SpriteLoaded = false;
	private Action m_OnSpriteLoaded = null;

	public bool TurnFlag
	{
		get { return m_TurnFlag; }
	}

	void Awake()
	{
		ResolveItem();
	}

	void Update()
	{
		if (m_SpriteLoading)
		{
			CheckSpriteLoad();
		}
	}

	/// <summary>Item and type from the object's name when the prefab does not give them.</summary>
	private void ResolveItem()
	{
		if (m_Item == ItemList.NONE)
		{
			string itemName = name.Replace("(Clone)", string.Empty);
			if (Enum.IsDefined(typeof(ItemList), itemName))
			{
				m_Item = (ItemList)Enum.Parse(typeof(ItemList), itemName);
			}
		}
		if (m_ObjectType == -1 && m_Item != ItemList.NONE)
		{
			m_ObjectType = (int)m_Item;
		}
	}

	/// <summary>The side of the square footprint in cells.</summary>
	public int EdgeLength()
	{
		int side = m_SideDiamond;
		if (side <= 0)
		{
			ResolveItem();
			if (m_Item != ItemList.NONE && GameController.sInstance != null)
			{
				side = GameController.GetDiamondSide(m_Item);
			}
		}
		int edge = 1;
		while (edge * edge < side)
		{
			edge++;
		}
		return edge;
	}

	/// <summary>The middle of the footprint (z follows y as characters do).</summary>
	public Vector3 GetCenter()
	{
		Vector3 p = transform.localPosition;
		if (MapController.sInstance != null && MapController.sInstance.Inside(m_Coord))
		{
			p = MapController.sInstance.GetPositionByCoord(m_Coord);
		}
		p.y += EdgeLength() - 1;
		p.z = p.y;
		return p;
	}

	/// <summary>Placed on the map and not being moved, stored or removed.</summary>
	public bool IsFixed()
	{
		return m_OnMap && m_MovingObject != this;
	}

	/// <summary>Fixed on the map with its sprites loaded.</summary>
	public bool IsReady()
	{
		return IsFixed() && m_SpriteLoaded;
	}

	public void SetOnMap(Vector2Int coord)
	{
		SetOnMap(coord, m_ObjectType);
	}

	/// <summary>Stands the object on the cell coord as objectType and writes its footprint into the map.</summary>
	public void SetOnMap(Vector2Int coord, int objectType)
	{
		ResolveItem();
		if (objectType >= 0)
		{
			m_ObjectType = objectType;
			m_Item = (ItemList)objectType;
		}
		if (m_OldCoord != Vector2Int.minValue)
		{
			TurnList().Remove(m_OldCoord);
		}
		m_Coord = coord;
		MapController map = MapController.sInstance;
		Vector3 point = map.GetMapGrid(coord).m_MapPoint;
		// As the purchase places objects: one unit up, and lower rows drawn in front.
		transform.localPosition = new Vector3(point.x, point.y - 1, point.y - 10);
		map.SetObjectType(coord, EdgeLength(), m_ObjectType, this);
		if (GetComponent<RockManager>() == null && GetComponent<ObstacleTreeManager>() == null && GetComponent<DecoPartTile>() == null)
		{
			// The cells were free, so the rocks and trees first placed there are gone for good.
			for (int x = 0; x < EdgeLength(); x++)
			{
				for (int y = 0; y < EdgeLength(); y++)
				{
					MapDefaultTypes.Forget(coord + new Vector2Int(-x, y));
				}
			}
		}
		m_OnMap = true;
		m_BuySelectFlag = false;
		if (m_TurnFlag && !TurnList().Contains(coord))
		{
			TurnList().Add(coord);
		}
	}

	/// <summary>Mirrors the object; the turn of a fixed object is kept for the save (one being
	/// placed has it kept when it is set down).</summary>
	public void ObjectTurn()
	{
		m_TurnFlag = !m_TurnFlag;
		Vector3 scale = transform.localScale;
		scale.x = -scale.x;
		transform.localScale = scale;
		if (!IsFixed())
		{
			return;
		}
		List<Vector2Int> list = TurnList();
		if (m_TurnFlag)
		{
			if (!list.Contains(m_Coord))
			{
				list.Add(m_Coord);
			}
		}
		else
		{
			list.Remove(m_Coord);
		}
	}

	private List<Vector2Int> TurnList()
	{
		return (GetComponent<DecoPartTile>() != null) ? PlayerController.GetTurnTileCoord() : PlayerController.GetTurnObjectMapId();
	}

	/// <summary>The object comes from the box to be placed again.</summary>
	public void SetBuySelectFlag()
	{
		m_BuySelectFlag = true;
	}

	public bool GetBuySelectFlag()
	{
		return m_BuySelectFlag;
	}

	/// <summary>
	/// Loads the sprites of the object and its children; onLoaded runs once all are in.
	/// </summary>
	public void SpriteLoad(MapController.AREA area, Action onLoaded = null)
	{
		m_ObjectAllSprite = new List<exSprite>(GetComponentsInChildren<exSprite>(true));
		ResourceLoader.PRIORITY priority = (area == MapController.AREA.NONE) ? ResourceLoader.PRIORITY.NORMAL : ResourceLoader.PRIORITY.LOW;
		foreach (exSprite sprite in m_ObjectAllSprite)
		{
			if (sprite != null && !sprite.IsLoadComplete())
			{
				sprite.LoadDynamicSprite(priority);
			}
		}
		m_OnSpriteLoaded = onLoaded;
		m_SpriteLoaded = false;
		m_SpriteLoading = true;
		CheckSpriteLoad();
	}

	private void CheckSpriteLoad()
	{
		foreach (exSprite sprite in m_ObjectAllSprite)
		{
			if (sprite != null && !sprite.IsLoadComplete())
			{
				return;
			}
		}
		m_SpriteLoading = false;
		m_SpriteLoaded = true;
		Action onLoaded = m_OnSpriteLoaded;
		m_OnSpriteLoaded = null;
		if (onLoaded != null)
		{
			onLoaded();
		}
	}

	/// <summary>Drops a sprite load still waiting.</summary>
	public void ReqDistanceCancel()
	{
		if (!m_SpriteLoading)
		{
			return;
		}
		foreach (exSprite sprite in m_ObjectAllSprite)
		{
			if (sprite != null && !sprite.IsLoadComplete())
			{
				sprite.CancelLoad();
			}
		}
		m_SpriteLoading = false;
		m_OnSpriteLoaded = null;
	}

	/// <summary>The object being placed goes into the box: it no longer stands anywhere.</summary>
	public void ObjectPutAway()
	{
		TurnList().Remove(m_OldCoord);
		if (IsFixed())
		{
			MapController.sInstance.SetObjectType(m_Coord, EdgeLength(), -1, this);
			TurnList().Remove(m_Coord);
		}
		m_OnMap = false;
		m_OldCoord = Vector2Int.minValue;
	}

	/// <summary>Takes the object off the map and away.</summary>
	public void Destroy()
	{
		if (IsFixed())
		{
			MapController.sInstance.SetObjectType(m_Coord, EdgeLength(), -1, this);
			if (m_TurnFlag)
			{
				TurnList().Remove(m_Coord);
			}
		}
		m_OnMap = false;
		if (m_MovingObject == this)
		{
			m_MovingObject = null;
			if (TouchController.sInstance != null)
			{
				TouchController.sInstance.SetMovingObject(null);
			}
		}
		GameController.ObjectList.Remove(this);
		transform.parent = null;
		Destroy(gameObject);
	}
}
