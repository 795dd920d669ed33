using UnityEngine;

/// <summary>
/// The reward shown in the order dialog when an order is cleared: the money and experience the
/// customer paid, rising over the dialog until ResetAnimation takes it away.
/// </summary>
public class OrderAddMoney : MonoBehaviour
{
	public static OrderAddMoney sInstance;

	/// <summary>True from the reward's showing until it is reset (the order has been paid).</summary>
	public bool m_AlreadyAddMoneyFlag = false;

	[SerializeField] private TextMeshHelper m_MoneyText;
	[SerializeField] private TextMeshHelper m_ExpText;
	[SerializeField] private float m_RiseHeight = 40.0f;
	[SerializeField] private float m_RiseTime = 1.0f;

	private Vector3 m_BasePosition;
	private float m_Time = -1f;

	private void Awake()
	{
		sInstance = this;
		m_BasePosition = transform.localPosition;
	}

	private void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	/// <summary>Shows what the cleared order paid and lets it rise.</summary>
	public void Play(int money, int exp)
	{
		m_AlreadyAddMoneyFlag = true;
		if (m_MoneyText != null)
		{
			m_MoneyText.SetText("+" + Util.Number2StringComma(money));
		}
		if (m_ExpText != null)
		{
			m_ExpText.SetText("+" + Util.Number2StringComma(exp));
		}
		transform.localPosition = m_BasePosition;
		m_Time = 0f;
		SetVisible(true);
	}

	/// <summary>Takes the reward away and puts it back in place for the next order.</summary>
	public void ResetAnimation()
	{
		m_AlreadyAddMoneyFlag = false;
		m_Time = -1f;
		transform.localPosition = m_BasePosition;
		SetVisible(false);
	}

	private void Update()
	{
		if (m_Time < 0f)
		{
			return;
		}
		m_Time += Time.deltaTime;
		float t = Mathf.Clamp01(m_Time / Mathf.Max(m_RiseTime, 0.01f));
		transform.localPosition = m_BasePosition + new Vector3(0f, m_RiseHeight * t, 0f);
		if (t >= 1f)
		{
			m_Time = -1f;
		}
	}

	private void SetVisible(bool visible)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(visible);
		}
	}
}
