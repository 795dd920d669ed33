/*
 * Caches the shelf's transform and the AccessoryMannequin components found under it. Clear drops
 * both caches, so the next access searches again.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccessoryShopShelf : MonoBehaviour
{
	private Transform m_cachedTransform;
	private List<AccessoryMannequin> m_cachedMannequins;
	
	public Transform CachedTransform
	{
		get { return m_cachedTransform ?? (m_cachedTransform = transform); }
	}
	
	public List<AccessoryMannequin> CachedMannequins
	{
		get
		{
			// An empty list is treated like no cache, so a shelf with no mannequins searches its
			// children on every access.
			if(m_cachedMannequins == null || m_cachedMannequins.Count == 0)
			{
				m_cachedMannequins = new List<AccessoryMannequin>(GetComponentsInChildren<AccessoryMannequin>());
			}
			
			return m_cachedMannequins;
		}
	}
	
	public void Clear()
	{
		m_cachedTransform	= null;
		m_cachedMannequins	= null;
	}
}
