/*
 * Rod-selection tutorial that only holds a hand reference and adds nothing to the base Awake and
 * reset.
 */
using UnityEngine;

/// <summary>
/// 釣り竿選択
/// </summary>
public class TutorialAnime_EquipRod
:
	TutorialAnimeBase
{
	// 少し大きくなって、少し小さくなって、を繰り返す
	[SerializeField]
	private Transform	hand = null;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();
	}
}
