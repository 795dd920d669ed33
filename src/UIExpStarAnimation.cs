using UnityEngine;

/// <summary>
/// A star flying on the screen into the experience gauge (its parent). On arrival the displayed
/// experience grows by m_AddExpPoint; the star of a cleared order (m_OrderFlag) bursts when its
/// order had the experience bonus.
/// </summary>
public class UIExpStarAnimation : MonoBehaviour
{
	private const float FLY_TIME = 0.8f;
	private const float ARC_HEIGHT = 120.0f;

	public int m_AddExpPoint = 0;
	public bool m_OrderFlag = false;
	public int m_OrderId = 0;

	private Vector3 m_From;
	private float m_Time = 0.0f;

	void Start()
	{
		m_From = transform.localPosition;
	}

	void Update()
	{
		m_Time += Time.deltaTime;
		float rate = Mathf.Clamp01(m_Time / FLY_TIME);
		// The gauge is at the parent's origin; the star goes up in an arc on its way.
		Vector3 to = new Vector3(0.0f, 0.0f, m_From.z);
		Vector3 pos = Vector3.Lerp(m_From, to, rate * rate);
		pos.y += Mathf.Sin(rate * Mathf.PI) * ARC_HEIGHT;
		transform.localPosition = pos;
		if (rate >= 1.0f)
		{
			Arrive();
		}
	}

	private void Arrive()
	{
		PlayerController.AddDummyExperience(m_AddExpPoint);
		UIController.UpdateDisplayExp();
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.ExperienceEnter, -1);
		if (m_OrderFlag && EventController.IsOrderRewardExpBonusEvent(m_OrderId) && UIController.sInstance != null)
		{
			UIController.InstantiateParticle(UIController.sInstance.m_ColorfulStarParticle, transform.parent, new Vector3(0.0f, 0.0f, -7.0f), 1.5f);
		}
		Destroy(gameObject);
	}
}
