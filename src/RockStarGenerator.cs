using UnityEngine;

/// <summary>
/// The goddess statue's gift of star rocks: enabled once the statue's area is opened, it starts
/// the star rock clock and asks now and then for the rocks that are due.
/// </summary>
public class RockStarGenerator : MonoBehaviour
{
	private const float CHECK_INTERVAL = 60f;

	private float m_Timer = 0f;

	void OnEnable()
	{
		if (GameController.sInstance == null)
		{
			return;
		}
		if (GameController.IsFirstStarRockExisting())
		{
			GameController.SetStarRockTime(GameController.GetNowTime());
		}
		m_Timer = 0f;
	}

	void Update()
	{
		m_Timer += Time.deltaTime;
		if (m_Timer < CHECK_INTERVAL)
		{
			return;
		}
		m_Timer = 0f;
		if (!GameController.IsStarRockMax())
		{
			GameController.sInstance.CreateStarRock();
		}
	}
}
