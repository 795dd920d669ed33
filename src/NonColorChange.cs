using UnityEngine;

/// <summary>
/// 色合い変更しないスプライト用スクリプト
/// </summary>
public class NonColorChange :MonoBehaviour {
	/// <summary>
	/// White by default, so the sprite looks unchanged when nothing else is set.
	/// </summary>
	public Color m_DefaultColor = Color.white;
}
