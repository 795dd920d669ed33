using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The swing: one cat sits on the board and swings; the board hangs from its cords at the swing's
/// angle. Left alone, a swinging board slows down to rest.
/// </summary>
public class Balanco : DecopartsManager
{
	/// <summary>A point on the way to the board where the cat stops for an animation.</summary>
	[Serializable]
	public class ThreshouldAction
	{
		public Vector3 point;
		public CharaAnime anime;
	}

	public class RoutineParam
	{
		public Vector3 entryPoint;
		/// <summary>Where the cat gets on and off the board.</summary>
		public Vector3 sitStartPoint;
		public List<ThreshouldAction> threshouldActions;
		/// <summary>Seconds to sit down (and to get up).</summary>
		public float sitTime;
		public bool isFunassyi;
	}

	/// <summary>Where the cat on the board is and how far it leans.</summary>
	public class CharaPosition
	{
		public float angle;
		public Vector3 offset;
	}

	[SerializeField] private Vector3[] entryPoints = new Vector3[0];
	[SerializeField] private Vector3 sitStartPoint;
	[SerializeField] private List<ThreshouldAction> threshouldActions = new List<ThreshouldAction>();
	[SerializeField] private float sitTime = 0.5f;
	[SerializeField] private bool isFunassyi;

	/// <summary>The board, hung below the cord anchor.</summary>
	[SerializeField] private Transform board;
	[SerializeField] private Vector3 cordAnchor;
	[SerializeField] private float cordLength = 1f;
	[SerializeField] private Vector3 cordRotateAxis = Vector3.right;
	/// <summary>Tilt of the swing towards the viewer.</summary>
	[SerializeField] private Vector3 eyeRotate;
	[SerializeField] private BalancoCord[] cords = new BalancoCord[0];
	/// <summary>Where each cord hangs from on the frame.</summary>
	[SerializeField] private Vector3[] cordBeginPoints = new Vector3[0];
	/// <summary>Where each cord holds the board, from the board's centre.</summary>
	[SerializeField] private Vector3[] cordAnchorOffsets = new Vector3[0];
	/// <summary>The cat's seat from the board's centre.</summary>
	[SerializeField] private Vector3 charaOffset;
	/// <summary>The seated cat's depth against the swing.</summary>
	[SerializeField] private float charaOffsetZ = -0.1f;
	[SerializeField] private float charaAngleMultipier = 1f;
	[SerializeField] private float minCharaAngle = -30f;
	[SerializeField] private float maxCharaAngle = 30f;

	/// <summary>Offset of a cat standing up on the board.</summary>
	[SerializeField] private Vector3 situpOffset;

	[SerializeField] private List<SoundManager.SE> actionSE = new List<SoundManager.SE>();
	[SerializeField] private List<SoundManager.SE> swingSE = new List<SoundManager.SE>();

	public float jumpDecelerate;
	public float flySpeed = 4f;
	public float timeScale = 0.5f;
	public float angularForce = 60f;
	public float maxAngularSpeed = 60f;
	public float startAngularSpeed = 60f;
	public float acceleForceMultipier = 3f;
	public float deceleForceMultipier = 2f;
	public float minSwingTime = 5f;
	public float maxSwingTime = 10f;
	public float exitAngularSpeed = 5f;
	public float exitAngular = 3f;
	public float flyKickAngle = -30f;
	public float flyLimitAngularSpeed = 200f;
	public float flyCharaRotateReivion = 20f;
	public float minFlyLength = 2f;
	public float maxFlyLength = 4f;
	/// <summary>Height of a leap's top over its length.</summary>
	public float jumpHeightCoeff = 1.2f;
	/// <summary>Chance in percent that the cat leaps off.</summary>
	public float flyPersent = 30f;
	/// <summary>How much harder a tapped cat swings.</summary>
	public float tapCoeff = 1.5f;

	private bool busy;
	private float angle;
	private float angularSpeed;
	private bool deceleate;
	private Action onStop;
	private float boardZ;
	private CharaPosition charaPosition = new CharaPosition();

	protected override void Awake()
	{
		base.Awake();
		if (board != null) {
			boardZ = board.localPosition.z;
		}
	}

