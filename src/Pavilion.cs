/*
 * Runs a building that characters can enter through several entry points. IsUsable claims a free
 * entry point near a character by setting its bit in the used mask. It then returns a cloned route
 * description whose points have passed through RevisionTurn, and Finish later clears that bit. The
 * door, sub-door and animation lock are reference counters, so overlapping visitors open and close
 * them in matched pairs. Lantern sprites and an optional shadow sprite fade in or snap off through
 * coroutines, depending on the busy state. Taps play tap clips and a randomly chosen particle
 * emitter.
 */
using UnityEngine;
using System.Collections;

public class Pavilion : DecopartsManager
{
	/// <summary>
	/// Entry i owns bit 1 &lt;&lt; i in used. ThresholdPoint, MiddlePoint, StayPoint, both
	/// reach-time arrays, A_Type and m_DecoRoute are all read at the same index i, so each needs at
	/// least as many elements as this array.
	/// </summary>
	public UnityEngine.Vector3[] EntryPoint;
	public UnityEngine.Vector3[] ThresholdPoint;
	public UnityEngine.Vector3[] MiddlePoint;
	public UnityEngine.Vector3[] StayPoint;
	public UnityEngine.Vector3 ToUpperFloorPoint;
	public UnityEngine.Vector3 ToUpperFloorEndPoint;
	public float[] ThresholdPointReachTime;
	public float[] StayPointReachTime;
	public float WaitTimeOnTop = .5f;
	public Pavilion.ActionType[] A_Type;
	public Pavilion.DecoType D_Type;
	public float StayAnimTime = .8f;
	public float MinPlayTime = 10.0f;
	public float MaxPlayTime = 24f;
	public float ExitRoomInterval = 1.0f;
	public float ReverseOffset;
	[UnityEngine.SerializeField]
	private float m_LateActionPercent = 25f;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_CloseDoorObject;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_OpenDoorObject;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_CloseSubDoorObject;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_OpenSubDoorObject;
	[UnityEngine.SerializeField]
	private bool simultaneousUse;
	[UnityEngine.SerializeField]
	private float m_LastExitTime;
	/// <summary>
	/// The lock holds while this count is above zero, so each lock request needs one matching
	/// release; while locked, PlayAnimation and PlayTapAnimation do nothing.
	/// </summary>
	[UnityEngine.SerializeField]
	private int m_LockRequestCount;
	/// <summary>
	/// Number of OpenDoor calls not yet matched by CloseDoor; the closed door object reappears only
	/// when this count returns to zero.
	/// </summary>
	[UnityEngine.SerializeField]
	private int m_OpenDoorRequestCount;
	[UnityEngine.SerializeField]
	private int m_OpenSubDoorRequestCount;
	/// <summary>
	/// Bitmask of claimed entry points: bit i is set while a character uses EntryPoint[i]. Awake
	/// zeroes it, IsUsable sets bits and Finish clears them.
	/// </summary>
	private int used;
	/// <summary>
	/// Set when ShowLight lights the lanterns, so repeated CloseDoor calls during one busy period
	/// fade them in only once; Finish and ResetDoor clear it.
	/// </summary>
	private bool illuminateLightFirst;
	[UnityEngine.SerializeField]
	private exSprite[] m_IlluminateLightLists;
	[UnityEngine.SerializeField]
	private float illuminateFadeTime = 2f;
	[UnityEngine.SerializeField]
	private UnityEngine.ParticleEmitter[] m_TapEffect;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_RipplePrefab;
	[UnityEngine.SerializeField]
	private UnityEngine.Vector3 m_RippleOffset;
	[UnityEngine.SerializeField]
	private UnityEngine.Vector3 m_ThirdProofOffset;
	[UnityEngine.SerializeField]
	private exSprite m_ShadowSprite;
	[UnityEngine.SerializeField]
	private bool m_EnableBaseRoute;
	[UnityEngine.SerializeField]
	private bool m_EnableBackWardsRoute;

	/// Pavilions state
	public CharacterState changeState = CharacterState.Decoparts_Pavilion;

