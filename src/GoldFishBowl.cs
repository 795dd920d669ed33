using UnityEngine;

/// <summary>
/// The goldfish bowl: cats sit beside the bowl, crouching to watch it or sleeping, one cat a seat.
/// </summary>
public class GoldFishBowl : DecopartsManager
{
	/// <summary>The baby merry and the bowl share this state.</summary>
	[SerializeField]
	private CharacterState changeState = CharacterState.Decoparts_BabyMerry;

	[SerializeField]
	private Vector3[] entryPoints = new Vector3[0];

	/// <summary>Where each entry point's cat sits (same index).</summary>
	[SerializeField]
	private Vector3[] sitPoints = new Vector3[0];

	[SerializeField]
	private float minActionTime = 5f;

	[SerializeField]
	private float maxActionTime = 10f;

	/// <summary>Chance in percent that the cat sleeps instead of watching.</summary>
	[SerializeField]
	private int sleepPro = 30;

	/// <summary>One bit per seat.</summary>
	private int used;

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 sitPoint;
		public int useMask;
		public float minActionTime;
		public float maxActionTime;
		public int sleepPro;
	}

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoints);
	}

	public override bool IsBusy()
	{
		return used != 0;
	}

	public override bool IsAllBusy()
	{
		int mask = (1 << sitPoints.Length) - 1;
		return (used & mask) == mask;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (used & (1 << entryPointIndex)) != 0;
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	public void Finish(int useMask)
	{
		used &= ~useMask;
	}

	protected override Param IsUsable(Character chara)
	{
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		for (int i = 0; i < entryPoints.Length && i < sitPoints.Length; ++i) {
			int mask = 1 << i;
			if ((used & mask) != 0) {
				continue;
			}
			Vector3 entryPoint = RevisionTurn(entryPoints[i]);
			if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var param = new RoutineParam();
			param.entryPoint = entryPoint;
			param.sitPoint = RevisionTurn(sitPoints[i]);
			param.useMask = mask;
			param.minActionTime = minActionTime;
			param.maxActionTime = maxActionTime;
			param.sleepPro = sleepPro;
			used |= mask;
			return CreateParam(changeState, param);
		}
		return null;
	}
}