	private void Start()
	{
		SetBoardAngle(0f);
	}

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoints);
	}

	public override bool IsBusy()
	{
		return busy;
	}

	public override bool IsAllBusy()
	{
		return busy;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return busy;
	}

	public override bool IsPlayingAnimation()
	{
		return busy || !IsStoped();
	}

	public void Finish()
	{
		busy = false;
	}

	/// <summary>Hangs the board at the angle and gives where the cat on it is.</summary>
	public CharaPosition SetBoardAngle(float angle)
	{
		Quaternion rotate = Quaternion.Euler(eyeRotate) * Quaternion.AngleAxis(angle, cordRotateAxis);
		Vector3 p = cordAnchor + rotate * new Vector3(0f, -cordLength, 0f);
		if (board != null) {
			Vector3 boardPosition = RevisionTurn(p);
			boardPosition.z = boardZ;
			board.localPosition = boardPosition;
			for (int i = 0; i < cords.Length && i < cordBeginPoints.Length && i < cordAnchorOffsets.Length; ++i) {
				cords[i].SetPoint(RevisionTurn(cordBeginPoints[i]), RevisionTurn(p + rotate * cordAnchorOffsets[i]));
			}
		}
		// A turned swing leans the other way on screen.
		float sign = IsTurned() ? -1f : 1f;
		charaPosition.angle = Mathf.Clamp(angle * sign, minCharaAngle, maxCharaAngle) * charaAngleMultipier;
		Vector3 offset = p + rotate * charaOffset;
		offset.z = charaOffsetZ;
		charaPosition.offset = TransformPoint(offset);
		if (Mathf.Abs(angle) >= maxCharaAngle) {
			PlaySwingSE();
		}
		return charaPosition;
	}

	/// <summary>The board's angle and angular speed, for it to swing on alone.</summary>
	public void SetParam(float angle, float angularSpeed)
	{
		this.angle = angle;
		this.angularSpeed = angularSpeed;
	}

	public bool IsStoped()
	{
		return angle == 0f && angularSpeed == 0f;
	}

	/// <summary>Lets the board swing down to rest; onStop is called once it is still.</summary>
	public void Deceleate(Action onStop)
	{
		deceleate = true;
		if (onStop != null) {
			this.onStop += onStop;
		}
		if (IsStoped()) {
			_Stopped();
		}
	}

	public Vector3 GetSitupOffset()
	{
		return RevisionTurn(situpOffset);
	}

	public void PlayActionSE()
	{
		if (actionSE.Count == 0) {
			return;
		}
		EL_Singleton<SoundManager>.GetInstance().Play(actionSE[UnityEngine.Random.Range(0, actionSE.Count)], -1);
	}

	private void PlaySwingSE()
	{
		if (swingSE.Count == 0) {
			return;
		}
		var se = swingSE[UnityEngine.Random.Range(0, swingSE.Count)];
		var sound = EL_Singleton<SoundManager>.GetInstance();
		if (!sound.IsPlayingSE(se)) {
			sound.Play(se, -1);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (!deceleate) {
			return;
		}
		const int partition = 8;
		float dt = Time.deltaTime / partition * timeScale;
		if (Mathf.Abs(angle) < exitAngular && Mathf.Abs(angularSpeed) < exitAngularSpeed) {
			angle = 0f;
			angularSpeed = 0f;
		} else {
			for (int i = 0; i < partition; i++) {
				angle += angularSpeed * dt;
				float force = angle > 0 ? -angularForce : angularForce;
				if (angularSpeed * force < 0f) {
					force *= deceleForceMultipier;
				}
				angularSpeed = Mathf.Clamp(angularSpeed + force * dt, -maxAngularSpeed, maxAngularSpeed);
			}
		}
		SetBoardAngle(angle);
		if (IsStoped()) {
			_Stopped();
		}
	}

	private void _Stopped()
	{
		deceleate = false;
		var handler = onStop;
		onStop = null;
		if (handler != null) {
			handler();
		}
	}

	protected override Param IsUsable(Character chara)
	{
		if (busy) {
			return null;
		}
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		foreach (var point in entryPoints) {
			if ((RevisionTurn(point) - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var param = new RoutineParam();
			param.entryPoint = TransformPoint(point);
			param.sitStartPoint = TransformPoint(sitStartPoint);
			param.threshouldActions = threshouldActions.ConvertAll(a => {
				var action = new ThreshouldAction();
				action.point = TransformPoint(a.point);
				action.anime = a.anime;
				return action;
			});
			param.sitTime = sitTime;
			param.isFunassyi = isFunassyi;
			busy = true;
			return CreateParam(CharacterState.Decoparts_Balanco, param);
		}
		return null;
	}
}
