/*
 * Fishing tutorial that forwards SummonCat and StartFishing to its TutorialFishingPoint. On reset
 * it resets that point and reactivates every fish.
 */
using UnityEngine;

/// <summary>
/// 釣りチュートリアル
/// </summary>
public class TutorialAnime_HowToFishing
:
	TutorialAnimeBase
{
	// 少し大きくなって、少し小さくなって、を繰り返す
	[SerializeField]
	private Transform			hand				= null;
	
	[SerializeField]
	private TutorialFishingPoint	tutorialFishingPoint	= null;

	[SerializeField]
	private GameObject[]			tutorialFishes			= null;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		tutorialFishingPoint.Reset();

		foreach(GameObject f in tutorialFishes) {
			f.SetActive(true);
		}
	}

	public void SummonCat() {
		tutorialFishingPoint.SummonCat();
	}
	public void StartFishing() {
		tutorialFishingPoint.StartFishing();
	}
}
