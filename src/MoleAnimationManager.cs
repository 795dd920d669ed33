using UnityEngine;

/// <summary>
/// A mole that peeks out of an empty cell (AnimalController spawns it). Tapped, it leaves flower
/// seeds (a big mole better ones) and a star of experience; untapped, it goes back down after a
/// while. Either way its cell and its place in the spawn count are given back.
/// </summary>
public class MoleAnimationManager : MonoBehaviour
{
	[SerializeField]
	private float m_StayTime = 30.0f;
	[SerializeField]
	private bool m_IsBig = false;

	public Vector2Int m_Coord;

	private float m_Time = 0f;
	private bool m_Leaving = false;

	void Update()
	{
		m_Time += Time.deltaTime;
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
		Pair<ItemList, int> seed = m_IsBig ? FlowerBedSettingsUtil.I.LotBigMole() : FlowerBedSettingsUtil.I.LotNormalMole();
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
			AnimalController.sInstance.DeleteMoleCoord(m_Coord);
			AnimalController.sInstance.DecrementMoleCount();
		}
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		// Also when the map removes it (an object set on its cell).
		if (!m_Leaving && AnimalController.sInstance != null)
		{
			AnimalController.sInstance.DeleteMoleCoord(m_Coord);
			AnimalController.sInstance.DecrementMoleCount();
		}
	}
}
