/*
 * Runs a decoration that characters enter through numbered entry points, tracking who is inside
 * and driving its doors, windows, ghost and window animations and a set of wall clocks. IsUsable
 * claims a free, nearby entry point, raises the occupancy counters and returns a RoutineParam of
 * turn-corrected route points, and Finish releases one slot or all of them. Doors and windows are
 * reference-counted, so they stay open until the last opener closes them. Every fifth frame Update
 * reads the system clock, turns the clock hands and starts an hourly chime when the minute changes
 * from 59 to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbolishedSchool : DecopartsManager
{
	[System.Serializable]
	class Clock
	{
		public exSprite minuteHand;
		public exSprite hourHand;
	}
	
	[System.Serializable]
	class CharacterRoutes
	{
		public Vector3[] route;
	}

	[SerializeField]
	CharacterState changeState = CharacterState.Decoparts_AbolishedSchool;
	[SerializeField]
    bool simultaneousUse;
	[SerializeField]
	Vector3[] entryPoint;
	[SerializeField]
	Vector3[] inPoints;
	[SerializeField]
	Vector3[] outPoints;
	[SerializeField]
	Vector3[] actionWaitPoint;
	[SerializeField]
	Vector3[] actionPoint;
	[SerializeField]
	Vector3[] exitPoint;
	[SerializeField]
	CharaAnime[] charaAnime;
	[SerializeField]
	float minActionTime;
	[SerializeField]
	float maxActionTime;
	[SerializeField]
	GameObject door_close;
	[SerializeField]
	GameObject door_open;
	[SerializeField]
	GameObject window_close;
	[SerializeField]
	GameObject window_open;
	[SerializeField]
	string[] animNames;
	[SerializeField]
	Animation[] phenomAnimations;
	[SerializeField]
	Animation[] windowAnimations;
	/// <summary>
	/// Number of characters currently claimed by IsUsable and not yet released by Finish; never
	/// left below zero.
	/// </summary>
	int enteringCount;
    /// <summary>
    /// Reference count of OpenDoor calls not yet matched by CloseDoor; the door shows open while it
    /// is above zero.
    /// </summary>
    int openingDoorCount;
	/// <summary>
	/// Same kind of reference count as openingDoorCount, but for the window objects.
	/// </summary>
	int actionCount;
	Animation decoAnimation;
	[SerializeField]
	Clock[] clocks;
	[SerializeField]
	SoundManager.SE timeSignalSE;
	[SerializeField]
	float timeSignalInterval;
	/// <summary>
	/// Starts at -1 so the first clock reading can never look like a change from 59 to 0 and chime.
	/// </summary>
	int beforeMinute = -1;

	/// <summary>
	/// One flag per attract slot, added in Awake and indexed by entry point index, so the entry,
	/// action and exit arrays need at least attracts elements.
	/// </summary>
	List<bool> isEntry = new List<bool>();

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoint);
	}

	/// <summary>
	/// With simultaneous use, the part is busy only once every slot is taken; otherwise one
	/// entering character is enough.
	/// </summary>
	public override bool IsBusy()
	{
		if (simultaneousUse)
		{
			return IsAllBusy();
		}

		return this.enteringCount > 0;
	}

	public override bool IsAllBusy()
	{
		return this.enteringCount >= this.attracts;
	}

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
		if (simultaneousUse)
		{
			return isEntry[entryPointIndex];
		}
		else
		{
			return IsBusy();
		}
    }

	public override bool IsPlayingAnimation()
	{
		return IsBusy();
	}

	/// <summary>
	/// Releases one slot. The count is clamped so that an extra Finish call cannot push it below
	/// zero.
	/// </summary>
	public void Finish(int index)
	{
		enteringCount--;
		if (enteringCount < 0)
		{
			enteringCount = 0;
		}

		isEntry[index] = false;
	}

	/// <summary>
	/// Releases every slot and zeroes both counters. The following CloseDoor and CloseWindow then
	/// drop the counters to -1, clamp them back to 0 and show the closed objects.
	/// </summary>
	public void Finish()
	{
		enteringCount = 0;
        for (var i = 0; i < this.attracts; i++)
        {
            isEntry[i] = false;
        }

        openingDoorCount = 0;
		actionCount = 0;

		CloseDoor();
		CloseWindow();
	}

    protected override void Awake()
    {
        base.Awake();
        this.enteringCount = 0;

        // isEntry has to be filled here, before IsUsable or IsBusyByEntryPoint index it.
        for (var i = 0; i < this.attracts; i++)
        {
            isEntry.Add(false);
        }
		// With the counters at zero, these calls clamp them and force the closed door and window
		// objects on at startup.
		CloseDoor();		
		CloseWindow();
		this.decoAnimation = this.transform.GetComponent<Animation>();
	}

	public bool IsAnimating() {
		return this.decoAnimation.isPlaying;
	}

	/// <summary>
	/// Clip names are built from the index, for example "W" and index 2 give "W_2", or "W_2___turn"
	/// when the part is turned; an index past windowAnimations does nothing.
	/// </summary>
	public void PlayWindowAnimation(int index) {
		// The window clip is the second name.
		if (this.decoAnimation != null && animNames.Length > 1 && windowAnimations.Length > 0) {
			if (windowAnimations.Length <= index) {
				return;
			}

			if (IsTurned()) {
				windowAnimations[index].Play(animNames[1] + "_" + index + "___turn");
			} else {
				windowAnimations[index].Play(animNames[1] + "_" + index);
			}
		}
	}

	/// <summary>
	/// Plays the first name on the chosen phenomenon Animation, with the "___turn" suffix when the
	/// part is turned.
	/// </summary>
	public void PlayGhostAnimation(int index) {
		if (this.decoAnimation != null && animNames.Length > 0 && phenomAnimations.Length > 0) {
			if (IsTurned()) {
				phenomAnimations[index].Play(animNames[0] + "___turn");
			} else {
				phenomAnimations[index].Play(animNames[0]);
			}
		}
	}

    protected override Param IsUsable(Character chara)
    {
        // 使用中はTRUEが返るので、同時使用不可は除外して続きを判定
        if (!simultaneousUse && this.IsBusy())
        {
            return null;
        }
		
        var localSrcPos = chara.transform.localPosition - transform.localPosition;
		// Scans slots in order and claims the first one that is free and within
		// ENTRY_DISTANCE_LIMIT_SQR of the character, compared as squared distances.
		for (int i = 0; i < attracts; i++)
		{
	        if (isEntry[i])
	        {
				continue;
			}

			Vector3 localDestPos = GetEntryPoints()[i];
			Vector3 localActionWaitPos = RevisionTurn(actionWaitPoint[i]);
			Vector3 localActionPos = RevisionTurn(actionPoint[i]);
			Vector3 localExitPos = RevisionTurn(exitPoint[i]);

	        // あまりにも遠いと認知しない
	        if ((localDestPos - localSrcPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
	        {
				continue;
			}

	        // Both counters change before the param is returned, so each successful call must
	        // later be matched by Finish.
	        enteringCount++;
			isEntry[i] = true;
            var param = new RoutineParam();
			param.pointIndex = i;
			param.entryPoint = localDestPos;
			param.inPoints = RevisionTurn(inPoints);
			param.actionWaitPoint = localActionWaitPos;
			param.actionPoint = localActionPos;
			param.outPoints = RevisionTurn(outPoints);
			param.exitPoint = localExitPos;
			var anime = this.charaAnime;
			if (anime != null)
			{
			    // Random.Range with int arguments excludes its maximum, so every element of
			    // charaAnime can be chosen.
			    param.anime = anime[UnityEngine.Random.Range(0, anime.Length)];
			}
			else
			{
			    param.anime = CharaAnime.Wait;
			}

			param.minActionTime = minActionTime;
			param.maxActionTime = maxActionTime;
            return CreateParam(changeState, param);
		}
		return null;
    }

	public void OpenDoor()
	{
		openingDoorCount++;
		door_close.SetActive(false);
		door_open.SetActive(true);
	}

	/// <summary>
	/// Two openers raise the count to 2. The first close leaves 1 and the door stays open, and the
	/// second reaches 0 and shows the closed door.
	/// </summary>
	public void CloseDoor()
	{
		openingDoorCount--;

		if (openingDoorCount <= 0)
        {
			door_close.SetActive(true);
			door_open.SetActive(false);
            openingDoorCount = 0;
        }
	}

	public void OpenWindow()
	{
		actionCount++;
		window_close.SetActive(false);
		window_open.SetActive(true);
	}

	public void CloseWindow()
	{
		actionCount--;

		if (actionCount <= 0)
		{
			window_close.SetActive(true);
			window_open.SetActive(false);
			actionCount = 0;
		}
	}

	private Quaternion eyeRotateLeft;
	private Quaternion eyeRotateRight;

	void Start()
	{
		// Each base rotation is a 30-degree tilt about X applied after a 45-degree turn about Y,
		// to the left or right.
		eyeRotateLeft = Quaternion.Euler(30.0f, 0.0f, 0.0f) * Quaternion.Euler(0.0f, -45.0f, 0.0f);
		eyeRotateRight = Quaternion.Euler(30.0f, 0.0f, 0.0f) * Quaternion.Euler(0.0f, 45.0f, 0.0f);
	}

	Quaternion _CalculateHandRotate(float angle, bool left)
	{
		var q = left ? eyeRotateLeft : eyeRotateRight;
		return q * Quaternion.AngleAxis(angle, new Vector3(0.0f, 0.0f, 1.0f));
	}

	void _UpdateClock(float hAngle, float mAngle, Clock clock)
	{
		// Clocks whose hand parent sits at negative local x use the left-facing rotation.
		bool left = clock.hourHand.transform.parent.localPosition.x < 0.0f;

		clock.hourHand.transform.localPosition = Vector3.zero;
		clock.hourHand.transform.localRotation = _CalculateHandRotate(-hAngle, left);

		clock.minuteHand.transform.localPosition = Vector3.zero;
		clock.minuteHand.transform.localRotation = _CalculateHandRotate(-mAngle, left);
	}

	/// <summary>
	/// An hour of 0 (midnight or noon after h%12) rings twelve times; each ring is spaced by
	/// timeSignalInterval seconds.
	/// </summary>
	IEnumerator _PlaySE(int count)
	{
		if (count == 0)
		{
			count = 12;
		}

		for (int i = 0; i < count; ++i)
		{
			EL_Singleton<SoundManager>.GetInstance().Play(timeSignalSE, 0.8f, Time.frameCount);
			yield return new WaitForSeconds(timeSignalInterval);
		}
	}

	void _UpdateClock()
	{
		var now = System.DateTime.Now;
		int h = now.Hour;
		int m = now.Minute;
		int s = now.Second;

		// Integer division happens before the cast, so the angle is whole degrees: 3:30 gives
		// (180+30)/2 = 105. Afternoon hours give values up to 719, which wrap to the same
		// rotation.
		float hAngle = (float)((h*60 + m)/2);
		// Each minute adds 6 degrees and each 10 seconds adds 1: 30 minutes 20 seconds gives 180 +
		// 2 = 182.
		float mAngle = (float)(m*6 + s/10.0f);

		// Update polls only every fifth frame, but minute 0 lasts a whole minute, so the 59-to-0
		// change is still seen once.
		if (beforeMinute == 59 && m == 0)
		{
			StartCoroutine(_PlaySE(h%12));
		}
		beforeMinute = m;

		foreach (var clock in clocks)
		{
			_UpdateClock(hAngle, mAngle, clock);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (Time.frameCount%5 == 0)
		{
			_UpdateClock();
		}
	}

	/// <summary>
	/// Route data passed to the character through CreateParam; every point has already been
	/// turn-corrected by IsUsable.
	/// </summary>
	public class RoutineParam
	{
		public int pointIndex;
		public Vector3 entryPoint;
		public Vector3[] inPoints;
		public Vector3 actionWaitPoint;
		public Vector3 actionPoint;
		public Vector3[] outPoints;
		public Vector3 exitPoint;
		public CharaAnime anime;
		public float minActionTime;
		public float maxActionTime;
    }
}
