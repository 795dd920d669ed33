using UnityEngine;

/// <summary>
/// The cover over a building under construction: while it shows, its animation (the covering
/// swaying as the cats work) loops.
/// </summary>
public class BuildingCoverAnimationManager : MonoBehaviour
{
	void OnEnable()
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null && anim.clip != null)
		{
			anim.wrapMode = WrapMode.Loop;
			anim.Play();
		}
	}

	void OnDisable()
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			anim.Stop();
		}
	}
}
