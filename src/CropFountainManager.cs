using UnityEngine;

/// <summary>
/// The lucky harvest's shower: turned on over a field, it lets its experience stars rise one
/// after another for the crop just harvested, then turns itself off.
/// </summary>
public class CropFountainManager : MonoBehaviour
{
	private const float STAR_INTERVAL = 0.5f;
	private const float END_TIME = 5.0f;

	public ParticleEmitter m_Emitter;
	public GameObject[] m_StarList;
	public ItemList m_GrowItem;

	private float m_DeltaTime;
	private int m_ShownCount;

	void OnEnable()
	{
		m_DeltaTime = 0f;
		m_ShownCount = 0;
		if (m_Emitter != null)
		{
			m_Emitter.emit = true;
		}
	}

	void Update()
	{
		m_DeltaTime += Time.deltaTime;
		int count = (m_StarList != null) ? m_StarList.Length : 0;
		if (m_ShownCount < count && m_DeltaTime > STAR_INTERVAL * (m_ShownCount + 1))
		{
			GameObject star = m_StarList[m_ShownCount];
			star.SetActive(true);
			ExperienceStar expStar = star.GetComponent<ExperienceStar>();
			if (expStar != null)
			{
				expStar.m_GrowItem = m_GrowItem;
			}
			m_ShownCount++;
			if (m_ShownCount == count && m_Emitter != null)
			{
				m_Emitter.emit = false;
			}
		}
		if (m_DeltaTime > END_TIME)
		{
			gameObject.SetActive(false);
		}
	}
}
