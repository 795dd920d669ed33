/*
 * Tutorial step whose Action only plays the seeding sound effect.
 */
using UnityEngine;

/// <summary>
/// 目玉Fieldの張り付け
/// </summary>
public class TutorialAnime_Banana
:
	TutorialAnimeBase
{
	void Action()
	{
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Seeding,-1);
	}
}
