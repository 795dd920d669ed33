using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character crossing the stepping stones: it hops onto the stone, sometimes pauses
/// there, and hops off on the far side (or runs along the path when one is given).
/// </summary>
public class CharacterState_Decoparts_SteppingStone : CharacterState_DecopartsBase
{
	public CharacterState_Decoparts_SteppingStone(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SteppingStone)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if (decoparts != null)
		{
			((SteppingStone)decoparts).Finish();
		}
		RestoreShadow();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		// The points come on the map already.
		SteppingStone.RoutineParam param = (SteppingStone.RoutineParam)param_;
		SetLookDirection(param.endPoint);
		playing = true;
		if (param.runningPath == null)
		{
			PlayJumpMotionAsync(param.jumpPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			// Half the time it stops on the stone for a look at the water.
			if (Random.Range(0, 2) == 0)
			{
				if (Random.Range(0, 2) == 0)
				{
					LookAround(1.5f);
				}
				else
				{
					PlayAnimeAsync(CharaAnime.Crouch);
				}
				yield return null;
			}
			PlayJumpMotionAsync(param.endPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		else
		{
			foreach (var point in param.runningPath)
			{
				float length = ((Vector2)(GetPosition() - point)).magnitude;
				PlayAnimeAndMoveAsync(CharaAnime.Run, point, length / character.RunningSpeed);
				yield return null;
			}
			GotoRunningLinerNoNormalize(param.endPoint, false);
			yield return null;
		}
		playing = false;
		SetNormalizePosition();
		// Something else is likely to be tried soon after the stones.
		character.ForceTryUseDcopartsFrame = 3;
	}
}
