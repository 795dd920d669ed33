/*
 * Holds a single-entry castle decoration that admits characters up to a capacity, along with
 * serialized routes made of actions. Occupancy changes only through Assign and Release, not inside
 * IsUsable. Each frame, Update resets the doors while the object is not fixed; otherwise it counts
 * down a random timer and plays a default animation on one gimmick object. OpenDoor and CloseDoor
 * share a counter, so the doors stay open while any request is outstanding, and particles spawn
 * only on the first open. A tap spawns particle prefabs chosen by name according to the turned
 * state.
 */
using UnityEngine;

public class SnowCastle2 : DecopartsManager
{
	/// <summary>
	/// Each value occupies its own bit, so several can be combined in one int mask.
	/// </summary>
	public enum ActionType
	{
		Walk	= 0x1 << 0,
		Run		= 0x1 << 1,
		Jump	= 0x1 << 2,
		LookAround=0x1 << 3,
		LookAt	= 0x1 << 4,
		OpenDoor= 0x1 << 5,
		CloseDoor=0x1 << 6,
		Wait	= 0x1 << 7,
		Escape	= 0x1 << 8,
		Sleep	= 0x1 << 9,
		Sit		= 0x1 << 10,
		Pose	= 0x1 << 11
	};

	/// <summary>
	/// PlayGimik turns these into array indices by subtracting one, so Cat maps to index 0 and
	/// Pumpkin to index 1.
	/// </summary>
	public enum GimikType
	{
		None,
		Cat,
		Pumpkin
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
		/// <summary>
		/// Not serialized, so it starts at 0 whenever the object is loaded.
		/// </summary>
		[System.NonSerialized]
		public long lastUseTime = 0;
	};

	public class RoutineParam
	{
		public Vector3 entryPoint;
	};

	[SerializeField]
	public Vector3 entryPoint;
	[SerializeField]
	public Vector3 relayPoint;
	[SerializeField]
	public int relayRouteMask;
	[SerializeField]
	public Route[] routes;
	[SerializeField]
	public GameObject[] TapParticle;
	[SerializeField]
	public Transform[] TapParticlePosition;
	[SerializeField]
	public int exitParsent = 20;

	//ギミック用
	[SerializeField]
	GameObject[] openDoorObjects;
	[SerializeField]
	GameObject[] openDoorParticle;	
	[SerializeField]
	GameObject[] closeDoorObjects;
	/// <summary>
	/// Number of OpenDoor calls not yet matched by CloseDoor.
	/// </summary>
	int doorCount = 0;

	[SerializeField]
	GameObject[] gimikObject;

	/// <summary>
	/// Both clip arrays run parallel to gimikObject, index for index.
	/// </summary>
	[SerializeField]
	AnimationClip[] astonishAnime;
	[SerializeField]
	AnimationClip[] defaultAnime;

	[SerializeField]
	float minAutoGimikAnimeInterval = 3;
	[SerializeField]
	float maxAutoGimikAnimeInterval = 8;

	[SerializeField]
	int   capacity = 4;
	/// <summary>
	/// Characters currently inside, changed by Assign and Release; IsAllBusy compares it with
	/// capacity.
	/// </summary>
	int catCount = 0;

	/// <summary>
	/// Seconds until the next automatic gimmick animation; it starts at 0, so the first fixed frame
	/// plays one.
	/// </summary>
	float autoGimikAnimeInterval = 0;

	public override Vector3[] GetEntryPoints()
    {
		return new Vector3[]{ RevisionTurn(entryPoint) };
    }

    public override bool IsBusy()
    {
        return (catCount != 0);
    }

    public override bool IsAllBusy()
    {
        return (capacity <= catCount);
    }

	public override bool IsPlayingAnimation()
	{
		return false;
	}

