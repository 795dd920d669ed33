using UnityEngine;

/// <summary>
/// The second island's background, added to the downloaded map: it puts the downloaded field
/// and park textures on the renderers of its "Field" and "Park" parts.
/// </summary>
public class SecondMapManager : MonoBehaviour
{
	private Renderer m_FieldRenderer;
	private Renderer m_ParkRenderer;

	public void Initialize()
	{
		m_FieldRenderer = FindRenderer("Field");
		m_ParkRenderer = FindRenderer("Park");
	}

	private Renderer FindRenderer(string partName)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			if (renderer.name == partName)
			{
				return renderer;
			}
		}
		return null;
	}

	public void SetFieldTexture(Texture2D texture)
	{
		SetTexture(m_FieldRenderer, texture);
	}

	public void SetParkTexture(Texture2D texture)
	{
		SetTexture(m_ParkRenderer, texture);
	}

	private static void SetTexture(Renderer renderer, Texture2D texture)
	{
		if (renderer != null && renderer.material != null)
		{
			renderer.material.mainTexture = texture;
		}
	}
}
