/*
 * Holds decoration shop rows. Each row pairs prefab and sprite names and two text keys with a
 * Price, an IsRubby flag and a TimeMin value. There is no lookup or logic, only serialized fields
 * with get/set accessors.
 */
using System;
using UnityEngine;

public class IslandDecoShopList : DataClassBase
{	
	/// <summary>
	/// Stays null until serialized data fills it, so Param can return null.
	/// </summary>
	[SerializeField]
	private InnerClass[] m_Param = null;
	public InnerClass[] Param
	{
		get { return m_Param; }
	}

	[Serializable]
	public class InnerClass
	{
		[SerializeField]
		private string m_DecoPrefabName = string.Empty;
		public string DecoPrefabName
		{
			get { return m_DecoPrefabName; }
			set { m_DecoPrefabName = value; }
		}

		[SerializeField]
		private string m_DecoSpriteName = string.Empty;
		public string DecoSpriteName
		{
			get { return m_DecoSpriteName; }
			set { m_DecoSpriteName = value; }
		}

		[SerializeField]
		private string m_NameKey = string.Empty;
		public string NameKey
		{
			get { return m_NameKey; }
			set { m_NameKey = value; }
		}

		[SerializeField]
		private string m_DescriptionKey = string.Empty;
		public string DescriptionKey
		{
			get { return m_DescriptionKey; }
			set { m_DescriptionKey = value; }
		}

		[SerializeField]
		private int m_Price = 0;
		public int Price
		{
			get { return m_Price; }
			set { m_Price = value; }
		}

		[SerializeField]
		private bool m_IsRubby = false;
		public bool IsRubby
		{
			get { return m_IsRubby; }
			set { m_IsRubby = value; }
		}

		[SerializeField]
		private int m_TimeMin = 0;
		public int TimeMin
		{
			get { return m_TimeMin; }
			set { m_TimeMin = value; }
		}
	}
}
