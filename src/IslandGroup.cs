using UnityEngine;

/// <summary>
/// アイランドシーンでの島配置情報
/// </summary>
public class IslandGroup : MonoBehaviour
{
	/// <summary>
	/// 島を配置する座標配列。
	/// 自分用の配置も追加。
	/// </summary>
	public Vector2[] positions;

	/// <summary>
	/// ローカル座標を返す。
	/// </summary>
	/// <param name="i">インデックス</param>
	public Vector2 GetPosition(int i)
	{
		// The position is offset by the group's own local position, so moving a group moves its
		// whole layout.
		return positions [i] + (Vector2)transform.localPosition;
	}
}
