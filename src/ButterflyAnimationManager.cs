using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A butterfly over the flower beds: it flies from bed to bed a number of times (at least
/// SetMinMoveCount's) and then away. Tapped, it drops a flower seed. Each one that comes counts
/// towards the butterflies of its term.
/// </summary>
public class ButterflyAnimationManager : MonoBehaviour
{
	private const float HOVER_HEIGHT = 2.5f;

	[SerializeField]
	private float m_MoveTime = 4.0f;
	[SerializeField]
	private int m_MaxMoveCount = 5;

	private int m_MinMoveCount = 1;
	private int m_MoveCount = 0;
	private int m_Moves;
	private float m_Time = 0f;
	private Vector3 m_From;
	private Vector3 m_To;
	private bool m_Leaving = false;

	void Start()
	{
		m_Moves = Mathf.Max(m_MinMoveCount, Random.Range(1, m_MaxMoveCount + 1));
		FlowerBedSettingsUtil.I.SetButterflyTermCount(FlowerBedSettingsUtil.I.GetButterflyDayCount() + 1);
		if (AnimalController.sInstance != null)
		{
			AnimalController.sInstance.m_ButterFlyLastSpawnTime = Time.time;
		}
		NextTarget();
	}

	/// <summary>It flies at least count times before it goes.</summary>
	public void SetMinMoveCount(int count)
	{
		m_MinMoveCount = count;
		m_Moves = Mathf.Max(m_Moves, count);
	}

	void Update()
	{
		m_Time += Time.deltaTime;
		float t = Mathf.Clamp01(m_Time / m_MoveTime);
		transform.position = Vector3.Lerp(m_From, m_To, t) + Vector3.up * Mathf.Sin(t * Mathf.PI) * 0.5f;
		if (t < 1f)
		{
			return;
		}
		if (m_Leaving)
		{
			Destroy(gameObject);
			return;
		}
		m_MoveCount++;
		if (m_MoveCount >= m_Moves)
		{
			// Off the top of the island.
			m_Leaving = true;
			m_From = transform.position;
			m_To = m_From + new Vector3(10f, 20f, 0f);
			m_Time = 0f;
			return;
		}
		NextTarget();
	}

	private void NextTarget()
	{
		m_From = transform.position;
		m_To = m_From;
		List<Transform> beds = new List<Transform>();
		if (GameController.sInstance != null && GameController.sInstance.m_FlowerBedBox != null)
		{
			foreach (Transform bed in GameController.sInstance.m_FlowerBedBox.transform)
			{
				beds.Add(bed);
			}
		}
		if (beds.Count > 0)
		{
			m_To = beds[Random.Range(0, beds.Count)].position + Vector3.up * HOVER_HEIGHT;
		}
		m_Time = 0f;
	}

	void OnTap()
	{
		if (m_Leaving)
		{
			return;
		}
		GameObject seedPrefab = (GameController.sInstance != null) ? GameController.sInstance.m_FlowerSeed : null;
		if (seedPrefab != null)
		{
			GameObject seed = (GameObject)Instantiate(seedPrefab);
			seed.transform.parent = transform.parent;
			seed.transform.position = transform.position - Vector3.up * HOVER_HEIGHT;
		}
		else
		{
			Pair<ItemList, int> lot = FlowerBedSettingsUtil.I.LotNormalButterfly();
			PlayerController.AddItemCount(lot.Key, lot.Value);
		}
		GameObject holder = new GameObject(name);
		holder.transform.parent = transform.parent;
		holder.transform.position = transform.position;
		GameController.CreateExpStar(holder, ItemList.FLOWERBED);
		Destroy(holder, 3.0f);
		Destroy(gameObject);
	}
}
