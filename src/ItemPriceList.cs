/*
 * Holds serialized price rows keyed by ObjectId and ObjectName. Each row carries int arrays for
 * coin, ruby, second coin, second ruby and event currency prices, alongside EnablePhasePrice and
 * EnablePriceCount. The class does no lookup or calculation itself.
 */
using System;
using UnityEngine;

public class ItemPriceList : DataClassBase
{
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
		private int m_ObjectId = 0;
		public int ObjectId
		{
			get { return m_ObjectId; }
			set { m_ObjectId = value; }
		}

		[SerializeField]
		private ItemList m_ObjectName;
		public ItemList ObjectName
		{
			get { return m_ObjectName; }
			set { m_ObjectName = value; }
		}

		[SerializeField]
		private bool m_EnablePhasePrice = false;
		public bool EnablePhasePrice
		{
			get { return m_EnablePhasePrice; }
			set { m_EnablePhasePrice = value; }
		}

		[SerializeField]
		private int m_EnablePriceCount = 0;
		public int EnablePriceCount
		{
			get { return m_EnablePriceCount; }
			set { m_EnablePriceCount = value; }
		}

		/// <summary>
		/// Each price array defaults to null and keeps whatever length the serialized data gives
		/// it. Nothing here checks the arrays against EnablePriceCount or against each other.
		/// </summary>
		[SerializeField]
		private int[] m_Coin = null;
		public int[] Coin
		{
			get { return m_Coin; }
			set { m_Coin = value; }
		}

		[SerializeField]
		private int[] m_Ruby = null;
		public int[] Ruby
		{
			get { return m_Ruby; }
			set { m_Ruby = value; }
		}

		[SerializeField]
		private int[] m_secondCoin = null;
		public int[] SecondCoin
		{
			get { return m_secondCoin; }
			set { m_secondCoin = value; }
		}

		[SerializeField]
		private int[] m_secondRuby = null;
		public int[] SecondRuby
		{
			get { return m_secondRuby; }
			set { m_secondRuby = value; }
		}

		[SerializeField]
		private int[] m_EventCurrency = null;
		public int[] EventCurrency
		{
			get { return m_EventCurrency; }
			set { m_EventCurrency = value; }
		}
	}
}
