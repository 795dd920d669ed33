/*
 * Runs a character's visit to a SportsSmallDeco1 decoration. DecopartsRoutine stores the routine
 * parameter, marks the decoration as playing and starts one of six route coroutines, chosen by the
 * decoration's TargetDecoType. Each route turns the parameter's offsets into positions by adding
 * them to the decoration's local position. It then moves the character through entry, middle and
 * action points, plays timed or looping animations, walks back out and usually ends with a random
 * reaction. The stored parameter and the brush sprite hidden during painting are shared with
 * OnFinished and OnDecopartsMoving, which show the sprite again and finish or reset the
 * decoration.
 */
using UnityEngine;
using System.Collections;

public class CharacterState_Decoparts_SportsSmallDeco1 : CharacterState_DecopartsBase
{
	/// <summary>
	/// Parameter handed to DecopartsRoutine. It stays null until that method runs, so the type
	/// checks in OnFinished and OnDecopartsMoving skip the decoration calls if the state ends
	/// before any route starts.
	/// </summary>
	private object m_Param;
	/// <summary>
	/// Sprite component of the character's PaintBrush child. The flagpole and refrigerator painting
	/// routes hide it, and OnFinished and OnDecopartsMoving enable it again.
	/// </summary>
	private exSprite	m_Sprite;

	/// <summary>
	/// Only the character, animation manager and state id reach the base; param and resume are not
	/// stored here, and the parameter arrives later through DecopartsRoutine.
	/// </summary>
	public CharacterState_Decoparts_SportsSmallDeco1(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SportsSmallDeco1)
	{}

	public override void OnFinished()
	{
		// Base cleanup runs first, then the decoration-specific finish.
		base.OnFinished();

		if (decoparts != null) 
		{
			// The type check keeps the SportsSmallDeco1 cast away from any other parameter kind;
			// Finish receives the parameter's useFlag.
			if (m_Param is SportsSmallDeco1.RoutineParam) 
			{
				SportsSmallDeco1.RoutineParam param = m_Param as SportsSmallDeco1.RoutineParam;
				if (param != null) ((SportsSmallDeco1)decoparts).Finish(param.useFlag);
			}

			if (m_Sprite != null)
			{
				// Shows the brush sprite hidden by a painting route.
				m_Sprite.enabled = true;
			}
		}
	}
	
	protected override IEnumerator OnDecopartsMoving()
	{
		// Returns the character to a neutral pose, with its shadow restored and zero rotation,
		// before placing it on the moved decoration.
		RestoreShadow();
		SetRotate(0f);
		animeManager.SetActiveShadow(true);

		if (decoparts != null)
		{
			// Clears any scale or rotation on the decoration, so the character is placed relative
			// to its plain transform.
			decoparts.transform.localScale = Vector3.one;
			decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);

			// Adding Vector3.zero applies no offset, so the character stands at the decoration's
			// origin.
			SetPosition(decoparts.transform.localPosition + Vector3.zero);
		}

		if (m_Param is SportsSmallDeco1.RoutineParam) 
		{
			SportsSmallDeco1.RoutineParam param = m_Param as SportsSmallDeco1.RoutineParam;
			// ResetDoor is called whenever the stored parameter is a RoutineParam, whatever route
			// was chosen.
			if (param != null) ((SportsSmallDeco1)decoparts).ResetDoor();
		}

		if (m_Sprite != null)
		{
			m_Sprite.enabled = true;
		}

