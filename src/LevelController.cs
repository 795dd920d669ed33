/*
 * Defines a read-only level table that Unity fills from serialized data. Each entry carries an
 * experience threshold and six fixed item-and-count slots, reachable only through getters.
 */
using System;
using UnityEngine;

/// <summary>
/// Level table: per level, the experience needed to pass it, and the items (up to six) that the
/// level unlocks and how many of each it gives. Param is indexed by level.
/// </summary>
public class LevelController : DataClassBase
{
	/// <summary>
	/// Unity's serializer fills this from the asset. If nothing is assigned it stays null, so Param
	/// then returns null and callers indexing by level must allow for that.
	/// </summary>
	[SerializeField]
	private InnerClass[] m_Param = null;

	/// <summary>
	/// Returns the stored array itself, not a copy, so replacing an element through it changes the
	/// table for every reader.
	/// </summary>
	public InnerClass[] Param
	{
		get { return m_Param; }
	}

	/// <summary>
	/// Unity serializes the entries inside m_Param only because this class is marked
	/// [Serializable].
	/// </summary>
	[Serializable]
	public class InnerClass
	{
		[SerializeField]
		private int m_NextLevelExperience = 0;

		/// <summary>
		/// The six slots are separate field pairs rather than an array. A slot the data leaves
		/// unset keeps ItemList.NONE and a count of 0.
		/// </summary>
		[SerializeField]
		private ItemList m_LevelUnLockItem_0 = ItemList.NONE;
		[SerializeField]
		private int m_LevelUnLockItemCount_0 = 0;

		[SerializeField]
		private ItemList m_LevelUnLockItem_1 = ItemList.NONE;
		[SerializeField]
		private int m_LevelUnLockItemCount_1 = 0;

		[SerializeField]
		private ItemList m_LevelUnLockItem_2 = ItemList.NONE;
		[SerializeField]
		private int m_LevelUnLockItemCount_2 = 0;

		[SerializeField]
		private ItemList m_LevelUnLockItem_3 = ItemList.NONE;
		[SerializeField]
		private int m_LevelUnLockItemCount_3 = 0;

		[SerializeField]
		private ItemList m_LevelUnLockItem_4 = ItemList.NONE;
		[SerializeField]
		private int m_LevelUnLockItemCount_4 = 0;

		[SerializeField]
		private ItemList m_LevelUnLockItem_5 = ItemList.NONE;
		[SerializeField]
		private int m_LevelUnLockItemCount_5 = 0;

		public int NextLevelExperience
		{
			get { return m_NextLevelExperience; }
		}

		public ItemList LevelUnLockItem_0
		{
			get { return m_LevelUnLockItem_0; }
		}

		public int LevelUnLockItemCount_0
		{
			get { return m_LevelUnLockItemCount_0; }
		}

		public ItemList LevelUnLockItem_1
		{
			get { return m_LevelUnLockItem_1; }
		}

		public int LevelUnLockItemCount_1
		{
			get { return m_LevelUnLockItemCount_1; }
		}

		public ItemList LevelUnLockItem_2
		{
			get { return m_LevelUnLockItem_2; }
		}

		public int LevelUnLockItemCount_2
		{
			get { return m_LevelUnLockItemCount_2; }
		}

		public ItemList LevelUnLockItem_3
		{
			get { return m_LevelUnLockItem_3; }
		}

		public int LevelUnLockItemCount_3
		{
			get { return m_LevelUnLockItemCount_3; }
		}

		public ItemList LevelUnLockItem_4
		{
			get { return m_LevelUnLockItem_4; }
		}

		public int LevelUnLockItemCount_4
		{
			get { return m_LevelUnLockItemCount_4; }
		}

		public ItemList LevelUnLockItem_5
		{
			get { return m_LevelUnLockItem_5; }
		}

		public int LevelUnLockItemCount_5
		{
			get { return m_LevelUnLockItemCount_5; }
		}
	}
}
