/*
 * Plays a character's visit to a pool decoration. DecopartsRoutine reads HugePool.RoutineParam,
 * places every target relative to the pool's local position, and runs the entries of
 * action.actionParams in order, sending each by ACTION_TYPE to a coroutine that
 * RunAsyncAndBlockedResume runs to completion before the next. A diving visit first queues at the
 * pool board in _DiveWait, which orders turns by character instance ID. The pool's Swimming flag
 * and board are shared with other characters; OnFinished and OnDecopartsMoving reset this
 * character's part in them, and Update adds ripple sounds during SwimLoop.
 */
using UnityEngine;
using System.Collections;


public class CharacterState_Decoparts_HugePool : CharacterState_DecopartsBase
{
	/// <summary>
	/// Prefab taken from the routine param; InstantiateRipple and the second _Jump clone it for
	/// each splash.
	/// </summary>
	private GameObject ripple;
	private HugePool.RoutineParam routineParam;
	private HugePool pool;
	/// <summary>
	/// The action's waterZOffset, added to the water's z so a character in the pool sits at that
	/// depth.
	/// </summary>
	private float offset;
	/// <summary>
	/// Random swim speed drawn once per routine and used by _Swim.
	/// </summary>
	private float speed;
	/// <summary>
	/// Flips every time Update sees SwimLoop frame 1, so the ripple sound plays on every second
	/// sighting.
	/// </summary>
	bool soundEnable;

	public CharacterState_Decoparts_HugePool( Character chara, CharacterAnimeManager anime, object param, bool resume ):
		base( chara, anime, CharacterState.Decoparts_HugePool ) {}

	/// <summary>
	/// Done before base.OnFinished: clears Swimming only when this visit used the swim index, and
	/// marks the board complete for this character's ID on a diving visit.
	/// </summary>
	public override void OnFinished()
	{
		if( decoparts != null )
		{
			HugePool p = decoparts as HugePool;
			if( p != null && routineParam != null )
			{
				p.Finish(routineParam.usemask);
				if(routineParam.index == p.SWIM_INDEX)
				{
					p.Swimming = false;
				}
				if(p.IsDiving(routineParam.index))
				{
					p.poolBoard.Complete( character.GetInstanceID() );
				}
			}
		}
		base.OnFinished();
		playing = false;
	}

