using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The miniature train: the first cat to come dances on the platform, the others ride the little train.
/// The train runs while someone rides it; after a ride's time everybody gets off (a dancer alone too).
/// </summary>
public class TrainMini : DecopartsManager
{
	public class RoutineParam
	{
		public Train train;
		/// <summary>The dancer's hops from the entry to the platform, on the map.</summary>
		public Vector3[] thresholdPoints;
		/// <summary>Where the dancer dances, on the map.</summary>
		public Vector3 actionPoint;
		/// <summary>The slot taken: 0 for the dancer's place, then one for each rider.</summary>
		public int slot;
	}

	[SerializeField]
	private Vector3[] entryPoints = new Vector3[0];

	[SerializeField]
	private Vector3[] thresholdPoints = new Vector3[0];

	[SerializeField]
	private Vector3 actionPoint;

	/// <summary>From the entry to the boarding place beside the track.</summary>
	[SerializeField]
	private Vector3[] getOnPoints = new Vector3[0];

	/// <summary>From the track down to the ground; the nearest exit point follows.</summary>
	[SerializeField]
	private Vector3[] getOffPoints = new Vector3[0];

	/// <summary>Where cats leave the decoration, from its centre.</summary>
	public Vector3[] exitPoints = new Vector3[0];

	/// <summary>A rider's size while aboard.</summary>
	public float charaScaleInTrain = 0.8f;

	/// <summary>Chance in percent that a rider on a side seat waves.</summary>
	public int handShakePersent2 = 30;

	[SerializeField]
	private int maxRiders = 4;

	/// <summary>Seconds the train runs once a rider is aboard.</summary>
	[SerializeField]
	private float rideTime = 15f;

	private Train train;
	private CharacterState_Decoparts_TrainMini[] charas;
	private float runningTime;

	/// <summary>True while a cat has the dancer's place; only the dancer clears it.</summary>
	public bool Dancing { get; set; }

	protected override void Awake()
	{
		base.Awake();
		train = GetComponentInChildren<Train>();
		charas = new CharacterState_Decoparts_TrainMini[maxRiders + 1];
	}

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoints);
	}

	public override bool IsBusy()
	{
		foreach (var chara in charas) {
			if (chara != null) {
				return true;
			}
		}
		return false;
	}

	public override bool IsAllBusy()
	{
		return _FreeSlot() < 0;
	}

	public override bool IsPlayingAnimation()
	{
		return Working;
	}

	/// <summary>Gives the cat a free slot, or null when there is none.</summary>
	public RoutineParam Assign(CharacterState_Decoparts_TrainMini chara)
	{
		int slot = _FreeSlot();
		if (slot < 0) {
			return null;
		}
		charas[slot] = chara;
		var param = new RoutineParam();
		param.train = train;
		param.thresholdPoints = TransformPoint(thresholdPoints);
		param.actionPoint = TransformPoint(actionPoint);
		param.slot = slot;
		return param;
	}

	public void Release(RoutineParam param)
	{
		if (param != null && param.slot >= 0 && param.slot < charas.Length) {
			charas[param.slot] = null;
		}
	}

	public MovePath GetGetOnPath(RoutineParam param)
	{
		return new MovePath(TransformPoint(getOnPoints));
	}

	public MovePath GetGetOffPath(RoutineParam param)
	{
		var points = new List<Vector3>(TransformPoint(getOffPoints));
		Vector3 from = points.Count > 0 ? points[points.Count - 1] : train.GetTrainCenter();
		points.Add(TransformPoint(Util.GetNearPoint(InverseTransformPoint(from), exitPoints)));
		return new MovePath(points.ToArray());
	}

	/// <summary>The dancer's place is free while nobody dances; riders take the rest.</summary>
	private int _FreeSlot()
	{
		if (charas == null) {
			return -1;
		}
		int start = Dancing ? 1 : 0;
		for (int i = start; i < charas.Length; ++i) {
			if (charas[i] == null) {
				return i;
			}
		}
		return -1;
	}

	protected override void Update()
	{
		base.Update();
		bool riding = false;
		bool aboard = false;
		foreach (var chara in charas) {
			if (chara != null && chara.DoesGetOn) {
				aboard = true;
				riding |= !chara.Dancing;
			}
		}
		Working = riding;
		// A dancer alone dances for a ride's time too.
		if (!aboard) {
			runningTime = 0f;
			return;
		}
		runningTime += Time.deltaTime;
		if (runningTime >= rideTime) {
			runningTime = 0f;
			foreach (var chara in charas) {
				if (chara != null) {
					chara.GetOff();
				}
			}
		}
	}

	protected override Param IsUsable(Character chara)
	{
		if (train == null || _FreeSlot() < 0) {
			return null;
		}
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		foreach (var entryPoint in entryPoints) {
			if ((RevisionTurn(entryPoint) - charaPos).sqrMagnitude <= ENTRY_DISTANCE_LIMIT_SQR) {
				return CreateParam(CharacterState.Decoparts_TrainMini, null);
			}
		}
		return null;
	}
}
