/*
 * Runs a castle decoration that characters can enter, up to a fixed capacity, through a single
 * entry point. IsUsable checks capacity and distance, claims the lowest free slot in isUsingIndex
 * and wraps it in a RoutineParam. Assign, Release, OpenDoor, CloseDoor and SetNotUsingIndex are
 * public counters and flags for callers to keep balanced while a character is inside. Update
 * resets the door while the object is not fixed and otherwise drives random idle animations on the
 * gimmick objects. Tapping spawns particle clones and briefly turns on emitters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Castle : DecopartsManager
{
	/// <summary>
	/// Values are distinct powers of two, so they can be combined as bit flags, e.g. Walk | Jump =
	/// 5.
	/// </summary>
	public enum ActionType
	{
		Walk = 1,
		Run = 2,
		Jump = 4,
		LookAround = 8,
		LookAt = 16,
		OpenDoor = 32,
		CloseDoor = 64,
		Wait = 128,
		Escape = 256,
		Sleep = 512,
		Sit = 1024,
		Pose = 2048,
		Slide = 4096,
	}

	/// <summary>
	/// PlayGimik subtracts one from the value, so Cat selects index 0 and Pumpkin index 1 of
	/// gimikObject and astonishAnime.
	/// </summary>
	public enum GimikType
	{
		None,
		Cat,
		Pumpkin
	}

	[System.Serializable]
	public class Route
	{
		public string routeName;
		public Action[] actions;
		public int nextRoutes;
		public bool returnRoute;
		public bool disableHistory;
		public bool usableSingle;
		public bool isUsing;
		public int relationalRoute;
		public float charaRotate;

		/// <summary>
		/// Excluded from serialization, so it only holds a runtime value and is not saved with the
		/// asset.
		/// </summary>
		[System.NonSerialized]
		public long lastUseTime;
	}

	[System.Serializable]
	public class Action
	{
		public Vector3 point;
		public ActionType type;
		public Vector3 paramPoint;
		public float paramFloat1;
		public float paramFloat2;
		public float randomPosition;
		public GimikType gimik;
	}

	[SerializeField] public Vector3 entryPoint;
	[SerializeField] public Vector3 relayPoint;
	[SerializeField] public int relayRouteMask;

	[SerializeField] public int exitParsent = 20;

	[SerializeField] public Route[] routes;

	[SerializeField] float minAutoGimikAnimeInterval = 3.0f;
	[SerializeField] float maxAutoGimikAnimeInterval = 8.0f;

	[SerializeField] public GameObject[] TapParticle;
	[SerializeField] public Transform[] TapParticlePosition;

	/// <summary>
	/// Compared against catCount in IsAllBusy: with 4, a fifth Assign makes the castle refuse new
	/// characters.
	/// </summary>
	[SerializeField] int capacity = 4;

	/// <summary>
	/// Slot table: an entry is true while its index is handed out. It grows on demand and only
	/// shrinks through SetResetIsUsingIndex.
	/// </summary>
	private List<bool> isUsingIndex = new List<bool>();
	[SerializeField] public Vector3 sitdownOffset;
	public Vector3 baseOffset = new Vector3(0, 0, 0.012f);

	[SerializeField] GameObject[] openDoorObjects;
	[SerializeField] GameObject[] openDoorParticle;
	[SerializeField] GameObject[] closeDoorObjects;

	/// <summary>
	/// Number of OpenDoor calls not yet matched by CloseDoor. The door visuals change only when it
	/// passes through zero.
	/// </summary>
	private int doorCount;

	[SerializeField] GameObject[] gimikObject;
	[SerializeField] AnimationClip[] astonishAnime;
	[SerializeField] AnimationClip[] defaultAnime;
	/// <summary>
	/// Seconds left before the next idle animation attempt. It starts at zero, so the first fixed
	/// Update tries one at once.
	/// </summary>
	private float autoGimikAnimeInterval;

	/// <summary>
	/// Raised by Assign and lowered by Release. It alone decides IsBusy, IsAllBusy and
	/// IsAnimationEnable.
	/// </summary>
	private int catCount;

	public override Vector3[] GetEntryPoints()
	{
		return new Vector3[] { RevisionTurn(entryPoint) };
	}

	public override bool IsBusy()
	{
		return catCount != 0;
	}
	public override bool IsAllBusy()
	{
		return capacity <= catCount;
	}
	public override bool IsPlayingAnimation()
	{
		return false;
	}
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return false;
	}
	public override bool IsAnimationEnable()
	{
		return catCount == 0;
	}

	/// <summary>
	/// After this, the next claims restart from index 0, even if earlier holders have not released
	/// theirs.
	/// </summary>
	public void SetResetIsUsingIndex()
	{
		isUsingIndex.Clear();
	}
	public void SetNotUsingIndex(int index)
	{
		// Indexes past the end of the list are ignored instead of throwing.
		if (index < isUsingIndex.Count)
		{
			isUsingIndex[index] = false;
		}
	}

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public int index;
	}

	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		if (IsAllBusy())
		{
			return null;
		}

		Vector3 from = chara.transform.localPosition;
		// The character's localPosition is measured against this transformed entry point. Beyond
		// the base class distance limit, no slot is claimed.
		Vector3 to = TransformPoint(entryPoint);

		if ((to - from).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)	{
			return null;
		} else {

			// First-fit search. With slots [true, false, true], index 1 is reused. With [true,
			// true], a new slot is appended and index 2 is returned.
			int index = -1;
			for (int i=0, iend=isUsingIndex.Count; i<iend; i++)
				if (isUsingIndex[i] == false)
				{
					isUsingIndex[i] = true;
					index = i;
					break;
				}

			if (index < 0)
			{
				isUsingIndex.Add (true);
				index = isUsingIndex.Count - 1;
			}

			var param = new RoutineParam ();
			param.entryPoint = to;
			param.index = index;

			return CreateParam(CharacterState.Decoparts_Castle, param);
		}
	}

	void Start()
	{
		_ResetDoorState();
	}

	protected override void Update()
	{
		base.Update ();

		// While the object is not fixed, the door is forced closed and its counter is cleared
		// every frame, and gimmick animations pause.
		if (!objManager.IsFixed())
		{
			_ResetDoorState();
			return;
		}

		_UpdateGimik();
	}

	public override void TapAction ()
	{
		EffectStart ();
	}

	public void EffectStart()
	{
		// Only prefabs with the four exact names are cloned. IsTurned picks the plain or "___turn"
		// pair. The left clone sits at z = +1 and the right at z = -1, both 3.5 units up.
		if (TapParticle.Length > 0)
		{
			foreach (GameObject particle in TapParticle)
			{
				if (particle != null)
				{
					if (!IsTurned ()) {
						if (particle.name == "TapParticle2_L") {
							GameObject particleCln = Object.Instantiate (particle) as GameObject;
							particleCln.transform.parent = this.transform;
							particleCln.transform.localPosition = new Vector3 (0, 3.5f, 1);
						} else if (particle.name == "TapParticle2_R") {
							GameObject particleCln = Object.Instantiate (particle) as GameObject;
							particleCln.transform.parent = this.transform;
							particleCln.transform.localPosition = new Vector3 (0, 3.5f, -1);
						}
					} else {
						if (particle.name == "TapParticle2_L___turn") {
							GameObject particleCln = Object.Instantiate (particle) as GameObject;
							particleCln.transform.parent = this.transform;
							particleCln.transform.localPosition = new Vector3 (0, 3.5f, 1);
						} else if (particle.name == "TapParticle2_R___turn") {
							GameObject particleCln = Object.Instantiate (particle) as GameObject;
							particleCln.transform.parent = this.transform;
							particleCln.transform.localPosition = new Vector3 (0, 3.5f, -1);
						}					
					}
				}
			}
			// This second pass works on the original array entries, not the clones. It starts each
			// ParticleEmitter found and schedules ParticleWait to stop it.
			foreach (GameObject particle in TapParticle)
			{
				ParticleEmitter ptc = particle.GetComponent<ParticleEmitter>();
				if( ptc != null )
				{
					ptc.emit = true;
					StartCoroutine (ParticleWait (ptc));
				}
			}
		}
	}
	
	IEnumerator ParticleWait(ParticleEmitter particle)
	{
		// Emission stays on for three seconds after the tap.
		yield return new WaitForSeconds (3);
		particle.emit = false;
	}

	private void _SetDoorObjects(bool open)
	{
		foreach (var o in openDoorObjects)
		{
			o.SetActive(open);
		}
		foreach (var o in closeDoorObjects)
		{
			o.SetActive(!open);
		}
	}

	private void _ResetDoorState()
	{
		doorCount = 0;
		_SetDoorObjects(false);
	}

	public void OpenDoor()
	{
		// Only the 0 to 1 transition opens the door and spawns particles. Two OpenDoor calls
		// followed by one CloseDoor leave it open, and the second CloseDoor closes it.
		if (doorCount++ == 0)
		{
			_SetDoorObjects(true);

			if( openDoorParticle.Length > 0 ) {
				foreach (GameObject GameObject in openDoorParticle) {
					if (GameObject != null) {
						// The turned variant mirrors the particle to x = +3 instead of x = -3.
						if (!IsTurned ()) {
							if (GameObject.name == "OpenDoorParticle") {
								GameObject obj = Object.Instantiate (GameObject) as GameObject;
								obj.SetParent (this.transform);
								obj.transform.localPosition = new Vector3 (-3, 3.5f, -0.1f);
							}
						} else {
							if (GameObject.name == "OpenDoorParticle___turn") {
								GameObject obj = Object.Instantiate (GameObject) as GameObject;
								obj.SetParent (this.transform);
								obj.transform.localPosition = new Vector3 (3, 3.5f, -0.1f);
							}						
						}
					}
				}
			}
		}
	}

	public void CloseDoor()
	{
		if (--doorCount == 0)
		{
			_SetDoorObjects(false);
		}
	}

	public void PlayGimik(GimikType type)
	{
		int index = (int)type - 1;
		gimikObject[index].GetComponent<Animation>().Play(astonishAnime[index].name);
	}

	private void _UpdateGimik()
	{
		// Counts down by frame time and returns until the interval has run out.
		autoGimikAnimeInterval -= Time.deltaTime;
		if (autoGimikAnimeInterval > 0.0f)
		{
			return;
		}

		// The next wait is drawn uniformly between the min and max, 3 to 8 seconds by default.
		autoGimikAnimeInterval = Random.Range(minAutoGimikAnimeInterval, maxAutoGimikAnimeInterval);

		if (gimikObject.Length > 0)
		{
			// The integer Random.Range excludes its upper bound, so any gimmick index can be
			// drawn. An animation already playing, such as an astonish clip, is not interrupted.
			int index = Random.Range(0, gimikObject.Length);
			Animation a = gimikObject[index].GetComponent<Animation>();
			if (a != null && !a.isPlaying)
			{
				a.Play(defaultAnime[index].name);
			}
		}
	}

	public void Assign() {

		catCount++;
	}

	public void Release() {

		catCount--;
	}

    public void ResetUsingFlag()
    {   
        // Clears isUsing on every route. It leaves lastUseTime and the slot table untouched.
        for (int i = 0; i < routes.Length; ++i)
        {
            routes[i].isUsing = false;
        }   
    }
}