	/// <summary>
	/// When the pool is moved mid-visit, a diving visit resets the board with Initialize rather
	/// than completing this character's turn.
	/// </summary>
	protected override IEnumerator OnDecopartsMoving()
	{
		HugePool p = decoparts as HugePool;
		if( p != null && routineParam != null )
		{
			if(routineParam.index == p.SWIM_INDEX)
			{
				p.Swimming = false;
			}
			if(p.IsDiving(routineParam.index))
			{
				p.poolBoard.Initialize();
			}
		}
		RunAsyncAndBlockedResume( base.OnDecopartsMoving() );
		playing = false;

		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_,bool resumed)
	{
		routineParam									= (HugePool.RoutineParam)param_;
		pool											= ( HugePool )this.decoparts;

		Vector3 entryPosition							= pool.CacheTrans.localPosition + routineParam.action.EntryPoint;
		Vector3 exitPosition							= pool.CacheTrans.localPosition + routineParam.action.ExitPoint;
		HugePool.Action action							= routineParam.action;
		offset											= action.waterZOffset;
		ripple											= routineParam.ripple;
		playing											= true;
		GameObject water								= action.water;
		PlayLoop( CharaAnime.Wait );
		// Mirrors the ripple offset horizontally for a turned pool, e.g. x 0.2 becomes -0.2.
		if( pool.IsTurned() ){
			action.rippleOffset.x *= -1;
		}
		if( routineParam.index == pool.SWIM_INDEX )
		{
			pool.Swimming = true;
		}
		// Range over floats includes both ends, giving a speed from 0.5 to 1.5.
		speed = UnityEngine.Random.Range( 0.5f, 1.5f );

		for( int i = 0; i < action.actionParams.Length; i++ ){
			HugePool.ACTION_TYPE nextActionType		= action.actionParams[i].actionType;
			HugePool.ActionParam actionParam		= action.actionParams[i];
			Vector3 nextPoint						= pool.CacheTrans.localPosition + actionParam.nextPoint;
			Vector3 nexOffset						= actionParam.nextPointOffset;
			// The whole offset is negated, so its z flips too: z 0.1 on a turned pool pushes
			// nextPoint to z -0.1. Only z is applied here.
			if( pool.IsTurned() ){
				nexOffset	*= -1;
			}

			if( !Mathf.Approximately( nexOffset.z, 0.0f ) ){
				nextPoint	= nextPoint + new Vector3( 0.0f, 0.0f, nexOffset.z );
			}
			// Queuing at the board happens once, before the first step, and only for a diving
			// visit with a board.
			if( pool.IsDiving(routineParam.index) && pool.poolBoard != null && i == 0 )
			{
				RunAsyncAndBlockedResume( _DiveWait() );
				yield return null;
			}
			// Each handled case waits for its coroutine and goes on to the next entry; an unknown
			// type just leaves the switch, so that entry is skipped.
			switch( nextActionType ){
			case HugePool.ACTION_TYPE.MOVE:
				RunAsyncAndBlockedResume(_Move( actionParam, nextPoint ));
				yield return null;
				continue;
			case HugePool.ACTION_TYPE.DIVE:
				RunAsyncAndBlockedResume(_Dive(actionParam, action.rippleOffset, action));
				yield return null;
				continue;
			case HugePool.ACTION_TYPE.LEG_SWING:
				RunAsyncAndBlockedResume(_Spray(actionParam, action.rippleOffset));
				yield return null;
				continue;
			case HugePool.ACTION_TYPE.SWIM:
				RunAsyncAndBlockedResume(_Swim(actionParam, action.water_end, action.rippleOffset));
				yield return null;
				continue;
			case HugePool.ACTION_TYPE.EXIT:
				RunAsyncAndBlockedResume(_Exit(actionParam));
				yield return null;
				continue;
			case HugePool.ACTION_TYPE.SWIM_START:
				RunAsyncAndBlockedResume(_SwimStart(actionParam, water, action.rippleOffset));
				yield return null;
				continue;
			case HugePool.ACTION_TYPE.CLIMB:
				RunAsyncAndBlockedResume(_Climb(actionParam, nextPoint));
				yield return null;
				continue;
			case HugePool.ACTION_TYPE.GLAD:
				RunAsyncAndBlockedResume(_Glad());
				yield return null;
				continue;
			default:
				break;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Takes the board at once when it is usable and the next queue index is 0. Otherwise the
	/// character registers as waiting and loops: while the board's current user matches the last
	/// one seen, it cheers in place; on each change it steps one place forward (index minus one) to
	/// GetNextPoint, cheers, and, once index reaches 0 with a usable board and this ID next, claims
	/// the board and leaves. With index 2, two user changes are needed.
	/// </summary>
	IEnumerator _DiveWait()
	{
		HugePoolBoard board = pool.poolBoard;
		int index = board.GetNextIndex();
		// -1 means no user seen yet, so the first pass always takes the advancing branch.
		int currentChara = -1;
		if ( board.IsUsable() && index == 0 )
		{
			board.SetChara( character.GetInstanceID() );
			yield break;
		}
		else
		{
			board.AddWaitChara( character.GetInstanceID() );
		}
		animeManager.PlayLoop( CharaAnime.Wait );

		while( true ){
			PlayLoop( CharaAnime.Wait );
			int useChara = board.GetCurrentCharacter();
			if( useChara == currentChara && currentChara != -1 )
			{
				PlayAnimeAsync( CharaAnime.GladMute );
				WaitForSecond( animeManager.GetAnimeLength( CharaAnime.GladMute ) );
				yield return null;
				PlayLoop( CharaAnime.Wait );
				WaitForSecond( 0.03f );
				yield return null;
			}
			else
			{
				// After the first seen change, a character not next in line waits four seconds
				// before stepping forward.
				if( currentChara != -1 && board.GetNextChara() != character.GetInstanceID() && index != 0 )
				{
					PlayLoop( CharaAnime.Wait );
					WaitForSecond( 4.0f );
					yield return null;
				}
				currentChara = useChara;
				--index;
				Vector3 pos = board.GetNextPoint( index );
				RunAsyncAndBlockedResume( _Move( pos, true ) );
				yield return null;
				character.SetFront();
				SetNormalizePosition();
				PlayAnimeAsync( CharaAnime.GladMute );
				WaitForSecond( animeManager.GetAnimeLength( CharaAnime.GladMute ) );
				yield return null;
				PlayLoop( CharaAnime.Wait );
				yield return null;
				// If the board is not free or another ID is next, the loop keeps polling on later
				// frames.
				if( index <= 0 && board.IsUsable() ){
					if( board.GetNextChara() == character.GetInstanceID() )
					{
						bool _set = pool.poolBoard.SetCurrentChara( character.GetInstanceID() );
						break;
					}
					yield return null;
				}
			}
		}

		yield return null;
	}

	/// <summary>
	/// Faces along the pool, waits two seconds, plays FarmCare, then jumps from the current
	/// position to nextPoint on a quadratic Bezier whose control point is the midpoint raised by
	/// twice JumpVector, timed to Jump2. After landing at water depth it splashes, cheers, and
	/// completes its board turn.
	/// </summary>
	IEnumerator _Dive( HugePool.ActionParam param, Vector3 rippleOffset, HugePool.Action action )
	{
		PlayLoop( CharaAnime.Wait );
		this.character.Direction = pool.IsTurned() ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT;
		yield return null;
		WaitForSecond( 2.0f );
		yield return null;
		PlayAnimeAsync( CharaAnime.FarmCare );
		yield return null;
		Vector3 diveStartPoint							= this.GetPosition();
		Vector3 nextPoint								= pool.CacheTrans.localPosition + param.nextPoint;
		Vector3 v2										= ( diveStartPoint + nextPoint ) * 0.5f;
		Bezier2 bezier									= new Bezier2( diveStartPoint, v2 + Character.JumpVector * 2.0f, nextPoint );
		PlayAnimeAsync( CharaAnime.Jump1 );
		yield return null;
		animeManager.Play( CharaAnime.Jump2, null );
		pool.BoardAnimation.Play();
		float time = ( float )animeManager.GetAnimeLength( CharaAnime.Jump2 );
		float t										= 0f;
		HideShadow();
		while( animeManager.IsPlaying() )
		{
			// Clamped so an animation running past its length holds the end point; with a length
			// of 0.5 s, t 0.25 puts the character halfway along the curve.
			float ratio								= Mathf.Clamp01( t / time );
			SetPosition( bezier.GetPointAtTime( ratio ) );
			float deltaTime							= Time.deltaTime;
			t += deltaTime;
			yield return null;
		}
		PlayLoop( CharaAnime.Wait );
		SetPosition( nextPoint );

		GameObject water								= action.water;
		if( water != null )
		{
			Vector3 p									= this.character.transform.position;
			Vector3 pos									= water.transform.position;
			float pZ									= pos.z;
			// Depth comes from the water object's z plus waterZOffset; x and y stay as landed.
			pZ = pZ + action.waterZOffset;
			p.z											= pZ;
			this.character.transform.position					= p;
		}
		this.RestoreShadow();

		Vector3 charaPosition							= this.character.transform.position;
		Vector3 effectPosition							= charaPosition + rippleOffset;
		SoundManager soundManager						= EL_Singleton<SoundManager>.GetInstance();
		soundManager.Play( SoundManager.SE.pool, -1 );
		if( ripple != null )
		{
			// Four ripple clones at one point make the landing splash.
			for( int i = 0; i < 4; i++ )
			{
				InstantiateRipple( effectPosition );
			}
		}

		WaitForSecond( 3.0f );
		yield return null;
		charaPosition									= this.character.transform.position;
		effectPosition									= charaPosition + rippleOffset;

		// The bound is redrawn on every condition check, so the loop stops the first time a draw
		// is not above i; it runs at least once since Range(1, 4) yields 1 to 3.
		for( int i = 0; i < UnityEngine.Random.Range( 1, 4 ); i++ ){
			animeManager.Play( CharaAnime.GladMute, null );
			exSpriteAnimation anime						= animeManager.exSpriteAnime;

			while( animeManager.IsPlaying() ){
				int frameIndex							= anime.GetCurFrameIndex();
				// Spawns a ripple and plays its sound on every pass that finds frame 6 showing.
				if( frameIndex == 6 )
				{
					InstantiateRipple( effectPosition );
					soundManager.Play( SoundManager.SE.Ripple, -1 );
				}
				yield return null;
			}
			yield return null;
		}
		WaitForSecond( 0.5f );
		yield return null;
		// Frees the board for the next queued character.
		pool.poolBoard.Complete( character.GetInstanceID() );
		yield return null;
	}

	/// <summary>
	/// Runs to the seat point, sits down and rests one second, then repeats 3 to 5 rounds: when
	/// nobody is swimming it rises by the y offset, plays nextAnime with a ripple every 0.3 s, and
	/// sits again; each round ends with a 2 s rest, or 5 s while someone swims.
	/// </summary>
	IEnumerator _Spray( HugePool.ActionParam param, Vector3 rippleOffset )
	{
		int i;
		Vector3 nextPoint								= pool.CacheTrans.localPosition + param.nextPoint;
		nextPoint										= nextPoint + new Vector3( 0.0f, 0.0f, param.nextPointOffset.z );
		GotoRunningLinerNoNormalize( nextPoint, false, 1.0f );
		yield return null;
		// Local value shadowing the field: lowers the character while seated and raises it while
		// kicking.
		float offset									= param.nextPointOffset.y;
		SetCharacterDirection();
		SetPosition( nextPoint );
		SetCharacterPosition( true, offset );
		animeManager.Play( CharaAnime.Sitdown2 );
		SetCharacterDirection();
		float timer										= animeManager.GetAnimeLength( CharaAnime.Sitdown2 );
		float t											= 0f;
		while( t < timer )
		{
			t += Time.deltaTime;
			SetCharacterDirection();
			yield return null;
		}
		SetCharacterDirection();
		PlayLoop( CharaAnime.Sit2 );
		timer											= 1f;
		t												= 0f;
		while( t < timer )
		{
			SetCharacterDirection();
			t += Time.deltaTime;
			yield return null;
		}
		// The integer bound is exclusive, so 3, 4 or 5 rounds.
		int repeat										= UnityEngine.Random.Range( 3, 6 );
		i = 0;
		while( i < repeat ){
			SoundManager soundManaager = EL_Singleton<SoundManager>.GetInstance();
			if( !pool.Swimming )
			{
				SetCharacterDirection( false );
				SetCharacterPosition( false, offset );
				animeManager.Play( param.nextAnime );
				timer									= animeManager.GetAnimeLength( param.nextAnime );
				t										= 0f;
				float nextRippleTime					= 0f;
				while( t < timer )
				{
					SetCharacterDirection( false );
					t += Time.deltaTime;
					if( ripple != null && t > nextRippleTime )
					{
						Vector3 charaPosition			= this.character.transform.position;
						Vector3 effectPosition			= charaPosition + rippleOffset;
						InstantiateRipple( effectPosition );
						soundManaager.Play( SoundManager.SE.Ripple, -1 );
						// With a one-second animation, ripples spawn near 0, 0.3, 0.6 and 0.9 s.
						nextRippleTime += 0.3f;
					}
					yield return null;
				}
				SetCharacterDirection();
				SetCharacterPosition( true, offset );
				PlayLoop( CharaAnime.Sit2 );
			}
			t											= 0f;
			timer										= 2f;
			if( pool.Swimming )
			{
				timer = 5.0f;
			}
			while( t < timer )
			{
				SetCharacterDirection();
				t += Time.deltaTime;
				yield return null;
			}

			yield return null;
			i++;
		}
	}

	/// <summary>
	/// Climb-out jump from jumpPosition to nextPoint on a lower arc (1.5 times JumpVector), with
	/// the shadow hidden in flight and restored before Jump3 ends.
	/// </summary>
	IEnumerator _Jump( HugePool.ActionParam param, Vector3 jumpPosition )
	{
		Vector3 exitPosition							= param.nextPoint + pool.CacheTrans.localPosition;
		Vector3 v1_a									= ( jumpPosition + exitPosition ) * 0.5f;
		Bezier2 bezier_a								= new Bezier2( jumpPosition, v1_a + Character.JumpVector * 1.5f, exitPosition );
		animeManager.Play( CharaAnime.Jump1 );
		while( animeManager.IsPlaying() )
		{
			yield return null;
		}
		animeManager.Play( CharaAnime.Jump2 );
		float time_a									= animeManager.GetAnimeLength( CharaAnime.Jump2 );
		float t_a										= 0f;
		HideShadow();
		while( animeManager.IsPlaying() )
		{
			float ratio_a								= Mathf.Clamp01( t_a / time_a );
			SetPosition( bezier_a.GetPointAtTime( ratio_a ) );
			float deltaTime_a							= Time.deltaTime;
			t_a += deltaTime_a;
			yield return null;
		}
		SetPosition( exitPosition );
		animeManager.Play( CharaAnime.Jump3 );

		RestoreShadow();
		while( animeManager.IsPlaying() )
		{
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// Jump into the water: faces the target, flies on a higher arc, sets depth to the water's z
	/// plus offset, and drops three ripples parented to the pool. The shadow stays hidden for
	/// SWIM_START so the swim keeps it off.
	/// </summary>
	IEnumerator _Jump( HugePool.ActionParam param, Vector3 jumpPosition, GameObject water, Vector3 rippleOffset )
	{
		Vector3 exitPosition							= param.nextPoint + pool.CacheTrans.localPosition;
		this.SetLookDirection( exitPosition );
		Vector3 v1_a									= ( jumpPosition + exitPosition ) * 0.5f;
		Bezier2 bezier_a								= new Bezier2( jumpPosition, v1_a + Character.JumpVector * 2.0f, exitPosition );
		animeManager.Play( CharaAnime.Jump1 );
		while( animeManager.IsPlaying() )
		{
			yield return null;
		}
		animeManager.Play( CharaAnime.Jump2 );
		float time_a									= animeManager.GetAnimeLength( CharaAnime.Jump2 );
		float t_a										= 0f;
		HideShadow();
		while( animeManager.IsPlaying() )
		{
			float ratio_a								= Mathf.Clamp01( t_a / time_a );
			SetPosition( bezier_a.GetPointAtTime( ratio_a ) );
			float deltaTime_a							= Time.deltaTime;
			t_a += deltaTime_a;
			yield return null;
		}
		SetPosition( exitPosition );

		if( water != null )
		{
			Vector3 position							= this.character.transform.position;
			Vector3 pos									= water.transform.position;
			float z										= pos.z + offset;
			position.z									= z;
			this.character.transform.position					= position;
		}

		animeManager.Play( CharaAnime.Jump3 );
		if( ripple != null )
		{
			SoundManager soundManager					= EL_Singleton<SoundManager>.GetInstance();
			Vector3 charaPosition						= this.character.transform.position;
			Vector3 effectPosition						= charaPosition + rippleOffset;
			soundManager.Play( SoundManager.SE.pool, -1 );
			for( int i = 0; i < 3; i++ )
			{
				GameObject rip							= UnityEngine.Object.Instantiate( ripple ) as GameObject;
				rip.transform.position					= effectPosition;
				Vector3 p								= rip.transform.localPosition;
				// Local z of the clone is set to NORMALIZE_POSITION_REVISION before parenting
				// under the pool.
				p.z = NORMALIZE_POSITION_REVISION;
				rip.transform.localPosition				= p;
				rip.transform.rotation					= Quaternion.identity;
				rip.SetParent( pool.CacheTrans );
				rip.SetActive( true );
			}
		}
		if( param.actionType != HugePool.ACTION_TYPE.SWIM_START )
		{
			RestoreShadow();
		}

		while( animeManager.IsPlaying() )
		{
			yield return null;
		}
		PlayLoop( CharaAnime.Wait );
		WaitForSecond( 1f );
		yield return null;
	}

	/// <summary>
	/// Hides the shadow and marks the pool as in use for swimming while the character swims from
	/// its water-depth position to nextPoint at the routine's random speed in SwimLoop, then plays
	/// SwimEnd and Wait, clears Swimming, and ends with one or more ripple cheers.
	/// </summary>
	IEnumerator _Swim( HugePool.ActionParam param, GameObject water, Vector3 rippleOffset )
	{
		HideShadow();
		pool.Swimming							= true;
		Vector3 position						= this.character.transform.position;
		position.z								= water.transform.position.z + this.offset;
		this.character.transform.position				= position;
		Vector3 currentPosition					= this.GetPosition();
		Vector3 nextPosition					= param.nextPoint + pool.CacheTrans.localPosition;
		// Keeping the current z makes the swim a flat path at water depth.
		nextPosition.z							= currentPosition.z;
		float zValue							= currentPosition.z - 0.001f;
		bool complete							= false;
		PlayAnimeAsync( CharaAnime.SwimStart );
		yield return null;
		GotoLinerAssignedCharaAnime( nextPosition, speed, CharaAnime.SwimLoop, true, false, null );
		yield return null;
		complete								= true;
		if( complete )
		{
			PlayAnimeAsync( CharaAnime.SwimEnd );
			Vector3 p								= this.character.transform.position;
			Vector3 waterPos						= water.transform.position;
			p.z										= waterPos.z + offset;
			this.character.transform.position				= p;
			yield return null;
			PlayAnimeAsync( CharaAnime.Wait );
			yield return null;
		}
		PlayLoop( CharaAnime.Wait );
		pool.Swimming								= false;

		WaitForSecond( 1f );
		yield return null;
		Vector3 charaPosition					= this.character.transform.position;
		Vector3 effectPosition					= charaPosition + rippleOffset;
		// The cheering ripples sit 0.05 lower in z than the character.
		effectPosition.z						= effectPosition.z - 0.05f;

		// Redraws its bound on each check like the dive cheers, so it runs at least once.
		for( int i = 0; i < UnityEngine.Random.Range( 1, 4 ); i++ ){
			animeManager.Play( CharaAnime.GladMute, null );
			exSpriteAnimation anime				= animeManager.exSpriteAnime;

			while( animeManager.IsPlaying() ){
				int frameIndex					= anime.GetCurFrameIndex();
				if( frameIndex == 6 )
				{
					InstantiateRipple( effectPosition );
					EL_Singleton<SoundManager>.GetInstance().Play( SoundManager.SE.Ripple, -1 );
				}
				yield return null;
			}
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// A Jump1 exit leaps out with the shadow hidden; any other walks out with the shadow back,
	/// adding a Glad play when nextAnime is Glad.
	/// </summary>
	IEnumerator _Exit( HugePool.ActionParam param )
	{
		Vector3 nextPoint								= param.nextPoint + pool.CacheTrans.localPosition;
		if( param.nextAnime == CharaAnime.Jump1 )
		{
			this.HideShadow();
			this.Jump( nextPoint, true );
			yield return null;

		}else{
			this.RestoreShadow();
			this.GotoWalkLinerNoNormalize( nextPoint );
			yield return null;
			if( param.nextAnime == CharaAnime.Glad )
			{
				PlayAnimeAsync( CharaAnime.Glad );
				yield return null;
			}
		}
	}

	/// <summary>
	/// Entering the water is the water-aware _Jump starting from the current position.
	/// </summary>
	IEnumerator _SwimStart( HugePool.ActionParam param, GameObject water, Vector3 rippleOffset )
	{
		RunAsyncAndBlockedResume( _Jump( param, GetPosition(), water, rippleOffset ) );
		yield return null;

	}

	/// <summary>
	/// CLIMB steps run without changing facing, others run normally; with stop, Wait plays once for
	/// its full length.
	/// </summary>
	IEnumerator _Move( HugePool.ActionParam param, Vector3 nextPoint, bool stop = false )
	{
		if( param.actionType == HugePool.ACTION_TYPE.CLIMB ){
			GotoRunningLinerNoDirection( nextPoint, false, false, true );
		}else{
			GotoRunningLinerNoNormalize( new Vector3[]{ nextPoint }, false );
		}
		yield return null;
		if( stop ){
			animeManager.Play( CharaAnime.Wait );
			WaitForSecond( animeManager.GetAnimeLength( CharaAnime.Wait ) );
			yield return null;
		}
	}

	/// <summary>
	/// Used by the board queue; with stop it loops Wait instead of timing one play.
	/// </summary>
	IEnumerator _Move( Vector3 nextPoint, bool stop = false )
	{
		GotoRunningLinerNoNormalize( new Vector3[]{ nextPoint }, false );
		yield return null;
		if( stop ){
			animeManager.PlayLoop( CharaAnime.Wait );
			yield return null;
		}
	}

	IEnumerator _Climb( HugePool.ActionParam param, Vector3 nextPoint )
	{
		this.character.SetFront();
		this.character.Direction = decoparts.IsTurned() ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT;
		if( param.nextAnime == CharaAnime.Jump1 )
		{
			RunAsyncAndBlockedResume( _Jump( param, GetPosition() ) );
			yield return null;
		}
		else{
			RunAsyncAndBlockedResume(_Move( param, nextPoint ));
			yield return null;
		}
	}

	/// <summary>
	/// On an unturned pool the default faces left and false faces right; a turned pool swaps both.
	/// </summary>
	private void SetCharacterDirection( bool defaultLeft = true )
	{
		if( decoparts.IsTurned()==false )
		{
			this.character.Direction = defaultLeft ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT;
		}
		else
		{
			this.character.Direction = defaultLeft ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT;
		}
	}

	/// <summary>
	/// Writes into localPosition the current position shifted down by the offset when sitting or up
	/// when not, e.g. offset 0.1 moves y from 1.0 to 0.9 or 1.1.
	/// </summary>
	private void SetCharacterPosition( bool sit, float _offset )
	{
		Vector3 p = GetPosition();
		if( sit )
		{
			p.y = p.y - _offset;
		}
		else
		{
			p.y = p.y + _offset;
		}
		this.character.transform.localPosition = p;
	}

	/// <summary>
	/// Clones the ripple prefab at a world position, parents it under the pool transform, and
	/// activates it.
	/// </summary>
	private GameObject InstantiateRipple( Vector3 effectPosition )
	{
		GameObject ripple							= UnityEngine.Object.Instantiate( this.ripple ) as GameObject;
		ripple.transform.position					= effectPosition;
		ripple.transform.rotation					= Quaternion.identity;
		ripple.SetParent( pool.CacheTrans );
		ripple.SetActive( true );

		return ripple;
	}

	IEnumerator _Glad()
	{
		PlayLoop( CharaAnime.Wait );
		// Like the other cheer loops, the bound is redrawn on every check, so the count varies and
		// stays below 20.
		for( int i = 0; i < UnityEngine.Random.Range( 10, 20 ); i++ ){
			PlayAnimeAsync( CharaAnime.GladMute );
			WaitForSecond( animeManager.GetAnimeLength( CharaAnime.GladMute ) );
			yield return null;
			PlayLoop( CharaAnime.Wait );
			WaitForSecond( 0.05f );
			yield return null;
		}
	}

	/// <summary>
	/// While SwimLoop plays, each update finding frame 1 toggles soundEnable, so the ripple sound
	/// plays on every other such update.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if( animeManager.CurrentAnime == CharaAnime.SwimLoop ){
			exSpriteAnimation anime				= animeManager.exSpriteAnime;
			if( anime.GetCurFrameIndex() == 1 ){
				if( soundEnable )
				{
					EL_Singleton<SoundManager>.GetInstance().Play( SoundManager.SE.Ripple, -1 );
				}
				soundEnable					= !soundEnable;
			}
		}
	}
}
