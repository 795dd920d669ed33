/*
 * Accepts only a Vector3 parameter and ends at once on anything else. The target is normalized and
 * reached by a jump at four times the default speed and three times the default height.
 */
using System.Collections;
using UnityEngine;

/// <summary>Debugging: the cat jumps straight to the point given.</summary>
public class CharacterState_DebugJump : CharacterStateBase
{
	public CharacterState_DebugJump(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.DebugJump, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		if (!(param_ is Vector3))
		{
			yield break;
		}
		PlayJumpMotionAsync(NormalizePosition((Vector3)param_), DEFAULT_JUMP_SPEED * 4f, DEFAULT_JUMP_HEIGHT * 3f);
		yield return null;
	}
}
