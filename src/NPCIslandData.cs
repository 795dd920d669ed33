using UnityEngine;

/// <summary>
/// NPCIsland固有データ
/// </summary>
public class NPCIslandData {

	/// <summary>
	/// 保存用データ
	/// </summary>
	public static string[] SaveDatas = new string[]{string.Empty};
}
