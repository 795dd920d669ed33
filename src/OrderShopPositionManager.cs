using System.Collections;
using UnityEngine;

/// <summary>
/// The player's shop on the first island: shows the building of the shop's level (or the empty
/// lot while closed) and keeps the shop cat that greets the opening.
/// </summary>
public class OrderShopPositionManager : MonoBehaviour
{
	public static OrderShopPositionManager sInstance;

	/// <summary>The building of each shop level, from level 0 up.</summary>
	[SerializeField] private GameObject[] m_LevelShops = new GameObject[0];
	/// <summary>What stands there before the shop opens.</summary>
	[SerializeField] private GameObject m_ClosedShop;
	[SerializeField] private Animation m_ShopCatAnimation;
	[SerializeField] private string m_WaitClip = "wait";
	[SerializeField] private string m_GladClip = "glad";
	/// <summary>How many times the shop cat jumps for joy.</summary>
	[SerializeField] private int m_GladCount = 3;

	private void Awake()
	{
		sInstance = this;
	}

	private void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	private void Start()
	{
		SetShop(false);
	}

	/// <summary>Shows the building of the present shop level; hideAll hides every look.</summary>
	public void SetShop(bool hideAll)
	{
		int level = ShopLevelController.GetShopLevel();
		for (int i = 0; i < m_LevelShops.Length; i++)
		{
			if (m_LevelShops[i] != null)
			{
				m_LevelShops[i].SetActive(!hideAll && i == Mathf.Min(level, m_LevelShops.Length - 1));
			}
		}
		if (m_ClosedShop != null)
		{
			m_ClosedShop.SetActive(!hideAll && level < 0);
		}
		if (m_ShopCatAnimation != null)
		{
			m_ShopCatAnimation.gameObject.SetActive(!hideAll && level >= 0);
		}
	}

	/// <summary>The shop cat jumps for joy a few times, then waits again.</summary>
	public void GladShopCat()
	{
		if (m_ShopCatAnimation == null)
		{
			return;
		}
		m_ShopCatAnimation.gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(_GladShopCat());
	}

	private IEnumerator _GladShopCat()
	{
		for (int i = 0; i < m_GladCount && m_ShopCatAnimation.GetClip(m_GladClip) != null; i++)
		{
			m_ShopCatAnimation.Play(m_GladClip);
			yield return null;
			while (m_ShopCatAnimation.IsPlaying(m_GladClip))
			{
				yield return null;
			}
		}
		if (m_ShopCatAnimation.GetClip(m_WaitClip) != null)
		{
			m_ShopCatAnimation.Play(m_WaitClip);
		}
	}
}
