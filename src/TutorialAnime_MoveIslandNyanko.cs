/*
 * Pier tutorial that only holds a hand reference and adds nothing to the base Awake and reset.
 */
using UnityEngine;

/// <summary>
/// 桟橋からネコドック
/// </summary>
public class TutorialAnime_MoveIslandNyanko
:
	TutorialAnimeBase
{
	// 少し大きくなって、少し小さくなって、を繰り返す
	[SerializeField]
	private Transform	hand				= null;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();
	}
}
