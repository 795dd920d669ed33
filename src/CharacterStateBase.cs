using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the cat behaviour states. The character steps the state every frame: Routine runs as a
/// coroutine, and every action started by an *Async, Goto*, Wait* or Run* call runs beside it; the
/// routine's (or action's) next yield waits until the actions it started have ended.
/// An abort request cancels the actions started as abortable and lets the routine wind down.
/// </summary>
public class CharacterStateBase
{
	public const float DEFAULT_JUMP_SPEED = 4.0f;
	public const float DEFAULT_JUMP_HEIGHT = 1.0f;
	/// <summary>Depth offset of a cat against its own y (and of effects against their parent).</summary>
	public const float NORMALIZE_POSITION_REVISION = -0.01f;

	/// <summary>
	/// One coroutine run by the state: the routine itself or an action.
	/// </summary>
	private class Task
	{
		public IEnumerator routine;
		public bool abortable;
		public bool done;
		public bool canceled;
		public List<Task> waitFor = new List<Task>();
		public bool waitingYield;
		public Action onComplete;
		public Action onCanceled;
	}

	protected Character character;
	protected CharacterAnimeManager animeManager;

	private CharacterState m_State;
	private CharacterStateType m_Type;
	private Character.ROUTINE_TRAITS m_RoutineTraits = Character.ROUTINE_TRAITS.None;

	private List<Task> m_Tasks = new List<Task>();
	private Task m_Main;
	private Task m_Stepping;
	private bool m_AbortRequested;
	private bool m_Quit;
	private bool m_Ending;
	private bool m_Finished;

	public CharacterStateBase(Character chara, CharacterAnimeManager anime, CharacterState state, CharacterStateType type)
	{
		character = chara;
		animeManager = anime;
		m_State = state;
		m_Type = type;
	}

	public CharacterStateBase(Character chara, CharacterAnimeManager anime, CharacterState state)
		: this(chara, anime, state, CharacterStateType.Free)
	{
	}

	public CharacterState State { get { return m_State; } }
	public CharacterStateType Type { get { return m_Type; } }

	public Character.ROUTINE_TRAITS RoutineTraits
	{
		get { return m_RoutineTraits; }
		protected set { m_RoutineTraits = value; }
	}

	//-----------------------------------------------------------------------------------
	// Overridables
	//-----------------------------------------------------------------------------------
	public virtual IEnumerator Routine(object param_, bool resumed)
	{
		yield break;
	}

	/// <summary>Called once when the state ends, however it ends.</summary>
	public virtual void OnFinished()
	{
	}

	/// <summary>Called every frame before the routine steps.</summary>
	public virtual void Update()
	{
	}

	protected virtual void TapReaction()
	{
	}

	//-----------------------------------------------------------------------------------
	// Driving (called by Character)
	//-----------------------------------------------------------------------------------
	public void Start(object param_, bool resumed)
	{
		m_Main = new Task();
		m_Main.routine = Routine(param_, resumed);
		m_Main.abortable = false;
		m_Tasks.Add(m_Main);
	}

	/// <summary>Steps the routine and the running actions once. Returns false once all have ended.</summary>
	public bool Step()
	{
		if (m_Finished)
		{
			return false;
		}
		if (!m_Ending)
		{
			Update();
		}
		// Tasks started during this pass join the list and take their first step in it.
		for (int i = 0; i < m_Tasks.Count; i++)
		{
			var task = m_Tasks[i];
			if (!task.done)
			{
				_StepTask(task);
			}
			if (m_Finished)
			{
				return false;
			}
		}
		m_Tasks.RemoveAll(t => t.done);
		if (!m_Ending && (m_Main == null || m_Main.done || m_Quit))
		{
			// Whatever is left running stops; what OnFinished starts (a walk back) is let finish.
			foreach (var task in m_Tasks)
			{
				_Cancel(task);
			}
			m_Tasks.Clear();
			m_Ending = true;
			OnFinished();
		}
		if (m_Ending && m_Tasks.Count == 0)
		{
			m_Finished = true;
			return false;
		}
		return true;
	}

