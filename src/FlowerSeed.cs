using UnityEngine;

/// <summary>
/// A seed a butterfly leaves on the island: tapping it picks up the seeds its lot gives, and it
/// flies to the screen as an icon.
/// </summary>
public class FlowerSeed : MonoBehaviour
{
	private bool m_Picked = false;

	void OnTap()
	{
		if (m_Picked)
		{
			return;
		}
		m_Picked = true;
		Pair<ItemList, int> seed = FlowerBedSettingsUtil.I.LotNormalButterfly();
		PlayerController.AddItemCount(seed.Key, seed.Value);
		FlowerSeedAnimationManager animation = GetComponent<FlowerSeedAnimationManager>();
		if (animation != null)
		{
			animation.SetUICrops(seed.Key);
		}
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchHarvesting, -1);
		Destroy(gameObject);
	}
}