	[UnityEngine.SerializeField]
	private Pavilion.RoutineParam[] m_DecoRoute;

	/// <summary>
	/// 第三floor的覆盖
	/// </summary>
	public UnityEngine.Vector3 ThirdProofOffset {
		get {
			return m_ThirdProofOffset;
		}
	}
	/// <summary>
	/// 灯篭点灯イベント
	/// </summary>
	/// <param name="visible"></param>
	public void OnStayCallback(RoutineParam pParam, bool visible = true)
	{
		if (m_ShadowSprite != null)
		{
			// pParam is not read; only visible decides between fading in and hiding.
			StartCoroutine(_OnStayCallback(illuminateFadeTime, visible));
		}
	}

	private System.Collections.IEnumerator _OnStayCallback(float time, bool lightUp)
	{
		float t = time;
		float _t = 0f;
		// If time is zero or negative the loop never runs and the sprite is left as it was. While
		// lighting, alpha follows _t / t each frame: with time 2, a frame at _t 0.5 gives alpha
		// 0.25. The loop ends before _t reaches t, so the last alpha set is below 1.
		while (t > _t)
		{
			if (lightUp)
			{
				m_ShadowSprite.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, (_t / t));
			}
			else
			{
				m_ShadowSprite.color = new Color(1f, 1f, 1f, 0f);
			}
			// When hiding, the sprite is made transparent and disabled on every frame for the
			// whole duration.
			m_ShadowSprite.enabled = lightUp;
			yield return null;
			_t += Time.deltaTime;
		}
		yield return null;
	}


	/// <summary>
	/// Determines whether this instance has shadow enabled.
	/// </summary>
	/// <returns></returns>
	public bool HasShadowEnabled()
	{
		// The shadow only counts for the HOT_SPRINGS_INN type, even if the sprite is enabled on
		// another type.
		return m_ShadowSprite != null && m_ShadowSprite.enabled && D_Type == DecoType.HOT_SPRINGS_INN;
	}

	/// <summary>
	/// Gets the play time.
	/// </summary>
	/// <returns></returns>
	public float GetPlayTime()
	{
		// Float Random.Range, so any value between the bounds, e.g. 10 to 24 seconds with the
		// defaults.
		return Random.Range(MinPlayTime, MaxPlayTime);
	}

	/// <summary>
	/// Determines whether this instance can late action.
	/// </summary>
	/// <returns></returns>
	public bool CanLateAction()
	{
		// Integer Random.Range excludes its upper bound, so the roll is 1..99; with the default
		// 25, rolls 1..24 pass, which is 24 chances in 99.
		return Random.Range(1, 100) < m_LateActionPercent;
	}


	/// <summary>
	/// 全ての入り口の座標を返す
	/// </summary>
	/// <returns></returns>
	public override UnityEngine.Vector3[] GetEntryPoints()
	{
		return RevisionTurn(EntryPoint);
	}

	/// <summary>
	/// どこか１つ使用中であるか否かを返す
	/// </summary>
	/// <returns></returns>
	public override bool IsBusy()
	{
		return used != 0;
	}
	/// <summary>
	/// 全てが使用中であるか否かを返す
	/// </summary>
	/// <returns></returns>
	public override bool IsAllBusy()
	{
		// With simultaneousUse every entry must be claimed: for 3 entry points the full mask is (1
		// << 3) - 1 = 7, binary 111. Without it, one claimed entry already makes the building
		// fully busy.
		return simultaneousUse && used == (1 << EntryPoint.Length) - 1 || !simultaneousUse && used != 0;
	}

	/// <summary>
	/// 再生中で有るか無いかを返す
	/// </summary>
	/// <returns></returns>
	public override bool IsPlayingAnimation()
	{
		return !simultaneousUse ? IsBusy() : IsAllBusy();
	}

	/// <summary>
	/// 入口の指定が行き渡る場合、使用の判定を行う
	/// </summary>
	/// <param name="entryPointIndex">入り口のインデックス。</param>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		if (simultaneousUse)
		{
			// The per-entry bit is only checked when entries are shared; otherwise any use blocks
			// every entry.
			return (((1 << entryPointIndex) & used) != 0);
		}
		return used != 0;
	}


	public void Finish(int pIndex)
	{
		// pIndex is used as a bit mask, like RoutineParam.useFlag, not as an entry index: entry 2
		// must be released with 4, not 2.
		used &= ~pIndex;
		if (!IsBusy() && m_IlluminateLightLists != null && m_IlluminateLightLists.Length > 0)
		{
			// IsBusy() is false here, so this fades the lanterns out; clearing
			// illuminateLightFirst lets ShowLight light them again for the next visitor.
			StartCoroutine(_IlluminateLightsUp(IsBusy(), illuminateFadeTime));
			if (illuminateLightFirst)
				illuminateLightFirst = false;
		}
		if (!IsBusy() && m_ShadowSprite != null)
		{
			StartCoroutine(_OnStayCallback(illuminateFadeTime, IsBusy()));
		}

		if (!IsBusy())
		{
			// Emitters are stopped only once the last visitor has left.
			ParticleReset();
		}
	}

	public override void TapAction()
	{
		base.TapAction();
		_TapEffect();
	}

	private void _TapEffect()
	{
		if (m_TapEffect != null && m_TapEffect.Length > 0)
		{
			// Integer Random.Range excludes its upper bound, so any emitter index can be picked
			// and the emit time is 1, 2 or 3 seconds. An emitter that is already emitting is
			// skipped, so rapid taps don't stack coroutines on it.
			int i = Random.Range(0, m_TapEffect.Length);
			ParticleEmitter particle = m_TapEffect[i];
			if (!particle.emit)
			{
				particle.emit = true;
				StartCoroutine (ParticleWait (particle, (float)Random.Range (1, 4)));
			}
		}
	}

	/// <summary>
	/// ParticleWait
	/// </summary>
	private System.Collections.IEnumerator ParticleWait(ParticleEmitter particle, float time)
	{
		yield return new WaitForSeconds(time);
		particle.emit = false;
	}
	/// <summary>
	/// Particleリセット
	/// </summary>
	public void ParticleReset()
	{
		if (m_TapEffect != null && m_TapEffect.Length > 0)
		{
			foreach (ParticleEmitter particle in m_TapEffect)
			{
				particle.emit = false;
			}
		}
	}

	public void RequestLockAnimation(bool isLock)
	{
		// Each true call needs one matching false call; the lock holds while the count stays above
		// zero.
		if (isLock)
		{
			m_LockRequestCount++;
		}
		else
		{
			m_LockRequestCount--;
		}
	}
	protected override void Awake()
	{
		base.Awake();
		// No entry is claimed at start.
		used = 0;
	}

	public void RippeCreate(Vector3 pPoint, ActionType pType)
	{
		if (m_RipplePrefab != null && pType == ActionType.WALK_AROUND_RIPPLE_PLAY)
		{
			GameObject ripple = DecopartsUtil.PrefabController.CloneAsChildren(m_RipplePrefab, this.transform, DecopartsUtil.CloneMode.FollowParent);
			// The ripple becomes a child of this object, so subtracting this object's
			// localPosition turns pPoint into an offset under it.
			ripple.transform.localPosition = pPoint - transform.localPosition;
			// World rotation is reset so the ripple does not take on the parent's rotation.
			ripple.transform.rotation = Quaternion.identity;
			ripple.SetActive(true);
		}
	}


	/// <summary>
	/// 玄関を開けたり閉めしたりする関数群
	/// </summary>
	public void OpenDoor()
	{
		// Only a door that has a closed-door object is counted. HideRight still runs, but it turns
		// the lanterns off only when nothing is busy.
		if (m_CloseDoorObject != null)
		{
			m_CloseDoorObject.SetActive(false);
			_TentDoorEvent(true);
			m_OpenDoorRequestCount++;
		}
		HideRight();
	}
	/// <summary>
	/// 玄関を閉める
	/// </summary>
	public void CloseDoor()
	{
		// The count drops even without a door object, and the door closes only when it lands
		// exactly on zero. ShowLight then lights the lanterns if a visitor still holds an entry.
		m_OpenDoorRequestCount--;
		if (m_OpenDoorRequestCount == 0 && m_CloseDoorObject != null)
		{
			m_CloseDoorObject.SetActive(true);
			_TentDoorEvent(false);
		}
		ShowLight();
	}
	/// <summary>
	/// 玄関を閉める
	/// </summary>
	public void ResetDoor()
	{
		// Returns to the idle look whatever requests are outstanding: counters are zeroed, both
		// doors are closed, and the lanterns and shadow go dark.
		if (m_CloseDoorObject != null)
		{
			m_CloseDoorObject.SetActive(true);
			m_OpenDoorRequestCount = 0;
			_TentDoorEvent(false);
		}
		illuminateLightFirst = false;
		if (m_CloseSubDoorObject != null && m_OpenSubDoorObject != null)
		{
			m_OpenSubDoorRequestCount = 0;
			m_CloseSubDoorObject.SetActive(true);
			m_OpenSubDoorObject.SetActive(false);
		}
		if (m_IlluminateLightLists != null && m_IlluminateLightLists.Length > 0)
		{
			StartCoroutine(_IlluminateLightsUp(false, illuminateFadeTime));
		}
		if (m_ShadowSprite != null)
		{
			StartCoroutine(_OnStayCallback(illuminateFadeTime, false));
		}
	}
	/// <summary>
	/// サブドアを開ける
	/// </summary>
	public void OpenSubDoor()
	{
		if (m_CloseSubDoorObject != null && m_OpenSubDoorObject != null)
		{
			m_OpenSubDoorRequestCount++;
			m_CloseSubDoorObject.SetActive(false);
			m_OpenSubDoorObject.SetActive(true);
		}
	}
	/// <summary>
	/// サブドアを閉める
	/// </summary>
	public void CloseSubDoor()
	{
		if (m_CloseSubDoorObject != null && m_OpenSubDoorObject != null)
		{
			m_OpenSubDoorRequestCount--;
			// Clamped at zero, so an unmatched close does not leave a deficit that later opens
			// would have to make up.
			if (m_OpenSubDoorRequestCount <= 0)
			{
				m_OpenSubDoorRequestCount = 0;
				m_CloseSubDoorObject.SetActive(true);
				m_OpenSubDoorObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// サブドアが開いているか
	/// </summary>
	public bool IsOpenSubDoor()
	{
		return m_OpenSubDoorRequestCount > 0;
	}

	/// <summary>
	/// 灯篭の点灯
	/// </summary>
	public void ShowLight()
	{
		// Lights the lanterns only while some entry is held, and only once per busy period.
		if (IsBusy() && !illuminateLightFirst)
		{
			illuminateLightFirst = true;
			if (m_IlluminateLightLists != null && m_IlluminateLightLists.Length > 0)
			{
				StartCoroutine(_IlluminateLightsUp(IsBusy(), illuminateFadeTime));
			}
		}
	}
	/// <summary>
	/// 灯篭の消灯
	/// </summary>
	public void HideRight()
	{
		if (!IsBusy() && m_IlluminateLightLists != null && m_IlluminateLightLists.Length > 0)
		{
			StartCoroutine(_IlluminateLightsUp(false, illuminateFadeTime));
		}
	}
	/// <summary>
	/// 灯篭の点灯
	/// </summary>
	private System.Collections.IEnumerator _IlluminateLightsUp(bool lightUp, float time)
	{
		float t = time;
		float _t = 0f;
		// Same timing as _OnStayCallback; turning off snaps every lantern to transparent and
		// disabled on each frame.
		while (t > _t)
		{
			for (int i = 0; i < m_IlluminateLightLists.Length; i++)
			{
				if (lightUp)
				{
					m_IlluminateLightLists[i].color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, (_t / t));
					m_IlluminateLightLists[i].enabled = lightUp;
				}
				else
				{
					m_IlluminateLightLists[i].color = new Color(1f, 1f, 1f, 0f);
					m_IlluminateLightLists[i].enabled = lightUp;
				}
			}
			yield return null;
			_t += Time.deltaTime;
		}
		yield return null;
	}
	/// <summary>
	/// テント関連のイベント
	/// </summary>
	/// <param name="visible"></param>
	private void _TentDoorEvent(bool visible)
	{
		// m_OpenDoorObject is kept opposite to m_CloseDoorObject.
		m_OpenDoorObject.SetActive(visible);
	}
	/// <summary>
	/// 退出可能ならば真を返す
	/// </summary>
	public bool CanExitRoom()
	{
		// A true result stamps the current time, so each successful check counts as an exit. With
		// ExitRoomInterval 1, calls at 10.0, 10.5 and 11.2 return true, false and true.
		if ((Time.time - m_LastExitTime) > ExitRoomInterval)
		{
			m_LastExitTime = Time.time;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Tapのアニメーションプレイ再生中は再生しない
	/// </summary>
	public void PlayTapAnimation()
	{
		if (!IsAnimating() && !IsLockingAnimation())
		{
			// Both tap clips are tried; when both exist, the call for the second one is issued
			// last.
			if (GetComponent<Animation>().GetClip("DecopartsTap") != null)
			{
				GetComponent<Animation>().Play("DecopartsTap");
			}
			if (GetComponent<Animation>().GetClip("DecopartsTap2") != null)
			{
				GetComponent<Animation>().Play("DecopartsTap2");
			}
		}
	}
	/// <summary>
	/// アニメーションプレイ再生中は再生しない
	/// </summary>
	public virtual void PlayAnimation()
	{
		if (!IsAnimating() && !IsLockingAnimation())
		{
			// The clip count minus one is passed to an integer Random.Range that excludes its
			// upper bound. With 4 clips, num is 3 and index is 0, 1 or 2, so only DecoHouse0 to
			// DecoHouse2 can play.
			int num = GetComponent<Animation>().GetClipCount() - 1;
			int index = Random.Range(0, num);
			GetComponent<Animation>().Play("DecoHouse" + index);
		}
	}
	/// <summary>
	/// Toggles the light up.
	/// </summary>
	public virtual void ToggleLightUp()
	{
	}

	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}

	/// <summary>
	/// ロック状態か
	/// </summary>
	/// <returns></returns>
	private bool IsLockingAnimation()
	{
		return m_LockRequestCount > 0;
	}
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		if (IsAllBusy())
		{
			return null;
		}
		// The character's position is made relative to this object and compared with each turned
		// entry point; the first unclaimed entry within ENTRY_DISTANCE_LIMIT_SQR (a squared
		// distance) wins.
		Vector3 pos = chara.transform.localPosition - this.transform.localPosition;
		for (int i = 0; i < EntryPoint.Length; i++)
		{
			Vector3 point = RevisionTurn(EntryPoint[i]);
			int flag = 1 << i;

			//if already used
			if ((flag & used) != 0)
			{
				continue;
			}
			if ((point - pos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				continue;
			}
			// The bit is claimed before returning, so this entry cannot be handed to a second
			// character until Finish clears useFlag.
			used |= flag;
			// Cloned so the edits below, including the in-place rewrite of aroundRoute, never
			// touch the serialized m_DecoRoute template.
			RoutineParam param = (RoutineParam)m_DecoRoute[i].Clone();
			param.entryPoint = RevisionTurn(EntryPoint[i]);
			param.thresholdPoint = RevisionTurn(ThresholdPoint[i]);
			param.stayPoint = RevisionTurn(StayPoint[i]);
			param.middlePoint = RevisionTurn(MiddlePoint[i]);
			param.actionType = A_Type[i];
			param.stayAnimTime = StayAnimTime;
			param.index = i;
			param.useFlag = flag;
			param.thresholdPointReachTime = ThresholdPointReachTime[i];
			param.stayPointReachTime = StayPointReachTime[i];
			// Only these four action types get their around-route points converted and the
			// upper-floor points filled in.
			if (param.actionType == ActionType.HOUSE_BACKWARDS ||
			    param.actionType == ActionType.WALK_UP_FLOOR ||
			    param.actionType == ActionType.WALK_UP_THIRD_FLOOR_TO_ACTION ||
			    param.actionType == ActionType.WALK_AROUND_RIPPLE_PLAY)
			{
				_NormalizePoint(param.aroundRoute);
				param.upperPoint = RevisionTurn(ToUpperFloorPoint);
				param.upperEndPoint = RevisionTurn(ToUpperFloorEndPoint);
			}

			return CreateParam(changeState, param);
		}
		return null;
	}

	private void _NormalizePoint(Route[] pRoute)
	{
		for (int i = 0; i < pRoute.Length; ++i)
		{
			// Overwrites points in place, which is why IsUsable passes the aroundRoute of a clone.
			pRoute[i].Point = TransformPoint(pRoute[i].Point);
		}
	}

	#region Define
	/// <summary>
	/// Unity serializes enum fields by their integer value, so renumbering these changes the
	/// meaning of stored A_Type entries.
	/// </summary>
	public enum ActionType
	{
		HOUSE_IN_SIT = 0,
		HOUSE_BACKWARDS = 1,
		JUMP_PROOF_SLEEP = 2,
		WALK_UP_FLOOR = 3,
		WALK_UP_THIRD_FLOOR_TO_ACTION = 4,
		HOUSE_IN_STAND = 5,
		WALK_AROUND_STAY_ACTION = 6,
		WALK_AROUND_WATER_PLAY = 7,
		WALK_AROUND_RIPPLE_PLAY = 8,
	}

	public enum DecoType
	{
		GOLD_PAVILION = 0,
		WATER_SIDE_TOWER = 1,
		HOT_SPRINGS_INN = 2,
		HOT_SPRINGS_YUYA = 3,
		WATER_SIDE_MASK_SHOP = 4,
		WATER_SIDE_HIGH_TOWER = 5,
	}

	[System.Serializable]
	public class Route : System.ICloneable
	{
		public enum SpriteActionType
		{
			None = 0,
			Shadow = 1,
			Smoke = 2,
		}

		public enum LongActionType
		{
			None = 0,
			Sleep = 1,
			Rundom = 2,
		}

		public Vector3 Point;
		public bool LateAction;
		public bool End;
		public bool SetWalk;
		public bool SpriteAction;
		public bool LongAction;
		public bool routeJump;
		public bool openSubDoor;
		public bool setCrawlFront;
		public bool setCrawlBack;
		public bool avoidObstacle;
		public bool warp;
		public SpriteActionType type;
		public LongActionType actionType;

		public object Clone()
		{
			// Route holds only value-type fields, so MemberwiseClone yields an independent copy.
			return MemberwiseClone();
		}
	}

	[System.Serializable]
	public class RoutineParam : System.ICloneable
	{
		public Route[] aroundRoute;
		public Vector3 entryPoint;
		public Vector3 thresholdPoint;
		public Vector3 stayPoint;
		public Vector3 middlePoint;
		public Vector3 roofOffset;
		public Vector3 upperPoint;
		public Vector3 upperEndPoint;
		public ActionType actionType;
		public float thresholdPointReachTime;
		public float stayPointReachTime;
		public float stayAnimTime;
		public int index;
		public int useFlag;
		public bool stayCallback;

		private static Route[] RoutesClone(Route[] routes)
		{
			Route[] result = new Route[routes.Length];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (Route)routes[i].Clone();
			}
			return result;
		}

		public object Clone()
		{
			// MemberwiseClone would share the aroundRoute array; replacing it with a per-element
			// copy keeps the clone's routes apart from the template.
			RoutineParam obj = (RoutineParam)MemberwiseClone();
			obj.aroundRoute = RoutesClone(aroundRoute);
			return obj;
		}
	}
	#endregion
}