	/// <summary>Ends the state at once: every action stops and OnFinished runs.</summary>
	public void Terminate()
	{
		if (m_Finished)
		{
			return;
		}
		foreach (var task in m_Tasks)
		{
			task.done = true;
			task.canceled = true;
		}
		_Finish();
	}

	public void RequestAbort()
	{
		if (m_AbortRequested)
		{
			return;
		}
		m_AbortRequested = true;
		foreach (var task in m_Tasks)
		{
			if (task.abortable && !task.done)
			{
				_Cancel(task);
			}
		}
	}

	public void Tap()
	{
		TapReaction();
	}

	/// <summary>Puts another routine in place of the running one, stopping every action.</summary>
	protected void ReplaceRoutine(IEnumerator routine)
	{
		foreach (var task in m_Tasks)
		{
			if (!task.done)
			{
				_Cancel(task);
			}
		}
		m_Main = new Task();
		m_Main.routine = routine;
		m_Tasks.Add(m_Main);
	}

	private void _Finish()
	{
		if (m_Finished)
		{
			return;
		}
		m_Finished = true;
		if (!m_Ending)
		{
			m_Ending = true;
			OnFinished();
		}
	}

	private void _Cancel(Task task)
	{
		task.done = true;
		task.canceled = true;
		foreach (var sub in task.waitFor)
		{
			if (!sub.done)
			{
				_Cancel(sub);
			}
		}
		if (task.onCanceled != null)
		{
			task.onCanceled();
		}
	}

	private void _StepTask(Task task)
	{
		foreach (var sub in task.waitFor)
		{
			if (!sub.done)
			{
				return;
			}
		}
		task.waitFor.Clear();
		if (task.waitingYield)
		{
			return;
		}
		if (task.routine == null)
		{
			_Complete(task);
			return;
		}
		var before = m_Stepping;
		m_Stepping = task;
		bool more;
		try
		{
			more = task.routine.MoveNext();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			more = false;
		}
		finally
		{
			m_Stepping = before;
		}
		if (task.done)
		{
			return;
		}
		if (!more)
		{
			task.routine = null;
			if (task.waitFor.Count == 0)
			{
				_Complete(task);
			}
			return;
		}
		object current = task.routine.Current;
		if (current != null && !(current is int))
		{
			// Waits other than a frame (WaitForSeconds, ...) are left to the engine's coroutines.
			task.waitingYield = true;
			if (!character.gameObject.activeInHierarchy || character.StartCoroutine(_WaitYield(task, current)) == null)
			{
				task.waitingYield = false;
			}
		}
	}

	private IEnumerator _WaitYield(Task task, object instruction)
	{
		yield return instruction;
		task.waitingYield = false;
	}

	private void _Complete(Task task)
	{
		task.done = true;
		if (task.onComplete != null)
		{
			task.onComplete();
		}
	}

	/// <summary>
	/// Starts an action. The routine (or action) that is stepping waits for it at its next yield.
	/// An abortable action does not start at all once an abort is requested.
	/// </summary>
	private Task _Run(IEnumerator routine, bool abortable, Action onComplete = null, Action onCanceled = null)
	{
		var task = new Task();
		task.routine = routine;
		task.abortable = abortable;
		task.onComplete = onComplete;
		task.onCanceled = onCanceled;
		if (abortable && m_AbortRequested)
		{
			task.done = true;
			task.canceled = true;
			return task;
		}
		if (m_Stepping != null)
		{
			m_Stepping.waitFor.Add(task);
		}
		m_Tasks.Add(task);
		return task;
	}

	//-----------------------------------------------------------------------------------
	// State control
	//-----------------------------------------------------------------------------------
	public bool RequestingAbort()
	{
		return m_AbortRequested;
	}

	/// <summary>Ends this state at the routine's next yield; the character goes on to the next state.</summary>
	public void QuitCurrentState()
	{
		m_Quit = true;
	}

	/// <summary>Leaves the routine at its next yield, keeping any state change already asked for.</summary>
	protected void Exit()
	{
		m_Quit = true;
	}

