/*
 * Runs a queued ride in which each admitted character gets one route slot from paramList and one
 * free ToyPresentBox. Assign clones the slot's serialized RoutineParam, passes its points through
 * TransformPoint, and returns it with its box and slot bit. Occupancy lives in two places: the
 * m_Used bitmask for slots and each box's Full flag. The acceptable flag admits one character at a
 * time from the QueueSystem. Doors, lights and smoke are set by switching prepared object lists
 * and particle emitters, and most other box methods forward to the ToyPresentBox held by a param.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonExtensions;

public class ToyFactory : DecopartsManager
{
	public enum MoveState
	{
		GO_RIDING_POINT,// 乗る所にいく
		RIDING,			// 乗っている
		FINISH,			// 乗った
		ABORT,			// あきらめた
		OUT_OF_HOUSE,	// 流れに身を任せて小屋出た
		DIRECTOR,
	}

	[SerializeField]
	public float m_WaitDirectionTime = 20.0f;

	/// <summary>
	/// AcceptableFromQueue clears this flag when it admits a character. Finish, CanRide and
	/// Acceptable set it again.
	/// </summary>
	private bool acceptable = true;

	[SerializeField]
	public UnityEngine.GameObject[] boxParents;

	[SerializeField]
	public int defaultSpriteNum;

	public bool Wrapping { get; set; }

	private QueueSystem queue;

	// スプライトのアタッチ先, 着せ替え後の番号を指定する
	[Serializable]
	public class Route : System.ICloneable
	{
		public Vector3 position;
		public Vector3 sitOffset;
		public Vector3 emitOffset;
		public CharaAnime[] animes;
		public int spriteIndex;
		public bool isFront;		// ToyがCharacterより手前にくる
		public bool isRight;		// CharacterがToyの右にくる
		public bool isTurn;			// Toyが右を向く
		public bool isToy;			// おもちゃが見える
		public bool isWrapping;		// Toyを隠す場合
		public bool isEnd;			// 上記判定の終了地点
		public bool disableSprite;	//Toyスプライトを非表示にする
		public bool disableChara;	// キャラ画像を消す
		public float slideSpeed;
		public float charaRotate;	// キャラが回転する（数値は度で指定）
		public float boxRotate;		// Boxが回転する（数値は度で指定）

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	// ルーチン一つ分のパラメータ
	[Serializable]
	public class RoutineParam : System.ICloneable
	{
		public float tumbleRate = 0.3f;

		public Vector3 entryPoint;			// キューから来る位置
		public List<Vector3> thresholdPoints;	// 入前の位置
		public List<Vector3> enteringPoints; // 入る瞬間の位置
		public List<Vector3> ridePoints;		// 座るまで案内する位置
		public Vector3 startPoint;			// 起動直後の位置
		public Vector3 exitPoint;			// 離れる位置
		public List<Route> slidingPoints; // 流れに乗って動いていく

		public ToyPresentBox box;	// 割り当てられるBox
		public int useMask;
		public int index;

		/// <summary>
		/// Gives the clone fresh lists and cloned Route objects, so the in-place writes in Assign
		/// never alter the serialized paramList. The box reference is still shared.
		/// </summary>
		public object Clone()
		{
			RoutineParam r = (RoutineParam)MemberwiseClone();
			r.entryPoint = PosClone(entryPoint);
			r.thresholdPoints = new List<Vector3>(thresholdPoints);
			r.enteringPoints = new List<Vector3>(enteringPoints);
			r.ridePoints = new List<Vector3>(ridePoints);
			r.startPoint = PosClone(startPoint);
			r.exitPoint = PosClone(exitPoint);
			r.slidingPoints = new List<Route>(RoutesClone(slidingPoints.ToArray()));
			return r;
		}

		static Route[] RoutesClone(Route[] routes)
		{
			var ret = new Route[routes.Length];

			for (int i = 0; i < ret.Length; i++)
			{
				ret[i] = (Route)routes[i].Clone();
			}

			return ret;
		}

		static Vector3 PosClone(Vector3 pos)
		{
			return new Vector3(pos.x, pos.y, pos.z);
		}
	}

	[SerializeField]
	public RoutineParam[] paramList;

	/// <summary>
	/// Bit i is set while slot i of paramList is in use. For example, with slots 0 and 2 taken,
	/// m_Used is 0b101 = 5.
	/// </summary>
	private int m_Used;	// 同時に同じ位置で使っていないかを見る
	private ToyPresentBox[] boxes; // おもちゃ箱用オブジェクト
	/// <summary>
	/// Read from the first boxParents entry in Awake. ResetBox writes it back onto a box's local
	/// position.
	/// </summary>
	private Vector3 defaultBoxPos;

	private Animation decoAnimation;

#pragma warning disable 414
	[SerializeField]
	public bool _DisableEdit;		// 編集を禁止
	[SerializeField]
	public bool _DisableTumblePath = true;
	[SerializeField]
	public bool _EditSledPath;		// 向きを編集中に設定して壊れるのを防ぐ
#pragma warning restore 414

	[SerializeField] List<GameObject> m_CloseDoorObjects;
	[SerializeField] List<GameObject> m_OpenDoorObjects;
	[SerializeField] List<GameObject> m_LightOnObjects;
	[SerializeField] List<GameObject> m_LightOffObjects;
	[SerializeField] List<ParticleEmitter> m_SmokeParticles;
	[SerializeField] List<GameObject> m_CloseWindowObjects;
	[SerializeField] List<GameObject> m_OpenWindowObjects;

	[SerializeField] Animation m_ArmAnimation;
	[SerializeField] GameObject m_ArmObject;
	[SerializeField] exSpriteAnimation m_LeverAnimation;
	[SerializeField] exSpriteAnimation m_BeltAnimation;

	/// <summary>
	/// Counts OpenDoor calls not yet matched by CloseDoor. The closed look returns only when the
	/// count reaches zero.
	/// </summary>
	int m_OpenDoorRequestCount;
	int m_EnteringCount;

	/// <summary>
	/// Raised and lowered by RequestLockAnimation. IsLockingAnimation reports locked while it is
	/// above zero.
	/// </summary>
	int m_LockRequestCount;
	[SerializeField] private float m_ExitRoomInterval = 1.0f;
	float m_LastExitTime;


	protected override void Awake()
	{
		base.Awake();

		acceptable = true;
		Wrapping = false;
		queue = GetComponent<QueueSystem>();

		boxes = GetComponentsInChildren<ToyPresentBox>();
		// Needs at least one boxParents entry, and the boxes must already be children when Awake
		// runs.
		defaultBoxPos = boxParents[0].transform.localPosition;
	}

	// 乗りものにこの点まで乗れと指示出す
	public RoutineParam Assign(Character chara)
	{
		Vector3 diff = chara.transform.localPosition - transform.localPosition;

		// Slot 0 is always tried first, without randomness.
		for (int i = 0; i < paramList.Length; ++i)
		{
			// After index 0 is tried, the loop index jumps to a random 1 or 2, so later slots are
			// picked at random and not in order; a drawn slot that is taken gives way to the other.
			if (i != 0)
			{
				// Random.Range with int bounds excludes the maximum, so it yields 1 or 2. For
				// example, with slot 1 taken (m_Used = 2), a draw of 1 becomes 3 - 1 = 2.
				i = UnityEngine.Random.Range(1, 3);
				if ((m_Used & (1 << i)) != 0) i = 3 - i;
			}

			int useMask = (1 << i);
			if ((useMask & m_Used) != 0)
				continue;

			// This local shadows the boxes field. If no box is free the slot is skipped and the
			// loop continues.
			var boxes = this.boxes.Where(tmp => !tmp.Full).ToArray();
			if (boxes.Length == 0) continue;

			// The slot bit is set only once a box is free, as only a returned mask can clear it.
			m_Used |= useMask;

			RoutineParam param = (RoutineParam)paramList[i].Clone();
			var box = boxes.RandomElement();
			// box.Assign receives the serialized entry, not the clone. It marks the box full and
			// stores itself in that entry's box field; the clone's box is set further down.
			box.Assign(paramList[i]);

			param.entryPoint = TransformPoint(param.entryPoint);
			param.exitPoint = TransformPoint(param.exitPoint);
			param.startPoint = TransformPoint(param.startPoint);

			// The lists were just copied by Clone, so rewriting them in place only changes the
			// returned param.
			_NormalizePositions(param.thresholdPoints);
			_NormalizePositions(param.enteringPoints);
			_NormalizePositions(param.ridePoints);
			_NormalizeRoutes(param.slidingPoints.ToArray());

			param.box = box;
			param.useMask = useMask;

			return param;
		}

		// Null when no remaining slot had both a clear bit and a free box.
		return null;
	}

	void _NormalizeRoutes(Route[] routes)
	{
		for (int i = 0; i < routes.Length; i++)
		{
			routes[i].position = TransformPoint(routes[i].position);
		}
	}

	void _NormalizePositions(Vector3 pos)
	{
		pos = TransformPoint(pos);
	}

	/// <summary>
	/// Writes back by index because the List&lt;Vector3&gt; indexer returns a copy of the struct.
	/// </summary>
	void _NormalizePositions(List<Vector3> poses)
	{
		for (int i = 0; i < poses.Count; i++)
		{
			poses[i] = TransformPoint(poses[i]);
		}
	}

	public override Vector3[] GetEntryPoints()
	{
		return queue.GetEntryPoints();
	}

	public override bool IsBusy()
	{
		return false;
	}

	/// <summary>
	/// 全ての入口が埋まっているかどうかを調べます
	/// </summary>
	public override bool IsAllBusy()
	{
		return false;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return queue.IsBusyByEntryPoint(entryPointIndex);
	}

	public override bool UsedQueueSystem()
	{
		return true;
	}

	protected override Param IsUsable(Character chara)
	{
		return queue.IsUsable(chara);
	}

	public override bool AcceptableFromQueue()
	{
		// Admits at most one character: true needs the flag set and at least one box not full, and
		// then the flag drops until something reopens it.
		bool ret = acceptable && !_Full() && _FreeBox();
		if (ret)
		{
			acceptable = false;
		}
		return ret;
	}

	public override bool IsPlayingAnimation()
	{
		// Reports playing whenever every box is full.
		return _Full();
	}

	/// <summary>
	/// Clears the bits given in useMask, normally the value Assign put in param.useMask, and
	/// reopens admission.
	/// </summary>
	public void Finish(int useMask)
	{
		acceptable = true;
		m_Used &= ~useMask;
	}

	public void RequestLockAnimation(bool isLock)
	{
		// Each true call must be matched by a false call, or the counter stays above zero.
		if (isLock)
		{
			m_LockRequestCount++;
		}
		else
		{
			m_LockRequestCount--;
		}
	}

	private bool IsLockingAnimation()
	{
		return m_LockRequestCount > 0;
	}

	/// <summary>
	/// The open visuals are applied on every call. For example, two OpenDoor calls followed by one
	/// CloseDoor leave the door open.
	/// </summary>
	public void OpenDoor()
	{
		m_CloseDoorObjects.ForEach(o => o.SetActive(false));
		m_OpenDoorObjects.ForEach(o => o.SetActive(true));

		m_OpenDoorRequestCount++;
	}

	public void CloseDoor()
	{
		m_OpenDoorRequestCount--;
		if (m_OpenDoorRequestCount == 0)
		{
			m_CloseDoorObjects.ForEach(o => o.SetActive(true));
			m_OpenDoorObjects.ForEach(o => o.SetActive(false));
		}
	}

	/// <summary>
	/// Unlike CloseDoor, SetLight and SetSmog, this ignores the counters and forces the door closed
	/// and the lights and smoke off.
	/// </summary>
	public void ResetDoor()
	{
		m_OpenDoorRequestCount = 0;
		m_CloseDoorObjects.ForEach(o => o.SetActive(true));
		m_OpenDoorObjects.ForEach(o => o.SetActive(false));
		SetLightForce(false);
		SetSmogForce(false);
	}

	public void OpenWindow()
	{
		this.m_CloseWindowObjects.ForEach(o => o.SetActive(false));
		this.m_OpenWindowObjects.ForEach(o => o.SetActive(true));
	}

	public void CloseWindow()
	{
		this.m_CloseWindowObjects.ForEach(o => o.SetActive(true));
		this.m_OpenWindowObjects.ForEach(o => o.SetActive(false));
	}

	/// <summary>
	/// Turning on always applies. Turning off is skipped while m_EnteringCount is not zero.
	/// </summary>
	public void SetLight(bool isEnable)
	{
		if (isEnable)
		{
			this.m_LightOnObjects.ForEach(o => o.SetActive(true));
			this.m_LightOffObjects.ForEach(o => o.SetActive(false));
		}
		else
		if (!isEnable && this.m_EnteringCount == 0)
		{
			this.m_LightOnObjects.ForEach(o => o.SetActive(false));
			this.m_LightOffObjects.ForEach(o => o.SetActive(true));
		}
	}

	private void SetLightForce(bool isEnable)
	{
		this.m_LightOnObjects.ForEach(o => o.SetActive(isEnable));
		this.m_LightOffObjects.ForEach(o => o.SetActive(!isEnable));
	}

	public void SetSmog(bool isEnable)
	{
		// Same rule as SetLight: emitters always start, but stop only when m_EnteringCount is
		// zero.
		this.m_SmokeParticles.ForEach(smoke =>
		{
			if (isEnable)
			{
				smoke.emit = true;
			}
			else
			if (!isEnable && this.m_EnteringCount == 0)
			{
				smoke.emit = false;
			}
		});
	}

	private void SetSmogForce(bool isEnable)
	{
		this.m_SmokeParticles.ForEach(smoke => smoke.emit = isEnable);
	}

	public bool CanExitRoom()
	{
		// Allows one exit per interval and records its time. With an interval of 1.0 and a last
		// exit at 10.0, a call at 10.5 returns false and one at 11.2 returns true and stores 11.2.
		if (Time.time - this.m_LastExitTime > this.m_ExitRoomInterval)
		{
			this.m_LastExitTime = Time.time;
			return true;
		}
		return false;
	}

	public void PlayLeverOnAnimation()
	{
		this.m_LeverAnimation.Play(this.m_LeverAnimation.defaultAnimation.name);
	}

	public void PlayLeverOffAnimation()
	{
		// NOTE: 幕アニメーションと衝突するので、オフアニメーションは外す
	}

	public void PlayArmAnimation()
	{
		// A running arm animation is not restarted.
		if (!this.m_ArmAnimation.isPlaying)
		{
			this.m_ArmAnimation.Play();
		}
	}

	public void PlayBeltAnimation()
	{
		this.m_BeltAnimation.Play(this.m_BeltAnimation.defaultAnimation.name);
	}

	public void StopBeltAnimation()
	{
		this.m_BeltAnimation.Stop();
	}

	public void SetToyPresentBox(RoutineParam param, Route route)
	{
		param.box.UpdateTransform(route);
	}

	public void PlayBoxAnimations(ToyPresentBox box)
	{
		box.PlayBoxAnimations();
	}

	public void PlayBoxShakeAnimation(ToyPresentBox box)
	{
		box.PlayBoxAnimation();
	}

	public void PlayDisappearAnimation(ToyPresentBox box)
	{
		box.PlayDisappearAnimation();
	}

	public void ResetBox(RoutineParam param)
	{
		param.box.transform.localPosition = defaultBoxPos;
		// Besides restoring the box position, puts the arm object back at a fixed local offset.
		m_ArmObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.19f);
	}

	public void PlayAppearAnimation(RoutineParam param)
	{
		// A null param is ignored. Otherwise the box plays its disappear clip.
		if (param == null) return;

		param.box.PlayDisappearAnimation();
	}

	public void Acceptable()
	{
		// Reopens admission only if at least one box is still free.
		if (!_Full())
		{
			acceptable = true;
		}
	}

	public void CanRide(int useMask)
	{
		acceptable = true;
		m_Used &= ~useMask;
	}

	public void ResetBoxParams(RoutineParam param)
	{
		param.box.ResetBoxParams();
	}

	/// <summary>
	/// Frees the box only. The slot bit stays set until Finish or CanRide clears it.
	/// </summary>
	public void ReleaseBox(RoutineParam param)
	{
		param.box.Release();
	}

	private bool _Full()
	{
		// With no boxes at all, All returns true, so the factory counts as full.
		return boxes.All(tmp => tmp.Full);
	}

	public bool WaitChara()
	{
		return queue.Any();
	}

	private bool _FreeBox()
	{
		var a = boxes.Where(tmp => !tmp.Full).ToArray();
		return a.Length != 0;
	}
}
