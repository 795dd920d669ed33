using UnityEngine;

/// <summary>
/// The icon of a gained item: it pops up where it was gained, then flies into the item shutter (its parent) and goes away.
/// </summary>
public class UIGetItemAnimation : MonoBehaviour
{
	[SerializeField]
	private float m_WaitTime = 0.5f;
	[SerializeField]
	private float m_FlyTime = 0.6f;
	[SerializeField]
	private Vector2 m_IconSize = new Vector2(60, 60);

	private Vector3 m_From;
	private float m_Time = 0.0f;
	private bool m_Started = false;

	public void SetItemSprite(ItemList item)
	{
		ItemIconSprite icon = GetComponentInChildren<ItemIconSprite>();
		if (icon != null)
		{
			icon.SetSprite(item, m_IconSize);
			return;
		}
		exSprite sprite = GetComponentInChildren<exSprite>();
		if (sprite != null)
		{
			SpriteUtility.SetItemSprite(sprite, item);
		}
	}

	void Update()
	{
		if (!m_Started)
		{
			m_From = transform.localPosition;
			m_Started = true;
		}
		m_Time += Time.deltaTime;
		if (m_Time < m_WaitTime)
		{
			return;
		}
		float rate = Mathf.Clamp01((m_Time - m_WaitTime) / m_FlyTime);
		transform.localPosition = Vector3.Lerp(m_From, new Vector3(0.0f, 0.0f, m_From.z), rate * rate);
		transform.localScale = Vector3.one * Mathf.Lerp(1.0f, 0.5f, rate);
		if (rate >= 1.0f)
		{
			Destroy(gameObject);
		}
	}
}
