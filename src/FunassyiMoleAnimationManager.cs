using UnityEngine;

/// <summary>
/// The pear event's mole: it peeks out of an empty cell while the event runs and, tapped, drops
/// pears (a big one more). It counts towards the moles of its term and goes back down after a
/// while.
/// </summary>
public class FunassyiMoleAnimationManager : MonoBehaviour
{
	[SerializeField]
	private float m_StayTime = 30.0f;
	[SerializeField]
	private bool m_IsBig = false;

	public Vector2Int m_Coord;

	private float m_Time = 0f;
	private bool m_Leaving = false;

	void Start()
	{
		FunassyiSettings.I.SetFunassyiMoleTermCount(FunassyiSettings.I.GetFunassyiMoleDayCount() + 1);
		if (AnimalController.sInstance != null)
		{
			AnimalController.sInstance.m_FunassyiMoleLastSpawnTime = Time.time;
		}
	}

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
		Pair<ItemList, int> pear = m_IsBig ? FunassyiSettings.I.LotFunassyiBigMoleDropPearFunassyi() : FunassyiSettings.I.LotFunassyiMoleDropPearFunassyi();
		if (pear != null && pear.Key != ItemList.NONE)
		{
			PlayerController.AddItemCount(pear.Key, pear.Value);
			CropsAnimationManager crop = GetComponent<CropsAnimationManager>();
			if (crop != null)
			{
				crop.SetUICrops(pear.Key);
			}
		}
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
			AnimalController.sInstance.DeleteFunassyiMoleCoord(m_Coord);
			AnimalController.sInstance.DecrementFunassyiMoleCount();
		}
		Destroy(gameObject);
	}
}
