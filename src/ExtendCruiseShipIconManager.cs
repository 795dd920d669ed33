using UnityEngine;

/// <summary>
/// The icon of the cruise ship extension: the ship as the next extension makes it.
/// </summary>
public class ExtendCruiseShipIconManager : MonoBehaviour
{
	/// <summary>Image of the ship of each kind, from LEVEL_01 up.</summary>
	[SerializeField] private string[] m_KindTextureNames = new string[] { "CruiseShip_01", "CruiseShip_02", "CruiseShip_03", "CruiseShip_04" };

	/// <summary>Shows the image of the kind the next extension gives (the last once at the top).</summary>
	public void UISet()
	{
		int kind = Mathf.Clamp((int)MapController.GetCruiseShipLevel(1), 0, m_KindTextureNames.Length - 1);
		var sprite = GetComponent<exSprite>();
		if (sprite != null && m_KindTextureNames.Length > 0)
		{
			sprite.textureName = m_KindTextureNames[kind];
		}
		SetRenderersEnabled(true);
	}

	public void SetHide()
	{
		SetRenderersEnabled(false);
	}

	private void SetRenderersEnabled(bool enabled)
	{
		foreach (var renderer in GetComponentsInChildren<Renderer>(true))
		{
			renderer.enabled = enabled;
		}
	}
}
