/*
 * Walks a character to the toy piano, seats it at the play point and loops the piano animation
 * while the piano's sound effect plays with the background music lowered. Afterwards it walks back
 * toward the entry point. The playing flag brackets the performance. OnDecopartsMoving and
 * OnFinished both call ToyPiano.Finish, and OnFinished also sends the character back to the
 * position saved when the routine began.
 */
using UnityEngine;
using System.Collections;

public class CharacterState_Decoparts_ToyPiano : CharacterState_DecopartsBase
{
	private Vector3						defaultPosition	= Vector3.zero;

	public CharacterState_Decoparts_ToyPiano(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_ToyPiano)
	{
	}

	public override void OnFinished()
	{
		// Sends the character back to where it stood before it came to the piano.
		GotoWalkLiner(defaultPosition, null);
		RestoreShadow();

		base.OnFinished();
		if (decoparts != null) {
			(decoparts as ToyPiano).Finish();
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		playing = false;
		if (decoparts != null) {
			(decoparts as ToyPiano).Finish();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		ToyPiano.RoutineParam param = param_ as ToyPiano.RoutineParam;
		// Saved so OnFinished can return the character to it.
		defaultPosition = GetPosition();
		Vector3 basePosition = decoparts.transform.localPosition;
		ToyPiano piano = decoparts as ToyPiano;
		Vector3 fromPosition = basePosition + param.entryPoint;
		Vector3 middlePosition = basePosition + param.middlePoint;
		Vector3 toPosition = basePosition + param.playPoint;
		playing = true;
		ObjectManager objectManager = param.objectManager;
		GotoRunningLinerNoNormalize(middlePosition);
		yield return null;
		HideShadow();
		UpdateCharacterDivision(true);		
		// Faces left-bottom when the entry lies left of the play point, otherwise right-bottom.
		Character.DIRECTION sitDirection = (fromPosition.x < toPosition.x)  ? Character.DIRECTION.LEFT_BOTTOM : Character.DIRECTION.RIGHT_BOTTOM;
		character.Direction = sitDirection;
		SetPosition(toPosition);
		animeManager.Play(CharaAnime.Sit);
		yield return null;
		animeManager.PlayLoop(CharaAnime.Piano);
		SoundManager.GetInstance().Play(piano.GetSE());
		// Plays for the sound effect's length, or for a fixed 29.3 seconds when the reported
		// length is zero or less.
		float maxTime = ((SoundManager.GetInstance().GetSELength(piano.GetSE()) > 0) ) ? SoundManager.GetInstance().GetSELength(piano.GetSE()) : 29.3f;
		SoundManager.GetInstance().FadeToLowVolumeBGM(1.0f);
		float se_t = 0f;
		while (se_t < maxTime && !RequestingAbort()) {
			se_t += Time.deltaTime;
			yield return null;
		}
		// The sound effect is cut only on abort; otherwise it has already played its full length.
		if (RequestingAbort()) {
			SoundManager.GetInstance().StopSE(piano.GetSE());
		}
		SoundManager.GetInstance().FadeToDefaultVolumeBGM(1.0f);
		SetLookDirectionLR(fromPosition, false);
		SetPosition(middlePosition);
		GotoWalkLinerNoNormalize(fromPosition, null);
		yield return null;
		playing = false;
	}

	/// <summary>
	/// Called here only with true: back-facing, with the left/right side swapped by the object
	/// manager's TurnFlag.
	/// </summary>
	private void UpdateCharacterDivision(bool IsEnteringRoom) {
		if (IsEnteringRoom) {
			character.SetBack();
			if (objManager.TurnFlag) {
				character.SetRight();
			}
			else {
				character.SetLeft();
			}
		}
		else {
			character.SetFront();
			if (objManager.TurnFlag) {
				character.SetLeft();
			}
			else {
				character.SetRight();
			}
		}
	}
}