		// The method contains no yield, so the steps above run at once when it is called; the base
		// coroutine is returned for the caller to run.
		return base.OnDecopartsMoving();
	}
	
	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		// Stored first, so the finish and move handlers can read it even if no route is started.
		this.m_Param = param_;

		if (this.m_Param is SportsSmallDeco1.RoutineParam) 
		{
			SportsSmallDeco1.RoutineParam param = (SportsSmallDeco1.RoutineParam)param_;
			SportsSmallDeco1 deco = ((SportsSmallDeco1)decoparts);
			deco.Playing = true;

			// One route is launched per call; a TargetDecoType outside these six cases launches
			// none.
			switch (deco.TargetDecoType)
			{
			case SportsSmallDeco1.DECOTYPE.FLAGPOLE:		RunAsyncAndBlockedResume(_RouteFlagPole(param));    break;
			case SportsSmallDeco1.DECOTYPE.PLATFORM:		RunAsyncAndBlockedResume(_RoutePlatForm(param));    break;
			case SportsSmallDeco1.DECOTYPE.GYMNASTICMAT:	RunAsyncAndBlockedResume(_RouteMat(param));		 	break;
			case SportsSmallDeco1.DECOTYPE.TOBIBAKO:		RunAsyncAndBlockedResume(_RouteTobibako(param));	break;
			case SportsSmallDeco1.DECOTYPE.SEVEN_NYANKO:	RunAsyncAndBlockedResume(_RouteSevenNyanko(param));	break;
			case SportsSmallDeco1.DECOTYPE.SREFRIGE_RATOR:	RunAsyncAndBlockedResume(_RouteRator(param));		break;
			}
		}

		// The routine itself yields once; the chosen route was handed to RunAsyncAndBlockedResume
		// above.
		yield return null; //Dummy
	}
	
	/// <summary>
	/// 旗ポール用ルーティン
	/// </summary>
	private IEnumerator _RouteFlagPole(SportsSmallDeco1.RoutineParam param_)
	{
		SportsSmallDeco1.RoutineParam param = param_;
		SportsSmallDeco1 deco = ((SportsSmallDeco1)decoparts);
		
		// Each point is an offset from the decoration's local position; a decoration at (1, 0, 0)
		// with entryPoint (0.2, 0, 0) gives (1.2, 0, 0).
		Vector3 entryPoint 		= decoparts.transform.localPosition + param.entryPoint;
		Vector3 middlePoint 	= decoparts.transform.localPosition + param.middlePoint;
		Vector3 actionPoint 	= decoparts.transform.localPosition + param.actionPoint;

		GotoRunningLiner(entryPoint, false, true);
		animeManager.PlayLoop (CharaAnime.Wait, false);
		// Idles in the Wait loop at the entry point for waitTimeOnTop seconds before heading in.
		yield return new WaitForSeconds(deco.waitTimeOnTop);

		// Facing is set before each move so the character looks toward the next point.
		SetLookDirection(middlePoint);
		GotoRunningLiner(middlePoint, false, true);
		yield return null;

		SetLookDirection(actionPoint);
		GotoRunningLiner(actionPoint, false, true);
		yield return null;

		playing = true;

		// One random duration drives both painting waits and both flag movements; with
		// minActionTime 3 and maxActionTime 6 a draw of 4.5 gives 1.5-second waits.
		float totalTime = Random.Range(deco.minActionTime, deco.maxActionTime);
		animeManager.PlayLoop(CharaAnime.Paint, false);
		// m_Sprite only changes when the PaintBrush child exists; otherwise it keeps its previous
		// value.
		if (character.transform.FindChild("PaintBrush") != null) 
		{
			m_Sprite = character.transform.FindChild("PaintBrush").GetComponent<exSprite>();
			m_Sprite.enabled = false;
		}
		WaitForSecondWithRequestingAbort(totalTime / 3f);

		RunAsyncAndBlockedResume(deco.FlagMove(totalTime));
		yield return null;

		// The flag is marked reversed before the second FlagMove, which also receives a callback
		// that calls FlagDisplayOnReset.
		deco.FlagReverse = true;

		yield return null;
		animeManager.PlayLoop(CharaAnime.Paint, false);
		WaitForSecondWithRequestingAbort(totalTime / 3f);
		RunAsyncAndBlockedResume(deco.FlagMove(totalTime, () => { deco.FlagDisplayOnReset(); }));

		yield return null;

		// playing is cleared before the closing reaction and the walk back to the entry point.
		playing = false;
		RunAsyncAndBlockedResume(_RandomAnimation());

		SetLookDirection(entryPoint);
		GotoWalkLiner(entryPoint);
		yield return null;
	}

	/// <summary>
	/// 台用ルーティン
	/// </summary>
	private IEnumerator _RoutePlatForm(SportsSmallDeco1.RoutineParam param_)
	{
		SportsSmallDeco1.RoutineParam param = param_;
		SportsSmallDeco1 deco = ((SportsSmallDeco1)decoparts);

		Vector3 entryPoint 			= decoparts.transform.localPosition + param.entryPoint;
		Vector3 middlePoint 		= decoparts.transform.localPosition + param.middlePoint;
		Vector3 actionPoint 		= decoparts.transform.localPosition + param.actionPoint;
		// Landing point for the jump off: the decoration origin moved 0.05 along negative z.
		Vector3 endPoint 			= decoparts.transform.localPosition + new Vector3(0f, 0f, -0.05f);

		GotoRunningLiner(entryPoint, false, true);
		animeManager.PlayLoop (CharaAnime.Wait, false);
		yield return new WaitForSeconds(deco.waitTimeOnTop);

		SetLookDirection(middlePoint);
		GotoRunningLiner(middlePoint, false, true);
		yield return null;

		SetLookDirection(actionPoint);
		PlayJumpMotionAsync (actionPoint);
		yield return null;

		playing = true;

		float playTime = Random.Range(deco.minActionTime, deco.maxActionTime);
		float n_time = 0f;

		float a_time = 0f;
		float interval = 0f;
		// With int bounds the upper bound is excluded, so getType is 0, 1 or 2, and one animation
		// is used for the whole stay.
		int getType = Random.Range(0, 3);

		// Advances one frame at a time until playTime seconds of frame time have passed.
		while (n_time < playTime)
		{
			// a_time is zero on the first frame and after each reset, so the loop restarts every
			// interval, ten clip lengths; a 0.8 s clip restarts about every 8 s.
			if (a_time == 0)
			{
				switch (getType)
				{
				case 0:
					interval = animeManager.GetAnimeLength(CharaAnime.Sing) * 10;
					animeManager.PlayLoop (CharaAnime.Sing, false);
					break;
				case 1:
					interval = animeManager.GetAnimeLength(CharaAnime.DrumNoTool)* 10;
					animeManager.PlayLoop (CharaAnime.DrumNoTool, false);
					break;
				case 2:
					interval = animeManager.GetAnimeLength(CharaAnime.Turn) * 10;
					animeManager.PlayLoop (CharaAnime.Turn, false);
					break;
				}
			}

			n_time += Time.deltaTime;

			a_time += Time.deltaTime;
			// Resetting to zero makes the next frame restart the animation.
			if (interval < a_time)
			{
				a_time = 0;
			}

			yield return null;
		}

		playing = false;
		RunAsyncAndBlockedResume(_RandomAnimation());

		SetLookDirection(endPoint);
		PlayJumpMotionAsync (endPoint);
		yield return null;
	}
	
	/// <summary>
	/// とびばこ用ルーティン
	/// </summary>
	private IEnumerator _RouteTobibako(SportsSmallDeco1.RoutineParam param_)
	{
		SportsSmallDeco1.RoutineParam param = param_;
		SportsSmallDeco1 deco = ((SportsSmallDeco1)decoparts);
		
		Vector3 entryPoint 		= decoparts.transform.localPosition + param.entryPoint;
		Vector3 middlePoint 	= decoparts.transform.localPosition + param.middlePoint;
		Vector3 actionPoint 	= decoparts.transform.localPosition + param.actionPoint;
		Vector3 exitPoint 		= decoparts.transform.localPosition + param.exitPoint;
		Vector3 sitPoint 		= decoparts.transform.localPosition + param.sitPoint;
		Vector3 endPoint 		= decoparts.transform.localPosition + Vector3.zero;

		// Decided once before moving: true vaults to the action point, false sits at sitPoint and
		// later jumps out through middlePoint.
		bool canJump			= deco.CanJumpTobibako();
		float totalTime 		= Random.Range(deco.minActionTime, deco.maxActionTime);

		GotoRunningLiner(entryPoint, false, true);
		animeManager.PlayLoop (CharaAnime.Wait, false);
		// The box routes wait twice waitTimeOnTop at the entry point.
		yield return new WaitForSeconds(deco.waitTimeOnTop * 2);

		SetLookDirection(actionPoint);
		if (canJump)
		{
			PlayJumpMotionAsync (actionPoint);
			yield return null;
		}else{
			//座る位置に行く
			PlayJumpMotionAsync (sitPoint);
			yield return null;

			//座る
			animeManager.Play(CharaAnime.Sitdown);
			{
				float n_time = 0f;
				float time = param.actionTime;
				while (n_time < time)
				{
					n_time += Time.deltaTime;
					// Each frame lerps from the current position, not the start, with t = n_time /
					// time, so the character closes in fast and reaches sitPoint + sitOffset when
					// t reaches 1; with actionTime 0 the loop is skipped.
					SetPosition(Vector3.Lerp(GetPosition(), sitPoint + deco.sitOffset, n_time / time));
					yield return null;
				}
			}
			animeManager.PlayLoop(CharaAnime.Sit, false);

			// totalTime is the sitting duration in this branch.
			WaitForSecondWithRequestingAbort(totalTime);
			yield return null;

			//立ち上がってくる
			animeManager.Play(CharaAnime.Situp);
			{
				float n_time = 0f;
				float time = param.actionTime;
				while (n_time < time)
				{
					n_time += Time.deltaTime;
					// Slides back from the offset sit position to sitPoint while Situp plays.
					SetPosition(Vector3.Lerp(GetPosition(), sitPoint, n_time / time));
					yield return null;
				}
			}
			yield return null;
		}

		playing = false;

		// Only the sitting branch jumps back to the middle point before walking to the origin.
		if (!canJump)
		{
			SetLookDirection(middlePoint);
			PlayJumpMotionAsync (middlePoint);
			yield return null;
		}

		SetLookDirection(endPoint);
		GotoWalkLiner(endPoint);
		yield return null;

		RunAsyncAndBlockedResume(_RandomAnimation());
		yield return null;
	}
	
	/// <summary>
	/// マット用ルーティン
	/// </summary>
	private IEnumerator _RouteMat(SportsSmallDeco1.RoutineParam param_)
	{
		SportsSmallDeco1.RoutineParam param = param_;
		SportsSmallDeco1 deco = ((SportsSmallDeco1)decoparts);

		Vector3 entryPoint 		= decoparts.transform.localPosition + param.entryPoint;
		Vector3 middlePoint 	= decoparts.transform.localPosition + param.middlePoint;
		Vector3 actionPoint 	= decoparts.transform.localPosition + param.actionPoint;
		Vector3 exitPoint 		= decoparts.transform.localPosition + param.exitPoint;
		Vector3 endPoint 		= decoparts.transform.localPosition + Vector3.zero;

		// Chooses between a tumble across the mat and lying down to sleep on it.
		bool canT				= deco.CanTumbleMat();
		float totalTime 		= Random.Range(deco.minActionTime, deco.maxActionTime);

		GotoRunningLiner(entryPoint, false, true);
		animeManager.PlayLoop (CharaAnime.Wait, false);
		yield return new WaitForSeconds(deco.waitTimeOnTop * 2);

		GotoRunningLiner(middlePoint, false, true);
		animeManager.PlayLoop(CharaAnime.Run, false);
		yield return null;

		if (canT)
		{
			animeManager.Play(CharaAnime.Tumble1, null, false);

			// Direction flags are combined with OR: LEFT when the decoration is turned, RIGHT
			// otherwise, together with BACK.
			Character.DIRECTION tranDirection = ((deco.IsTurned() ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT) | Character.DIRECTION.BACK);
			character.Direction = tranDirection;

			float n_time = 0f;
			float time = param.actionTime;
			while (n_time < time)
			{
				n_time += Time.deltaTime;
				SetPosition(Vector3.Lerp(GetPosition(), actionPoint + deco.tumbleOffset, n_time / time));
				yield return null;
			}

			// The tumble branch waits a quarter of totalTime; the sleep branch waits the full
			// totalTime.
			WaitForSecondWithRequestingAbort(totalTime / 4);
			yield return null;

		} else {
			animeManager.Play(CharaAnime.SleepBegin);

			// Faces LEFT when the entry point has a smaller x than the action point, RIGHT
			// otherwise, including equal x.
			Character.DIRECTION tranDirection = (entryPoint.x < actionPoint.x ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT);
			character.Direction = tranDirection;

			{
				float n_time = 0f;
				float time = param.actionTime;
				while (n_time < time)
				{
					n_time += Time.deltaTime;
					// Slides to actionPoint + sleepStartOffset during SleepBegin; after Sleeping
					// it slides back to actionPoint during SleepEnd.
					SetPosition(Vector3.Lerp(GetPosition(), actionPoint + deco.sleepStartOffset, n_time / time));
					yield return null;
				}
			}

			animeManager.PlayLoop(CharaAnime.Sleeping, false);
			WaitForSecondWithRequestingAbort(totalTime);
			yield return null;

			animeManager.Play(CharaAnime.SleepEnd);

			{
				float n_time = 0f;
				float time = param.actionTime;
				while (n_time < time)
				{
					n_time += Time.deltaTime;
					SetPosition(Vector3.Lerp(GetPosition(), actionPoint, n_time / time));
					yield return null;
				}
			}

			yield return null;
		}

		playing = false;

		// Both branches leave by walking to exitPoint and then to the decoration origin.
		SetLookDirection(exitPoint);
		GotoWalkLiner(exitPoint);
		yield return null;

		SetLookDirection(endPoint);
		GotoWalkLiner(endPoint);
		yield return null;

		RunAsyncAndBlockedResume(_RandomAnimation());
		yield return null;
	}
	
	/// <summary>
	/// ななにゃん用ルーティン
	/// </summary>
	private IEnumerator _RouteSevenNyanko(SportsSmallDeco1.RoutineParam param_)
	{
		SportsSmallDeco1.RoutineParam param = param_;
		SportsSmallDeco1 deco = ((SportsSmallDeco1)decoparts);
		
		Vector3 entryPoint 		= decoparts.transform.localPosition + param.entryPoint;
		Vector3 middlePoint 	= decoparts.transform.localPosition + param.middlePoint;
		Vector3 actionPoint 	= decoparts.transform.localPosition + param.actionPoint;
		float totalTime 		= Random.Range(deco.minActionTime, deco.maxActionTime);
		
		// Here playing is set before the approach, not on arrival.
		playing = true;

		GotoRunningLiner(entryPoint, false, true);
		animeManager.PlayLoop (CharaAnime.Wait, false);
		yield return new WaitForSeconds(deco.waitTimeOnTop * 2);

		SetLookDirection(middlePoint);
		GotoRunningLiner(middlePoint, false, true);
		yield return null;

		SetLookDirection(actionPoint);
		PlayJumpMotionAsync (actionPoint);
		yield return null;
		SetLookDirection(middlePoint);
		// _WaitAction cycles random poses for totalTime seconds on the action point.
		RunAsyncAndBlockedResume(_WaitAction(totalTime));
		yield return null;

		playing = false;

		SetLookDirection(middlePoint);
		PlayJumpMotionAsync (middlePoint);
		yield return null;

		SetLookDirection(entryPoint);
		GotoWalkLiner(entryPoint);
		yield return null;
		RunAsyncAndBlockedResume(_RandomAnimation());

		yield return null;
	}

	/// <summary>
	/// ランダムにアニメーションを再生
	/// </summary>
	private IEnumerator _RandomAnimation()
	{
		// With int bounds ran is 0 to 3, and 3 matches no case, so one draw in four plays no
		// reaction.
		int ran = Random.Range(0, 4);
		switch (ran)
		{
		case 0:
			PlayAnimeAsync(CharaAnime.Glad, false);
			yield return null;
			break;
		case 1:
			PlayAnimeAsync(CharaAnime.FarmCare, false);
			yield return null;
			break;
		case 2:
			PlayAnimeAsync(CharaAnime.Tumble, false);
			yield return null;
			// Tumble then Surprise, started one frame apart.
			PlayAnimeAsync(CharaAnime.Surprise, false);
			yield return null;
			break;
		}

		yield return null;
	}
	
	/// <summary>
	/// ランダムにアニメーションを再生
	/// </summary>
	private IEnumerator _WaitAction(float pInterval)
	{
		float playTime = pInterval;
		float nowTime = 0f;
		
		float actionTime = 0f;
		float actionInterval = 0f;
		
		while (nowTime < playTime)
		{
			if (actionTime == 0)
			{
				// A new pose is drawn whenever actionTime is zero, and each value 0 to 3 has a
				// case; GladMute holds for two clip lengths, the others for four.
				int ran = Random.Range(0, 4);
				
				switch(ran)
				{
				case 0:
					actionInterval = animeManager.GetAnimeLength(CharaAnime.GladMute) * 2;
					animeManager.PlayLoop(CharaAnime.GladMute, false);
					break;
				case 1:
					actionInterval = animeManager.GetAnimeLength(CharaAnime.SigPose) * 4;
					animeManager.PlayLoop(CharaAnime.SigPose, false);
					break;
				case 2:
					actionInterval = animeManager.GetAnimeLength(CharaAnime.FishingSuccess) * 4;
					animeManager.PlayLoop(CharaAnime.FishingSuccess, false);
					break;
				case 3:
					actionInterval = animeManager.GetAnimeLength(CharaAnime.Dance) * 4;
					animeManager.PlayLoop(CharaAnime.Dance, false);
					break;
				}
			}
			
			nowTime += Time.deltaTime;
			
			actionTime += Time.deltaTime;
			// Resetting to zero makes the next frame pick a new pose.
			if (actionInterval < actionTime)
			{
				actionTime = 0;
			}
			
			yield return null;
		}
		yield return null;
	}
	
	/// <summary>
	/// 冷蔵庫用ルーティン
	/// </summary>
	private IEnumerator _RouteRator(SportsSmallDeco1.RoutineParam param_)
	{
		SportsSmallDeco1.RoutineParam param = param_;
		SportsSmallDeco1 deco = ((SportsSmallDeco1)decoparts);
		
		Vector3 entryPoint 		= decoparts.transform.localPosition + param.entryPoint;
		Vector3 middlePoint 	= decoparts.transform.localPosition + param.middlePoint;
		Vector3 actionPoint 	= decoparts.transform.localPosition + param.actionPoint;
		
		GotoRunningLiner(entryPoint, false, true);
		animeManager.PlayLoop (CharaAnime.Wait, false);
		yield return new WaitForSeconds(deco.waitTimeOnTop);
		
		SetLookDirection(middlePoint);
		GotoRunningLiner(middlePoint, false, true);
		yield return null;
		
		// The door opens once the character reaches the middle point and closes after it walks
		// back there.
		deco.OpenDoor();
		yield return null;

		SetLookDirection(actionPoint);
		GotoWalkLiner(actionPoint);
		yield return null;
		
		playing = true;

		float totalTime = Random.Range(deco.minActionTime, deco.maxActionTime);
		// getType is 0 or 1: painting with the brush sprite hidden, or a back-facing series of
		// poses.
		int getType = Random.Range(0, 2);

		// Faces RIGHT when the decoration is turned and LEFT otherwise, the reverse of the mat
		// tumble's mapping.
		character.Direction = (deco.IsTurned() ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT);

		if (getType == 0)
		{
			animeManager.PlayLoop(CharaAnime.Paint, false);
			if (character.transform.FindChild("PaintBrush") != null) 
			{
				m_Sprite = character.transform.FindChild("PaintBrush").GetComponent<exSprite>();
				m_Sprite.enabled = false;
			}
			WaitForSecondWithRequestingAbort(totalTime);
			yield return null;
		} else if (getType == 1) {
			float nowTime = 0f;
			float actionTime = 0f;
			float actionInterval = 0f;

			character.SetBack();
			
			// This loop also stops once RequestingAbort returns true.
			while (nowTime < totalTime && !RequestingAbort())
			{
				if (actionTime == 0)
				{
					int ran = Random.Range(0, 2);
					
					switch(ran)
					{
					case 0:
						// HalfSitting holds for ten clip lengths before a new pose is drawn.
						actionInterval = animeManager.GetAnimeLength(CharaAnime.HalfSitting) * 10;
						animeManager.PlayLoop(CharaAnime.HalfSitting, false);
						break;
					case 1:
						actionInterval = animeManager.GetAnimeLength(CharaAnime.GladMute) * 3;
						animeManager.PlayLoop(CharaAnime.GladMute2, false);
						break;
					}
				}
				
				nowTime += Time.deltaTime;
				
				actionTime += Time.deltaTime;
				if (actionInterval < actionTime)
				{
					actionTime = 0;
				}
				
				yield return null;
			}

			animeManager.Play(CharaAnime.Wait, null, false);
			yield return null;
		}

		playing = false;

		SetLookDirection(middlePoint);
		animeManager.Play(CharaAnime.Wait, null, false);
		// Half a second in Wait before walking back to the middle point.
		yield return new WaitForSeconds(0.5f);

		SetLookDirection(middlePoint);
		GotoWalkLiner(middlePoint);
		yield return null;

		deco.CloseDoor();
		yield return null;

		yield return null;

		RunAsyncAndBlockedResume(_RandomAnimation());
		SetLookDirection(entryPoint);
		GotoWalkLiner(entryPoint);

		// Stamps the character with the current game time as its last decoration use; in this
		// class only this route does so.
		character.LastUseDecopartsTime = GameController.GetNowTime();

		yield return null;
	}
}
