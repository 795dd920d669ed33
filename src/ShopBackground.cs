using UnityEngine;

/// <summary>
/// The shop's tiled background; it scrolls its texture along with the shelves.
/// </summary>
public class ShopBackground : MonoBehaviour
{
	private const string TEXTURE_NAME = "_MainTex";

	private Renderer m_Renderer;

	public void AddTextureOffset(Vector2 moveValue)
	{
		if (m_Renderer == null)
		{
			m_Renderer = GetComponent<Renderer>();
			if (m_Renderer == null)
			{
				return;
			}
		}
		Material material = m_Renderer.material;
		if (material == null)
		{
			return;
		}
		Vector2 offset = material.GetTextureOffset(TEXTURE_NAME);
		offset.x = Mathf.Repeat(offset.x + moveValue.x, 1.0f);
		offset.y = Mathf.Repeat(offset.y + moveValue.y, 1.0f);
		material.SetTextureOffset(TEXTURE_NAME, offset);
	}
}
