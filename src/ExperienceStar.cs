using UnityEngine;

/// <summary>
/// The star that rises from a harvest or a finished product. After its rise it sends a star to the
/// experience gauge, which counts the item's experience into the display, and goes away (inactive
/// for the pooled stars, destroyed with m_DestroySelfFlag).
/// </summary>
public class ExperienceStar : MonoBehaviour
{
	public ItemListProperty m_GrowItem = ItemList.WHEAT;
	public bool m_DestroySelfFlag = false;

	/// <summary>The star that flies to the gauge (UIExpStarAnimation).</summary>
	[SerializeField]
	private GameObject m_UIExpStar = null;
	[SerializeField]
	private float m_RiseTime = 0.6f;

	private float m_Time = 0.0f;

	void OnEnable()
	{
		m_Time = 0.0f;
	}

	void Update()
	{
		m_Time += Time.deltaTime;
		Animation anim = GetComponent<Animation>();
		if (m_Time < m_RiseTime || (anim != null && anim.isPlaying))
		{
			return;
		}
		SendToGauge();
		if (m_DestroySelfFlag)
		{
			Destroy(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void SendToGauge()
	{
		int exp = 0;
		ItemListParam.InnerClass param = GameController.GetItemParam(m_GrowItem);
		if (param != null)
		{
			exp = param.ExperiencePoint;
		}
		// The stars of animals and fish carry the fixed experience that CreateExpStar gave by their
		// holder's name.
		switch (transform.parent != null ? transform.parent.name : null)
		{
		case "Mole(Clone)":
		case "BigMole(Clone)":
		case "Butterfly(Clone)":
			exp = 1;
			break;
		case "Crab(Clone)":
		case "BigCrab(Clone)":
			exp = 2;
			break;
		case "Fish(Clone)":
		case "BigFish(Clone)":
			exp = 3;
			break;
		}
		UIController ui = UIController.sInstance;
		Camera gameCamera = GameCamera.Get();
		if (m_UIExpStar == null || ui == null || ui.m_ExperienceGauge == null || ui.m_UICamera == null || gameCamera == null)
		{
			// Nothing to fly: the display takes the experience at once.
			PlayerController.AddDummyExperience(exp);
			UIController.UpdateDisplayExp();
			return;
		}
		GameObject star = (GameObject)Instantiate(m_UIExpStar);
		star.transform.parent = ui.m_ExperienceGauge.transform;
		Vector3 screen = gameCamera.WorldToScreenPoint(transform.position);
		star.transform.position = ui.m_UICamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0.0f));
		star.transform.localPosition = new Vector3(star.transform.localPosition.x, star.transform.localPosition.y, -6.0f);
		star.GetComponent<UIExpStarAnimation>().m_AddExpPoint = exp;
	}
}
