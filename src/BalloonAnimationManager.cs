using UnityEngine;

/// <summary>
/// A balloon drifting up over the island with a present of coins; tapped, it pops and the coins
/// go to the player, else it floats away.
/// </summary>
public class BalloonAnimationManager : MonoBehaviour
{
	[SerializeField]
	private float m_RiseSpeed = 1.0f;
	[SerializeField]
	private float m_LifeTime = 30.0f;

	private float m_Time = 0f;

	void Update()
	{
		m_Time += Time.deltaTime;
		transform.localPosition += new Vector3(Mathf.Sin(m_Time) * 0.2f * Time.deltaTime, m_RiseSpeed * Time.deltaTime, 0f);
		if (m_Time >= m_LifeTime)
		{
			Destroy(gameObject);
		}
	}

	void OnTap()
	{
		int coin = GameController.PresentCoinCount();
		PlayerController.AddMoney(coin, true);
		if (TouchController.sInstance != null)
		{
			GameController.sInstance.CreateFieldText(transform, coin.ToString(), Color.yellow, FieldText.IconType.COIN);
		}
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CoinEnter, -1);
		Destroy(gameObject);
	}
}