	/// <summary>Runs a routine that no abort request cuts short; the caller's next yield waits for it.</summary>
	protected void RunAsyncAndBlockedResume(IEnumerator routine, Action onComplete = null, Action onCanceled = null)
	{
		_Run(routine, false, onComplete, onCanceled);
	}

	protected void WaitForSecond(float second)
	{
		_Run(_Wait(second), false);
	}

	protected void WaitForSecondWithRequestingAbort(float second)
	{
		_Run(_Wait(second), true);
	}

	private IEnumerator _Wait(float second)
	{
		float t = 0f;
		while (t < second)
		{
			t += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>Plays the glad animation, then ends the state.</summary>
	protected void GladAndQuit()
	{
		_Run(_GladAndQuit(), false);
	}

	private IEnumerator _GladAndQuit()
	{
		PlayAnimeAsync(CharaAnime.Glad, 2, false);
		yield return null;
		QuitCurrentState();
	}

	//-----------------------------------------------------------------------------------
	// Position, rotation, direction
	//-----------------------------------------------------------------------------------
	/// <summary>Gives a map position the depth of its height, so cats further up draw behind.</summary>
	public static Vector3 NormalizePosition(Vector3 p)
	{
		p.z = p.y + NORMALIZE_POSITION_REVISION;
		return p;
	}

	protected Vector3 GetPosition()
	{
		return character.transform.localPosition;
	}

	protected void SetPosition(Vector3 p)
	{
		character.transform.localPosition = p;
	}

	protected void SetNormalizePosition()
	{
		SetPosition(NormalizePosition(GetPosition()));
	}

	/// <summary>Signed angle about z in degrees.</summary>
	protected float GetRotate()
	{
		return Mathf.DeltaAngle(0f, character.transform.localEulerAngles.z);
	}

	protected void SetRotate(float angle)
	{
		character.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
	}

	/// <summary>Faces the point, left or right and front or back.</summary>
	protected void SetLookDirection(Vector3 target)
	{
		Vector3 v = target - GetPosition();
		if (Mathf.Approximately(v.x, 0f) && Mathf.Approximately(v.y, 0f))
		{
			return;
		}
		character.Direction = character.GetDirectionByVector(v);
		animeManager.UpdateImage();
	}

	/// <summary>Faces the point left or right only.</summary>
	protected void SetLookDirectionLR(Vector3 target, bool updateImage = true)
	{
		float dx = target.x - GetPosition().x;
		if (Mathf.Approximately(dx, 0f))
		{
			return;
		}
		character.SetLeftOrRight(dx < 0f);
		if (updateImage)
		{
			animeManager.UpdateImage();
		}
	}

	protected void HideShadow()
	{
		animeManager.SetActiveShadow(false);
	}

	protected void RestoreShadow()
	{
		animeManager.SetActiveShadow(true);
	}

	/// <summary>True when the map cell under the point can be walked into.</summary>
	protected bool IsMovable(Vector3 p)
	{
		var map = MapController.sInstance;
		if (map == null || !map.Inside((Vector2)p))
		{
			return false;
		}
		Vector2Int coord = map.Position2NearCoord(p);
		foreach (var offset in MapController.gridAdjustOffset)
		{
			bool jump, highCost;
			if (map.IsMovable(coord + offset, coord, out jump, out highCost))
			{
				return true;
			}
		}
		return false;
	}

	//-----------------------------------------------------------------------------------
	// Animation
	//-----------------------------------------------------------------------------------
	protected void PlayLoop(CharaAnime anime)
	{
		animeManager.PlayLoop(anime);
	}

	/// <summary>Starts the loop only when that animation is not already playing.</summary>
	protected void PlayLoopOnlyOnce(CharaAnime anime)
	{
		if (animeManager.CurrentAnime != anime || !animeManager.IsLoop)
		{
			animeManager.PlayLoop(anime);
		}
	}

	protected void PlayAnimeAsync(CharaAnime anime, bool abortable)
	{
		PlayAnimeAsync(anime, 1, abortable);
	}

	/// <summary>Plays the animation count times over.</summary>
	protected void PlayAnimeAsync(CharaAnime anime, int count = 1, bool abortable = true)
	{
		_Run(_PlayAnime(anime, count), abortable);
	}

	private IEnumerator _PlayAnime(CharaAnime anime, int count)
	{
		for (int i = 0; i < count; i++)
		{
			animeManager.Play(anime);
			float length = animeManager.GetAnimeLength(anime);
			float t = 0f;
			do
			{
				yield return null;
				t += Time.deltaTime;
			} while (t < length && animeManager.IsPlaying());
		}
	}

	/// <summary>Plays the animation once and waits for its length.</summary>
	protected void PlayAnimeAndWaitTime(CharaAnime anime, bool abortable = true)
	{
		animeManager.Play(anime);
		_Run(_Wait(animeManager.GetAnimeLength(anime)), abortable);
	}

	protected void PlayAngryOrHeartBrokenAnimeAsync()
	{
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			PlayAnimeAsync(CharaAnime.Angry, 1, false);
		}
		else
		{
			PlayAnimeAsync(CharaAnime.Heartbroken2, 3, false);
		}
	}

	/// <summary>Looks left and right by turns for the time given.</summary>
	protected void LookAround(float time, bool abortable = true, float interval = 0.5f)
	{
		_Run(_LookAround(time, interval), abortable);
	}

	private IEnumerator _LookAround(float time, float interval)
	{
		animeManager.PlayLoop(CharaAnime.Wait);
		float t = 0f;
		float next = interval;
		while (t < time)
		{
			t += Time.deltaTime;
			if (t >= next)
			{
				next += interval;
				character.SetLeftOrRight((character.Direction & Character.DIRECTION.RIGHT) != 0);
				animeManager.UpdateImage();
			}
			yield return null;
		}
	}

	//-----------------------------------------------------------------------------------
	// Timed moves with an animation
	//-----------------------------------------------------------------------------------
	/// <summary>Moves to the point while the animation plays once; a time below 0 takes the animation's length.</summary>
	protected void PlayAnimeAndMoveAsync(CharaAnime anime, Vector3 to, float time)
	{
		_Run(_AnimeAndTransform(anime, false, () => to, Vector3.zero, null, time), false);
	}

	/// <summary>Moves to the point the function gives each frame (plus offset).</summary>
	protected void PlayAnimeAndMoveAsync(CharaAnime anime, Func<Vector3> to, Vector3 offset, float time)
	{
		_Run(_AnimeAndTransform(anime, false, to, offset, null, time), false);
	}

	protected void PlayLoopAnimeAndMoveAsync(CharaAnime anime, Vector3 to, float time)
	{
		_Run(_AnimeAndTransform(anime, true, () => to, Vector3.zero, null, time), false);
	}

	/// <summary>Moves to the point and turns to the angle while the animation plays once.</summary>
	protected void PlayAnimeAndTransformAsync(CharaAnime anime, Vector3 to, float rotate, float time)
	{
		_Run(_AnimeAndTransform(anime, false, () => to, Vector3.zero, rotate, time), false);
	}

	protected void PlayLoopAnimeAndTransformAsync(CharaAnime anime, Vector3 to, float rotate, float time)
	{
		_Run(_AnimeAndTransform(anime, true, () => to, Vector3.zero, rotate, time), false);
	}

	protected void PlayLoopAnimeAndTransformAsync(CharaAnime anime, Vector3 to, float time)
	{
		_Run(_AnimeAndTransform(anime, true, () => to, Vector3.zero, null, time), false);
	}

	private IEnumerator _AnimeAndTransform(CharaAnime anime, bool loop, Func<Vector3> to, Vector3 offset, float? rotate, float time)
	{
		if (loop)
		{
			animeManager.PlayLoop(anime);
		}
		else
		{
			animeManager.Play(anime);
		}
		if (time < 0f)
		{
			time = animeManager.GetAnimeLength(anime);
		}
		Vector3 from = GetPosition();
		float fromRotate = GetRotate();
		float t = 0f;
		while (t < time)
		{
			t += Time.deltaTime;
			float r = Mathf.Clamp01(t / time);
			SetPosition(Vector3.Lerp(from, to() + offset, r));
			if (rotate.HasValue)
			{
				SetRotate(Mathf.LerpAngle(fromRotate, rotate.Value, r));
			}
			yield return null;
		}
		SetPosition(to() + offset);
		if (rotate.HasValue)
		{
			SetRotate(rotate.Value);
		}
		// A one-shot animation longer than the move is let finish.
		while (!loop && animeManager.IsPlaying() && animeManager.CurrentAnime == anime)
		{
			yield return null;
		}
	}

	//-----------------------------------------------------------------------------------
	// Straight moves
	//-----------------------------------------------------------------------------------
	protected void GotoWalkLiner(Vector3 to, Action onFinished = null)
	{
		_Run(_Liner(new[] { NormalizePosition(to) }, CharaAnime.Walk, character.WalkSpeed, true, true), true, onFinished);
	}

	protected void GotoWalkLinerNoNormalize(Vector3 to, Action onFinished = null)
	{
		_Run(_Liner(new[] { to }, CharaAnime.Walk, character.WalkSpeed, true, false), true, onFinished);
	}

	protected void GotoRunningLiner(Vector3 to, bool abortable = true, bool setDirection = true)
	{
		_Run(_Liner(new[] { NormalizePosition(to) }, CharaAnime.Run, character.RunningSpeed, setDirection, true), abortable);
	}

	/// <summary>Runs through the point at the running speed times speedRate.</summary>
	protected void GotoRunningLinerNoNormalize(Vector3 to, bool abortable = true, float speedRate = 1f)
	{
		GotoRunningLinerNoNormalize(new[] { to }, abortable, speedRate);
	}

	protected void GotoRunningLinerNoNormalize(Vector3[] points, bool abortable = true, float speedRate = 1f)
	{
		_Run(_Liner(points, CharaAnime.Run, character.RunningSpeed * speedRate, true, false), abortable);
	}

	/// <summary>Runs to the point keeping the facing the cat has.</summary>
	protected void GotoRunningLinerNoDirection(Vector3 to, bool abortable, bool normalize, bool playAnime)
	{
		_Run(_Liner(new[] { normalize ? NormalizePosition(to) : to }, playAnime ? CharaAnime.Run : CharaAnime.None, character.RunningSpeed, false, false), abortable);
	}

	/// <summary>Runs to the point keeping the facing that was set before.</summary>
	protected void KeepGotoNoNormalize(Vector3 to)
	{
		_Run(_Liner(new[] { to }, CharaAnime.Run, character.RunningSpeed, false, false), true);
	}

	/// <summary>Moves with the given animation at the running speed times speedRate.</summary>
	protected void GotoSpecifyAnimeLiner(Vector3 to, CharaAnime anime, bool abortable, float speedRate)
	{
		_Run(_Liner(new[] { to }, anime, character.RunningSpeed * speedRate, true, false), abortable);
	}

	/// <summary>Moves at the given speed (units a second) with the given animation, looped or once.</summary>
	protected void GotoLinerAssignedCharaAnime(Vector3 to, float speed, CharaAnime anime, bool loop, bool abortable, Action onFinished)
	{
		if (!loop)
		{
			animeManager.Play(anime);
			anime = CharaAnime.None;
		}
		_Run(_Liner(new[] { to }, anime, speed, true, false), abortable, onFinished);
	}

	/// <summary>Slides to the point while tumbling.</summary>
	protected void GotoTumbleLiner(Vector3 to)
	{
		_Run(_AnimeAndTransform(CharaAnime.Tumble, false, () => to, Vector3.zero, null, -1f), false);
	}

	/// <summary>Walks to the point, or runs once an abort is requested (also part way).</summary>
	protected void GotoRunningOrWalkNoNormalizeIfAbort(Vector3 to)
	{
		_Run(_WalkOrRunIfAbort(to), false);
	}

	private IEnumerator _WalkOrRunIfAbort(Vector3 to)
	{
		SetLookDirection(to);
		CharaAnime playing = CharaAnime.None;
		while (true)
		{
			bool run = RequestingAbort();
			CharaAnime anime = run ? CharaAnime.Run : CharaAnime.Walk;
			if (anime != playing)
			{
				animeManager.PlayLoop(anime);
				playing = anime;
			}
			float speed = run ? character.RunningSpeed : character.WalkSpeed;
			Vector3 p = GetPosition();
			Vector3 d = to - p;
			float step = speed * Time.deltaTime;
			if (((Vector2)d).magnitude <= step)
			{
				SetPosition(to);
				break;
			}
			SetPosition(p + d * (step / ((Vector2)d).magnitude));
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	/// <summary>Runs along the path's points at the running speed times speedRate.</summary>
	protected void MovePathAsync(MovePath path, float speedRate)
	{
		var points = new List<Vector3>();
		foreach (var point in path.points)
		{
			points.Add(point.position);
		}
		_Run(_Liner(points.ToArray(), CharaAnime.Run, character.RunningSpeed * speedRate, true, false), true);
	}

	/// <summary>
	/// Moves through the points at a constant speed over the ground (z follows along), playing the
	/// loop animation while moving and the wait loop on arrival.
	/// </summary>
	private IEnumerator _Liner(Vector3[] points, CharaAnime anime, float speed, bool setDirection, bool normalize)
	{
		if (anime != CharaAnime.None)
		{
			animeManager.PlayLoop(anime);
		}
		if (anime == CharaAnime.Run)
		{
			CharacterAnimeManager.PlayRunningSE = true;
		}
		speed = Mathf.Max(speed, 0.01f);
		foreach (var target in points)
		{
			Vector3 from = GetPosition();
			if (setDirection)
			{
				SetLookDirection(target);
			}
			float length = ((Vector2)(target - from)).magnitude;
			float time = length / speed;
			float t = 0f;
			while (t < time)
			{
				t += Time.deltaTime;
				Vector3 p = Vector3.Lerp(from, target, Mathf.Clamp01(t / time));
				SetPosition(normalize ? NormalizePosition(p) : p);
				if (anime == CharaAnime.Run)
				{
					CharacterAnimeManager.PlayRunningSE = true;
				}
				yield return null;
			}
			SetPosition(normalize ? NormalizePosition(target) : target);
		}
		if (anime != CharaAnime.None)
		{
			animeManager.PlayLoop(CharaAnime.Wait);
		}
	}

	//-----------------------------------------------------------------------------------
	// Moves over the map
	//-----------------------------------------------------------------------------------
	/// <summary>Runs over the map to the point offset from the model (an offset already turned with it).</summary>
	protected void GotoRunning(ObjectManager model, Vector3 offset, bool abortable = true)
	{
		GotoMapPosition(model.transform.localPosition + offset, true, abortable);
	}

	/// <summary>Walks or runs over the map cells to the point, going round what cannot be passed.</summary>
	protected void GotoMapPosition(Vector3 target, bool run, bool abortable)
	{
		var path = FindMapPath(GetPosition(), target);
		path.Add(target);
		GotoMapPath(path.ToArray(), run, abortable);
	}

	/// <summary>Walks or runs through the points one after another.</summary>
	protected void GotoMapPath(Vector3[] points, bool run, bool abortable)
	{
		_Run(_Liner(points, run ? CharaAnime.Run : CharaAnime.Walk, run ? character.RunningSpeed : character.WalkSpeed, true, false), abortable);
	}

	/// <summary>
	/// Cell walk positions from the cell at from to the cell at to (both left out), found breadth
	/// first over movable neighbours; empty when the two share a cell or no way is found.
	/// </summary>
	protected static List<Vector3> FindMapPath(Vector3 from, Vector3 to)
	{
		var result = new List<Vector3>();
		var map = MapController.sInstance;
		if (map == null)
		{
			return result;
		}
		Vector2Int start = map.Position2NearCoord(from);
		Vector2Int goal = map.Position2NearCoord(to);
		if (start == goal)
		{
			return result;
		}
		var previous = new Dictionary<Vector2Int, Vector2Int>();
		var queue = new Queue<Vector2Int>();
		previous[start] = start;
		queue.Enqueue(start);
		bool found = false;
		while (queue.Count > 0 && !found)
		{
			Vector2Int cur = queue.Dequeue();
			foreach (var offset in MapController.gridAdjustOffset)
			{
				Vector2Int next = cur + offset;
				if (previous.ContainsKey(next) || !map.Inside(next))
				{
					continue;
				}
				bool jump, highCost;
				// The goal cell is often under a decoration; it is entered whatever it holds.
				if (next != goal && !map.IsMovable(cur, next, out jump, out highCost))
				{
					continue;
				}
				previous[next] = cur;
				if (next == goal)
				{
					found = true;
					break;
				}
				queue.Enqueue(next);
			}
		}
		if (!found)
		{
			return result;
		}
		for (Vector2Int c = previous[goal]; c != start; c = previous[c])
		{
			result.Insert(0, map.GetCharaWalkPositionByCoord(c));
		}
		return result;
	}

	/// <summary>Runs to a movable cell about distance cells away from the center, on the far side.</summary>
	protected void Escape(Vector3 center, int distance)
	{
		var map = MapController.sInstance;
		if (map == null)
		{
			return;
		}
		Vector2Int centerCoord = map.Position2NearCoord(center);
		Vector2Int best = map.Position2NearCoord(GetPosition());
		int bestScore = -1;
		for (int x = -distance; x <= distance; x++)
		{
			for (int y = -distance; y <= distance; y++)
			{
				Vector2Int c = centerCoord + new Vector2Int(x, y);
				int d = Mathf.Abs(x) + Mathf.Abs(y);
				if (d > distance || !map.Inside(c) || !IsMovable(map.GetCharaWalkPositionByCoord(c)))
				{
					continue;
				}
				if (d > bestScore || (d == bestScore && UnityEngine.Random.Range(0, 2) == 0))
				{
					bestScore = d;
					best = c;
				}
			}
		}
		GotoMapPosition(map.GetCharaWalkPositionByCoord(best), true, false);
	}

	//-----------------------------------------------------------------------------------
	// Jumps
	//-----------------------------------------------------------------------------------
	/// <summary>Crouches, flies an arc to the point and lands.</summary>
	protected void PlayJumpMotionAsync(Vector3 to, float speed = DEFAULT_JUMP_SPEED, float height = DEFAULT_JUMP_HEIGHT)
	{
		_Run(_Jump(() => to, GetPosition, Vector3.zero, speed, height, false), false);
	}

	/// <summary>Jumps from where from gives (plus offset) to where to gives; both are asked again each frame.</summary>
	protected void PlayJumpMotionToGroundAsync(Func<Vector3> to, Func<Vector3> from, Vector3 offset, float speed, float height)
	{
		_Run(_Jump(to, from, offset, speed, height, true), false);
	}

	protected void Jump(Vector3 to, bool normalize)
	{
		PlayJumpMotionAsync(normalize ? NormalizePosition(to) : to);
	}

	private IEnumerator _Jump(Func<Vector3> to, Func<Vector3> from, Vector3 offset, float speed, float height, bool followFrom)
	{
		Vector3 start = from() + offset;
		SetLookDirection(to());
		animeManager.Play(CharaAnime.Jump1);
		while (animeManager.IsPlaying())
		{
			if (followFrom)
			{
				start = from() + offset;
				SetPosition(start);
			}
			yield return null;
		}
		animeManager.Play(CharaAnime.Jump2);
		Vector3 end = to();
		float length = new Bezier2(start, (start + end) * 0.5f + Character.JumpVector * height, end).GetLength();
		float time = Mathf.Max(length / Mathf.Max(speed, 0.01f), 0.1f);
		float t = 0f;
		while (t < time)
		{
			t += Time.deltaTime;
			end = to();
			var bezier = new Bezier2(start, (start + end) * 0.5f + Character.JumpVector * height, end);
			SetPosition(bezier.GetPointAtTime(Mathf.Clamp01(t / time)));
			yield return null;
		}
		SetPosition(to());
		animeManager.Play(CharaAnime.Jump3);
		while (animeManager.IsPlaying())
		{
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Wait);
	}
}
