/*
 * Runs a flower-field tutorial. ActiveFlowerSeeds starts a coroutine that shows five seed objects
 * and plays each one's numbered "ApperFlowerSeed" clip. It waits seedTimeDistance seconds (0.2 by
 * default, set in the Inspector) and then hides them all.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 花畑チュートリアル
/// </summary>
public class TutorialAnime_HowToButterfly
:
	TutorialAnimeBase
{

	// 少し大きくなって、少し小さくなって、を繰り返す
	[SerializeField]
	private Transform	hand				= null;

	// チュートリアルの種
	[SerializeField]
	private Animation[]	tutorialSeeds		= null;
	
	[SerializeField]
	private float		seedTimeDistance	= 0.2f;


	protected override void Awake()
	{
		base.Awake();
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();
	}

	public void ActiveFlowerSeeds()
	{
		StartCoroutine(_ActiveFlowerSeeds());
	}

	/// <summary>
	/// tutorialSeeds needs at least five entries, and any beyond the fifth are never touched.
	/// </summary>
	public IEnumerator _ActiveFlowerSeeds()
	{
		tutorialSeeds[0].gameObject.SetActive(true);
		tutorialSeeds[1].gameObject.SetActive(true);
		tutorialSeeds[2].gameObject.SetActive(true);
		tutorialSeeds[3].gameObject.SetActive(true);
		tutorialSeeds[4].gameObject.SetActive(true);

		tutorialSeeds[0].Play("ApperFlowerSeed1");
		tutorialSeeds[1].Play("ApperFlowerSeed2");
		tutorialSeeds[2].Play("ApperFlowerSeed3");
		tutorialSeeds[3].Play("ApperFlowerSeed4");
		tutorialSeeds[4].Play("ApperFlowerSeed5");
		// The seeds are hidden after this wait whether or not their clips have finished.
		yield return new WaitForSeconds(seedTimeDistance);

		tutorialSeeds[0].gameObject.SetActive(false);
		tutorialSeeds[1].gameObject.SetActive(false);
		tutorialSeeds[2].gameObject.SetActive(false);
		tutorialSeeds[3].gameObject.SetActive(false);
		tutorialSeeds[4].gameObject.SetActive(false);
	}
}
