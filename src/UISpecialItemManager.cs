using UnityEngine;

/// <summary>
/// A special present shown in the order dialog when an order is cleared: the item's icon and how
/// many, placed side by side by index, popping up and then rising out of sight.
/// </summary>
public class UISpecialItemManager : MonoBehaviour
{
	[SerializeField]
	private ItemIconSprite m_Icon = null;
	[SerializeField]
	private TextMeshHelper m_CountText = null;
	[SerializeField]
	private float m_Spacing = 120.0f;
	[SerializeField]
	private float m_ShowTime = 2.0f;
	[SerializeField]
	private float m_RiseTime = 1.0f;

	private float m_Time = 0.0f;
	private Vector3 m_BasePosition;

	public void SetItem(ItemList item, int count, int index)
	{
		if (m_Icon != null)
		{
			m_Icon.SetSprite(item);
		}
		if (m_CountText != null)
		{
			m_CountText.SetText(UIController.GetItemCountText(count));
		}
		// The first present stands in the middle, the next ones to its right and left in turn.
		int side = (index % 2 == 0) ? 1 : -1;
		float x = ((index + 1) / 2) * m_Spacing * side;
		m_BasePosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z - index);
		transform.localPosition = m_BasePosition;
		transform.localScale = Vector3.zero;
		m_Time = 0.0f;
	}

	void Update()
	{
		m_Time += Time.deltaTime;
		if (m_Time < m_ShowTime)
		{
			// Pops up over the first fifth of its showing.
			transform.localScale = Vector3.one * Mathf.Clamp01(m_Time / (m_ShowTime * 0.2f));
			return;
		}
		float rate = Mathf.Clamp01((m_Time - m_ShowTime) / m_RiseTime);
		transform.localPosition = m_BasePosition + new Vector3(0.0f, rate * 100.0f, 0.0f);
		transform.localScale = Vector3.one * (1.0f - rate);
		if (rate >= 1.0f)
		{
			gameObject.SetActive(false);
		}
	}
}
