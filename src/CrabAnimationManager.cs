using UnityEngine;

/// <summary>
/// A crab that walks along the beach (AnimalController spawns it). Tapped, it leaves flower seeds
/// (a big crab better ones) and a star of experience; untapped, it walks off after a while.
/// Either way its place in the spawn count is given back.
/// </summary>
public class CrabAnimationManager : MonoBehaviour
{
	[SerializeField]
	private float m_StayTime = 40.0f;
	[SerializeField]
	private float m_Speed = 0.5f;
	[SerializeField]
	private bool m_IsBig = false;

	private float m_Time = 0f;
	private float m_Direction = 1f;
	private bool m_Leaving = false;

	void Start()
	{
		m_Direction = (Random.value < 0.5f) ? -1f : 1f;
	}

	void Update()
	{
		m_Time += Time.deltaTime;
		// Sideways along the shore, turning now and then.
		if (Random.value < Time.deltaTime * 0.2f)
		{
			m_Direction = -m_Direction;
		}
		transform.localPosition += new Vector3(m_Direction * m_Speed * Time.deltaTime, m_Direction * m_Speed * 0.5f * Time.deltaTime, 0f);
		if (m_Time >= m_StayTime)
		{
			Leave();
		}
	}

	void OnTap()
	{
		if (m_Leaving)
		{
			return;
		}
		Pair<ItemList, int> seed = m_IsBig ? FlowerBedSettingsUtil.I.LotBigCrab() : FlowerBedSettingsUtil.I.LotNormalCrab();
		PlayerController.AddItemCount(seed.Key, seed.Value);
		CropsAnimationManager crop = GetComponent<CropsAnimationManager>();
		if (crop != null)
		{
			crop.SetUICrops(seed.Key);
		}
		GameObject holder = new GameObject(name);
		holder.transform.parent = transform.parent;
		holder.transform.position = transform.position;
		GameController.CreateExpStar(holder, seed.Key);
		Destroy(holder, 3.0f);
		Leave();
	}

	private void Leave()
	{
		if (m_Leaving)
		{
			return;
		}
		m_Leaving = true;
		if (AnimalController.sInstance != null)
		{
			AnimalController.sInstance.DecrementCrabCount();
		}
		Destroy(gameObject);
	}
}
