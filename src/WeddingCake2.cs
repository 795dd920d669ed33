/*
 * Seats characters on a cake, one per entry point, with the bitmask sits recording occupied seats.
 * IsUsable picks the first free entry point within range and claims its bit. It then returns a
 * RoutineParam holding the rotated entry, action and look points, the sit time range and the
 * sleepPro and gladPro values. Finish clears the bit, and heart animations are played per index
 * when requested.
 */
using UnityEngine;

public class WeddingCake2 : DecopartsManager
{
	public class RoutineParam
	{
		public int index;

		public Vector3 lookPoint;

		public Vector3 entryPoint;

		public Vector3 actionPoint;

		public int useMask;

		public float minActionTime;

		public float maxActionTime;

		public int sleepPro;

		public int gladPro;
	}

	[SerializeField]
	private float sideSitTime = 0.8f;

	[SerializeField]
	private float sideSitStartTiming = 0.7f;

	[SerializeField]
	private float minSitTime = 5f;

	[SerializeField]
	private float maxSitTime = 10f;

	[SerializeField]
	private int sleepPro = 33;

	[SerializeField]
	private int gladPro = 33;

	[SerializeField]
	private Vector3 lookTarget;

	[SerializeField]
	private Vector3[] entryPoints;

	[SerializeField]
	private Vector3[] actionPoints;

	[SerializeField]
	private Animation[] heartAnimes;

	private int sits;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoints);
	}

	public override bool IsBusy()
	{
		return sits != 0;
	}

	public override bool IsAllBusy()
	{
		// All-seats mask from the number of action points: with 3 points it is 7 (binary 111).
		int num = (1 << actionPoints.Length) - 1;
		return (sits & num) == num;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (sits & (1 << entryPointIndex)) != 0;
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	protected override void Awake()
	{
		base.Awake();
		sits = 0;
	}

	public void Finish(int useMask)
	{
		sits &= ~useMask;
	}

	public void RequestHeartAnimation(int index)
	{
		if (heartAnimes[index].isPlaying)
		{
			heartAnimes[index].Stop();
		}
		heartAnimes[index].Play();
	}

	protected override Param IsUsable(Character chara)
	{
		Vector3 vector = chara.transform.localPosition - base.transform.localPosition;
		for (int i = 0; i < entryPoints.Length; i++)
		{
			Vector3 vector2 = RevisionTurn(entryPoints[i]);
			int num = 1 << i;
			// The seat must be free and within range. The loop returns on the first match, so
			// lower indices are filled first.
			if (((uint)sits & (uint)num) == 0 && !((vector2 - vector).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR))
			{
				RoutineParam routineParam = new RoutineParam();
				routineParam.index = i;
				routineParam.entryPoint = vector2;
				routineParam.lookPoint = RevisionTurn(lookTarget);
				routineParam.actionPoint = RevisionTurn(actionPoints[i]);
				routineParam.useMask = num;
				routineParam.minActionTime = minSitTime;
				routineParam.maxActionTime = maxSitTime;
				routineParam.sleepPro = sleepPro;
				routineParam.gladPro = gladPro;
				// The bit stays set until Finish receives this useMask.
				sits |= routineParam.useMask;
				return CreateParam(CharacterState.Decoparts_WeddingCake2, routineParam);
			}
		}
		return null;
	}
}
