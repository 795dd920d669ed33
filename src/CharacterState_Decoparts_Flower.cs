/*
 * Runs a cat watering a Flower as a coroutine. The cat walks to the entry point, then to the
 * watering point, plays the long watering, sometimes waters a second time, is glad, and walks back
 * to the entry point. OnFinished calls the flower's Finish only once the routine has stored it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat watering the flowers: it steps up to them, waters them, is glad and steps back.
/// </summary>
public class CharacterState_Decoparts_Flower : CharacterState_DecopartsBase
{
	private Flower m_Flower;

	public CharacterState_Decoparts_Flower(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Flower)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if (m_Flower != null)
		{
			m_Flower.Finish();
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Flower = (Flower)decoparts;
		var param = (Flower.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + param.entryPoint;
		Vector3 wateringPos = basePos + param.wateringPoint;

		GotoLinerAssignedCharaAnime(entryPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		GotoLinerAssignedCharaAnime(wateringPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;

		playing = true;
		// Faces left or right toward the flower's own position, whichever side the watering point
		// lies on.
		SetLookDirectionLR(basePos);
		PlayAnimeAsync(CharaAnime.WateringLong, false);
		yield return null;
		// The integer Random.Range excludes its upper bound, so this draws 0 or 1 and the extra
		// watering happens on half the visits.
		if (Random.Range(0, 2) == 0)
		{
			PlayAnimeAsync(CharaAnime.Watering);
			yield return null;
		}
		PlayAnimeAsync(CharaAnime.Glad);
		yield return null;
		playing = false;

		// Leaves by the entry point, not the watering point, before the position is normalized
		// again.
		GotoLinerAssignedCharaAnime(entryPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		SetNormalizePosition();
	}
}
