using System;

/// <summary>
/// アチーブメントモデル.
/// </summary>
[Serializable]
public class AchievementDetailModel
{

	/// <summary>
	/// データベースのユーザーアチーブメントID
	/// </summary>
	public int m_ID;

	// 名前
	public string m_Name;

	/// <summary>
	/// 現在の達成率(数値)
	/// </summary>
	public long m_Count;    			
	
	/// <summary>
	/// 達成するために必要な数値
	/// </summary>
	public long m_TargetCount;
	
	/// <summary>
	/// 達成済みかどうか
	/// </summary>
	public bool m_HasUnlocked;				
}
