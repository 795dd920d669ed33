using System;
using UnityEngine;

/// <summary>
/// The achievements: their name in the save data, the platform's achievement id, the list id the
/// server pays the reward by, whether the platform can unlock it, and the count that completes it.
/// </summary>
public class AchievementList : DataClassBase
{
	[SerializeField]
	private InnerClass[] m_Param = new InnerClass[0];
	public InnerClass[] Param
	{
		get { return m_Param; }
	}

	[Serializable]
	public class InnerClass
	{
		[SerializeField]
		private int m_ID = 0;
		public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		[SerializeField]
		private string m_AchievementName = string.Empty;
		public string AchievementName
		{
			get { return m_AchievementName; }
			set { m_AchievementName = value; }
		}

		[SerializeField]
		private string m_AchievementID = string.Empty;
		public string AchievementID
		{
			get { return m_AchievementID; }
			set { m_AchievementID = value; }
		}

		[SerializeField]
		private bool m_IsSupportsUnlock = false;
		public bool IsSupportsUnlock
		{
			get { return m_IsSupportsUnlock; }
			set { m_IsSupportsUnlock = value; }
		}

		[SerializeField]
		private int m_Count = 0;
		public int Count
		{
			get { return m_Count; }
			set { m_Count = value; }
		}
	}
}