	/// <summary>
	/// Entry points are not tracked separately, so no single one is ever reported busy.
	/// </summary>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return false;
	}

	/// <summary>
	/// Decoration animations are allowed only while the castle is empty.
	/// </summary>
	public override bool IsAnimationEnable()
    {
        return (catCount == 0);
    }

	protected override Param IsUsable(Character chara)
    {
        if (IsAllBusy())
            return null;

        // Compares the character's local position with the entry point passed through
        // TransformPoint.
        Vector3 charaRoomPos = chara.transform.localPosition;

		Vector3 entryPoint = TransformPoint(this.entryPoint);
		if( (entryPoint - charaRoomPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR )
			return null;

		RoutineParam prm = new RoutineParam();
		prm.entryPoint           = entryPoint;

		return CreateParam(CharacterState.Decoparts_SnowCastle2, prm);
	}


	void Start()
	{
		_ResetDoorState ();
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update ();

		// While not fixed, the doors are forced closed every frame and gimmicks pause.
		if (!objManager.IsFixed ()) {
			_ResetDoorState();
			return;
		}

		_UpdateGimik ();
	}

	public override void TapAction()
	{
		EffectStart ();

	}

	public void EffectStart()
	{
		if (TapParticle.Length <= 0)
			return;

		// Only prefabs whose names match the current turned or unturned variant are spawned, one
		// at each side of the castle.
		foreach(GameObject obj in TapParticle)
		{
			if (obj != null) 
			{
				//タップパーティクル:左
				if(IsTurned() == false)
				{
					if(obj.name == "TapParticle2_L")
					{
						GameObject instantiatedObj = (GameObject) GameObject.Instantiate( obj );
						instantiatedObj.transform.parent = transform;
						instantiatedObj.transform.localPosition = new Vector3(0, 3.5f, 1);
					} 

					//タップパーティクル:右
					if(obj.name == "TapParticle2_R")
					{
						GameObject instantiatedObj = (GameObject) GameObject.Instantiate( obj );
						instantiatedObj.transform.parent = transform;
						instantiatedObj.transform.localPosition = new Vector3(0, 3.5f, -1);
					}
				} 
				else
				{
					//タップパーティクル:左
					if(obj.name == "TapParticle2_L___turn")
					{
						GameObject instantiatedObj = (GameObject) GameObject.Instantiate( obj );
						instantiatedObj.transform.parent = transform;
						instantiatedObj.transform.localPosition = new Vector3(0, 3.5f, 1);
					}
					
					//タップパーティクル:右
					if(obj.name == "TapParticle2_R___turn")
					{
						GameObject instantiatedObj = (GameObject) GameObject.Instantiate( obj );
						instantiatedObj.transform.parent = transform;
						instantiatedObj.transform.localPosition = new Vector3(0, 3.5f, -1);
					}
				}
			}
		}
	}

	void _SetDoorObjects(bool open)
	{
		//openDoor
		foreach (GameObject doorObj in openDoorObjects) {
			doorObj.SetActive (open);
		}
		//closeDoor
		foreach (GameObject doorObj in closeDoorObjects) {
			doorObj.SetActive (!open);
		}
	}

	void _ResetDoorState()

	{
		doorCount = 0;
		_SetDoorObjects( false );
	}

	public void OpenDoor()
	{
		// The post-increment means only the change from 0 to 1 opens the doors and spawns
		// particles; later calls just count. The turned variant mirrors the particle from x = -3
		// to x = 3.
		if (doorCount++ == 0) {
			_SetDoorObjects (true);
			
			if (openDoorParticle.Length > 0) {
				
				foreach (GameObject obj in openDoorParticle) {
					if (obj != null) {
						
						//ドア開閉パーティクル
						if(IsTurned() == false)
						{
							if (obj.name == "OpenDoorParticle") {
								GameObject instantiatedObj = (GameObject)GameObject.Instantiate (obj);
								GameObjectExtension.SetParent (instantiatedObj, transform);
								instantiatedObj.transform.localPosition = new Vector3 (-3, 3.5f, -0.1f);
							}
						} 
						else
						{
							if (obj.name == "OpenDoorParticle___turn") {
								GameObject instantiatedObj = (GameObject)GameObject.Instantiate (obj);
								GameObjectExtension.SetParent (instantiatedObj, transform);
								instantiatedObj.transform.localPosition = new Vector3 (3, 3.5f, -0.1f);
							}
						}
					}
				}
			}
		}
	}

	public void CloseDoor()
	{
		// The pre-decrement closes the doors only when the last outstanding open is released.
		if (--doorCount == 0) {
			_SetDoorObjects( false );
		}
	}

	public void PlayGimik(GimikType type)
	{
		// Cat (1) becomes index 0 into both gimikObject and astonishAnime.
		int position = ((int)type) - 1;

		gimikObject [position].GetComponent<Animation> ().Play (astonishAnime [position].name);
	}

	void _UpdateGimik()
	{
		autoGimikAnimeInterval -= Time.deltaTime;
		if (autoGimikAnimeInterval > 0) {
			return;
		}

		// With the defaults, the next wait is a random float from 3 to 8 seconds.
		autoGimikAnimeInterval = UnityEngine.Random.Range (minAutoGimikAnimeInterval, maxAutoGimikAnimeInterval);

		if (gimikObject.Length > 0) {
			int index = UnityEngine.Random.Range(0, gimikObject.Length);

			GameObject obj = gimikObject [index];
			Animation anim = obj.GetComponent<Animation> ();

			// A gimmick that is already playing is skipped, but the timer is still reset, so the
			// next attempt waits a full interval.
			if (anim != null && anim.isPlaying == false) {
				anim.Play (defaultAnime [index].name);
			
			}


		}
	}

	public void Assign()
	{
		catCount ++;
	}

	public void Release()
	{
		catCount --;
	}

	/// <summary>
	/// Clears isUsing on every route.
	/// </summary>
	public void ResetUsingFlag()
	{
		foreach (Route route in routes) {
			route.isUsing = false;		
		}
	}
}
