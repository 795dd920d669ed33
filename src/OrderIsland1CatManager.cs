using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An ordinary customer cat of the first island's shop: it takes its order and its looks and, on
/// the first island, walks its figure into line.
/// </summary>
public class OrderIsland1CatManager : OrderIsland1CharaManager
{
	/// <summary>Option sprites a customer may wear, each with this chance in percent.</summary>
	private const int OPTION_PERCENT = 30;

	public Vector3 m_StartPos;
	public CatLooks m_CatLooks = new CatLooks();

	/// <summary>
	/// Takes the order, the looks (drawn when none are given) and the presents, and sends the
	/// figure along the path into line.
	/// </summary>
	public void SetCatParam(int orderId, List<Vector3> path, CatLooks looks, List<OrderShopModel.SpecialPresent> specialPresents, bool isOnline)
	{
		SetOrder(orderId, specialPresents, isOnline);
		m_CatLooks = (looks != null) ? looks : LotCatLooks();
		if (m_Character == null)
		{
			return;
		}
		ApplyLooks();
		if (path != null && path.Count > 0)
		{
			m_Character.SetCharaParam(OrderIsland1Character.State.MOVESTART, path);
		}
		else
		{
			m_Character.SetCharaParam(OrderIsland1Character.State.WAITSHOP, null);
		}
	}

	/// <summary>A body colour and some of the option sprites of the customers' option set.</summary>
	private static CatLooks LotCatLooks()
	{
		var looks = new CatLooks();
		looks.m_Color = new Color(Random.Range(0.7f, 1f), Random.Range(0.7f, 1f), Random.Range(0.7f, 1f));
		looks.m_FlowerColor = new Color(Random.Range(0.5f, 1f), Random.Range(0.3f, 1f), Random.Range(0.3f, 1f));
		Transform options = ShopLineManager.sInstance != null ? ShopLineManager.sInstance.GetOrderCharacterOption() : null;
		if (options != null)
		{
			foreach (Transform option in options)
			{
				if (Random.Range(0, 100) < OPTION_PERCENT)
				{
					looks.m_OptionList.Add(option.name);
				}
			}
		}
		return looks;
	}

	/// <summary>Colours the figure and shows only its option sprites.</summary>
	private void ApplyLooks()
	{
		foreach (var sprite in m_Character.GetComponentsInChildren<exSprite>(true))
		{
			if (m_Character.m_OptionList != null && sprite.transform.IsChildOf(m_Character.m_OptionList))
			{
				continue;
			}
			sprite.color = m_CatLooks.m_Color;
		}
		if (m_Character.m_OptionList == null)
		{
			return;
		}
		foreach (Transform option in m_Character.m_OptionList)
		{
			bool show = m_CatLooks.m_OptionList.Contains(option.name);
			option.gameObject.SetActive(show);
			var sprite = option.GetComponent<exSprite>();
			if (show && sprite != null)
			{
				if (option.name == "MABUTA")
				{
					sprite.color = m_CatLooks.m_Color;
				}
				else if (option.name == "FLOWER_BASE")
				{
					sprite.color = m_CatLooks.m_FlowerColor;
				}
			}
		}
	}
}
