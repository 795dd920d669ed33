/*
 * Builds one hidden box per barn or silo entry in GameController's item list, one entry per frame,
 * and lays the boxes out in a three-column grid. Update drives CreateShutterItem, which walks the
 * list through m_offsetNumber and calls SetInnerShutter when a flagged call adds a box or the list
 * runs out. SetInnerShutter refreshes each box and then SortBoxes orders them, toggles the sort
 * frames, sets the scroll limit and places the shelf background. SetStepSort must run first for
 * its stored dictionaries to take effect.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ShutterNormalManager : MonoBehaviour
{

	//===============================
	//			シングルトン
	//===============================
	public static ShutterNormalManager sInstance;

	//===============================
	//			パブリック変数
	//===============================
	public GameObject m_ShutterBoxPrefab;
	public Transform m_ItemListObject;
	public Transform m_ShutterTanaBg;
	public GameObject m_ShutterTanaHeader;

	//===============================
	//			プライベート変数
	//===============================
	[SerializeField]
	GameObject m_itemBaseObj;

	/// <summary>
	/// Parent for every instantiated box; m_itemBaseObj is the template cloned for each one.
	/// </summary>
	[SerializeField]
	Transform m_itemListRoot;
	
	/// <summary>
	/// List order is the grid order; SortBoxes rewrites it before placing boxes.
	/// </summary>
	List<ShutterNormalBoxManager>	m_Boxes						= new List<ShutterNormalBoxManager>();

	bool							m_isStepSort;
	Dictionary<ItemList, int>		m_firstSortItems;
	Dictionary<ItemList, int>		m_secondSortItems;

	/// <summary>
	/// Index of the next unread entry in the item list, advanced for skipped entries too.
	/// </summary>
	int m_offsetNumber;
	int m_updateCount;

	void Awake()
	{
		// シングルトン
		sInstance = this;
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (GameController.sInstance.m_ItemList.Param.Length == m_offsetNumber - 1
			|| m_updateCount >= 1)
		{
			// m_updateCount alternates 0, 1, 0, so every second frame passes true and may trigger
			// a relayout.
			CreateShutterItem(1, true);
			m_updateCount = 0;
		}
		else
		{
			CreateShutterItem(1, false);
			m_updateCount++;
		}
	}
	
	public void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		}
	}

	/// <summary>
	/// Items are only read while m_offsetNumber is below the list length; once it reaches the end,
	/// later calls return before any relayout.
	/// </summary>
	void CreateShutterItem(int count, bool isSet)
	{
		if (GameController.sInstance.m_ItemList.Param.Length <= m_offsetNumber)
		{
			return;
		}
		bool isCompleted = false;
		var parentTransform = m_itemListRoot;
		ShutterNormalBoxManager box = null;
		
		for (var i = 0; i < count; i++)
		{
			if (GameController.sInstance.m_ItemList.Param.Length <= m_offsetNumber)
			{
				break;
			}
			var item = GameController.sInstance.m_ItemList.Param[m_offsetNumber];
			m_offsetNumber++;
			if (item.IsBarnItem == false && item.IsSiloItem == false)
			{
				continue;
			}

			// Entries sharing an ObjectName reuse the first box, so no duplicate boxes are
			// created.
			if (m_Boxes.Any(c => c.m_ItemName == item.ObjectName) == false)
			{
				var tmpBoxObj = Instantiate(m_itemBaseObj);
				tmpBoxObj.transform.parent = parentTransform;
				box = tmpBoxObj.GetComponent<ShutterNormalBoxManager>();
				box.m_Count = 0;
				box.m_ItemName = item.ObjectName;
				tmpBoxObj.name = item.ObjectName.ToString();
				tmpBoxObj.gameObject.SetActive(false);
				m_Boxes.Add(box);
				// A relayout is requested only if this call created a box and isSet was true.
				isCompleted = isSet;
			}
		}

		// Reading the last entry forces a final relayout regardless of isSet.
		if (GameController.sInstance.m_ItemList.Param.Length <= m_offsetNumber)
		{
			isCompleted = true;
		}
		if (isCompleted == true)
		{
			SetInnerShutter();
		}
	}

	public void SetStepSort(bool isEnable, Dictionary<ItemList, int> SortItems = null, Dictionary<ItemList, int> SecondSortItems = null)
	{
		m_isStepSort = isEnable;
		m_firstSortItems = SortItems;
		m_secondSortItems = SecondSortItems;
	}

	public void SetInnerShutter(Dictionary<ItemList, int> SortItems = null, Dictionary<ItemList, int> SecondSortItems = null)
	{
		// With step sort on, the stored dictionaries replace the arguments, even when they are
		// null.
		if (m_isStepSort == true)
		{
			SortItems = m_firstSortItems;
			SecondSortItems = m_secondSortItems;
		}

		foreach (var box in m_Boxes)
		{
			if (box != null)
			{
				box.SetSpriteScale();
				box.SetSpriteOffset();
				box.SetShutterBoxParam(SortItems, SecondSortItems);
			}
		}
		SortBoxes(SortItems, SecondSortItems);
	}

	public void UpdateShutterItem(ItemList _itemID)
	{
		// Refreshes only the matching boxes with no sort dictionaries and does not re-sort or
		// reposition them.
		var boxs = m_Boxes.Where(c => c.m_ItemName == _itemID);
		foreach (var box in boxs)
		{
			box.SetSpriteScale();
			box.SetSpriteOffset();
			box.SetShutterBoxParam(null, null);
		}
	}

	private void SortBoxes(Dictionary<ItemList, int> SortItems, Dictionary<ItemList, int> SecondSortItems)
	{
		if (SortItems != null)
		{
			//最低数アイテムに関係するBox一覧
			var mainSortedBoxes = new List<ShutterNormalBoxManager>();
			// Both groups are collected before sorting, so they keep the pre-sort list order when
			// moved to the front.
			var subSortBoxes = new List<ShutterNormalBoxManager>();
			foreach (var box in m_Boxes)
			{
				if (SortItems.ContainsKey(box.m_ItemName))
				{
					mainSortedBoxes.Add(box);
				}

				if (SecondSortItems != null && SecondSortItems.ContainsKey(box.m_ItemName))
				{
					subSortBoxes.Add(box);
				}
			}
			m_Boxes.Sort(new BoxesCompare());

			//最低数アイテムに関係するBox一覧を先頭に挿入してソート(副ソート)
			var tmpsb = new List<ShutterNormalBoxManager>();
			foreach (var box in m_Boxes)
			{
				if (subSortBoxes.Contains(box) == false)
				{
					tmpsb.Add(box);
				}
			}
			m_Boxes = tmpsb;
			// A box in both groups is removed here and placed again by the main pass, so it
			// appears once, in the main group.
			m_Boxes.InsertRange(0, subSortBoxes);

			//最低数アイテムに関係するBox一覧を先頭に挿入してソート(主ソート)
			var tmpmb = new List<ShutterNormalBoxManager>();
			foreach (var box in m_Boxes)
			{
				if (mainSortedBoxes.Contains(box) == false)
				{
					tmpmb.Add(box);
				}
			}
			m_Boxes = tmpmb;
			m_Boxes.InsertRange(0, mainSortedBoxes);
			for (int i = 0; i < ShutterParentManager.sInstance.m_SortFrames.Length; i++)
			{
				// Frame i shows only when at least i+1 main-priority boxes exist.
				ShutterParentManager.sInstance.m_SortFrames[i].gameObject.SetActive(mainSortedBoxes.Count > i);
			}

		}
		else
		{
			m_Boxes.Sort(new BoxesCompare());
			foreach (var frame in ShutterParentManager.sInstance.m_SortFrames)
			{
				frame.gameObject.SetActive(false);
			}
		}


		//シャッター上の枠にかかわるために、ソート後にシャッター状況を参照してセット
		if (ShutterParentManager.sInstance != null)
		{
			// Counts boxes holding items, plus every prioritised box even if empty.
			var validCount = (SortItems == null)
				? this.m_Boxes.Count(c => (int)c.m_Count > 0)
				: this.m_Boxes.Count(c => (int)c.m_Count > 0 || SortItems.ContainsKey(c.m_ItemName) || (SecondSortItems != null && SecondSortItems.ContainsKey(c.m_ItemName)));
			if (validCount > 0)
			{
				m_ShutterTanaHeader.SetActive(true);
				m_ShutterTanaBg.gameObject.SetActive(true);
				// Example: validCount 14 gives row 4 and remainder 2, so the limit is 146*(4-3)+40
				// = 186 and the background sits at y = 4*-145 = -580.
				var row = validCount / 3;
				if (validCount % 3 == 0)
				{
					ShutterParentManager.sInstance.SetLimit(146 * ((row <= 3) ? 0 : (row - 4)) + 40);
					m_ShutterTanaBg.localPosition = new Vector3(185, (row - 1) * -145, 6.9f);
				}
				else
				{
					ShutterParentManager.sInstance.SetLimit(146 * ((row <= 3) ? 1 : (row - 3)) + 40);
					m_ShutterTanaBg.localPosition = new Vector3(185, row * -145, 6.9f);
				}
				// Up to nine boxes fit without scrolling, and up to twelve need only 60; these
				// override the limit set above.
				if (validCount <= 9)
				{
					ShutterParentManager.sInstance.SetLimit(0);
				}
				else if (validCount <= 12)
				{
					ShutterParentManager.sInstance.SetLimit(60);
				}
			}
			else
			{
				m_ShutterTanaHeader.SetActive(false);
				m_ShutterTanaBg.gameObject.SetActive(false);
			}
		}

		//shutter上に補充があったときに行の識別が分からないので修正
		{
			var row = 0;
			// Box i goes to column i%3 at x = 185*column; e.g. i = 4 lands at (185, -145).
			for (int i = 0; i < m_Boxes.Count; i++)
			{
				var column = i % 3;
				m_Boxes[i].transform.localPosition = new Vector3(column * 185, row * -145, 6);
				if (column == 2)
				{
					row++;
				}
			}
		}
	}

	private class BoxesCompare : Comparer<ShutterNormalBoxManager>
	{
		/// <summary>
		/// Higher m_Count first; ties fall back to ascending ItemList value.
		/// </summary>
		public override int Compare(ShutterNormalBoxManager x, ShutterNormalBoxManager y)
		{
			if (x.m_Count != y.m_Count)
			{
				return y.m_Count - x.m_Count;
			}
			else
			{
				return x.m_ItemName - y.m_ItemName;
			}
		}
	}
}
