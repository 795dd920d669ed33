/*
 * Seats characters to sleep at several sleep points, where sleep point i is reached from entry
 * group i (entryPoints1, 2 or 3). Awake flattens the three groups into allEntries for
 * GetEntryPoints. IsUsable marks the first free seat that has an entry within range and returns
 * that seat's turned sleep point and the matched entry. Finish(n) frees seat n.
 */
using UnityEngine;

public class Picnicseat : DecopartsManager {

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 sleepPoint;

		public int index;
		public float minSleepTime;
		public float maxSleepTime;
	}

	[SerializeField]
	Vector3[] sleepPoints;
	[SerializeField]
	Vector3[] entryPoints1;
	[SerializeField]
	Vector3[] entryPoints2;
	[SerializeField]
	Vector3[] entryPoints3;
	/// <summary>
	/// The groups are concatenated in order 1, 2, 3; its indices are the flat ones
	/// IsBusyByEntryPoint receives.
	/// </summary>
	Vector3[] allEntries;

	bool[] sleeps;

	[SerializeField]
	float minSleepTime = 10;
	[SerializeField]
	float maxSleepTime = 20;

	[SerializeField]
	CharacterState changeState = CharacterState.Decoparts_Picnicseat;

	/// <summary>
	/// 全ての入り口の座標を返す
	/// </summary>
	/// <returns></returns>
	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(allEntries);
	}



	/// <summary>
	/// どこか１つ使用中であれば真を返す
	/// </summary>
	/// <returns></returns>
	public override bool IsBusy()
	{
		// With no sleep points this returns false, while IsAllBusy returns true.
		for (int i = 0; i < sleepPoints.Length; i++)
		{
			if (sleeps[i])
				return true;
		}
		return false;
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	/// <summary>
	/// 全てが使用中であれば真を返す
	/// </summary>
	/// <returns></returns>
	public override bool IsAllBusy()
	{
		for (int i = 0; i < sleepPoints.Length; i++)
		{
			if (!sleeps[i])
				return false;
		}
		return true;
	}

	/// <summary>
	/// 入口の指定が行き渡る場合、使用の判定を行う
	/// </summary>
	/// <param name="entryPointIndex"></param>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		// Walks the group lengths to map a flat index back to its group. With lengths 2, 3, 1,
		// index 4 skips group 0 (4 - 2 = 2), then 2 < 3 picks group 1 and returns sleeps[1]. An
		// index past all groups returns false.
		int[] counts = { entryPoints1.Length, entryPoints2.Length, entryPoints3.Length };
		for (int i = 0; i < counts.Length; i++)
		{
			if (entryPointIndex < counts[i])
				return sleeps[i];
			entryPointIndex -= counts[i];
		}
		return false;
	}

	protected override void Awake()
	{
		base.Awake();
		sleeps = new bool[sleepPoints.Length];
		var index = 0;
		allEntries = new Vector3[entryPoints1.Length + entryPoints2.Length + entryPoints3.Length];
		foreach (var entry in entryPoints1)
			allEntries[index++] = entry;
		foreach (var entry in entryPoints2)
			allEntries[index++] = entry;
		foreach (var entry in entryPoints3)
			allEntries[index++] = entry;
	}

	public void Finish(int n)
	{
		// Ignores calls before Awake and out-of-range seat numbers.
		if (sleeps != null && n >= 0 && n < sleeps.Length)
			sleeps[n] = false;
	}

	private Vector3[] _GetOffsets(int index)
	{
		Vector3[][] result = { entryPoints1, entryPoints2, entryPoints3 };
		return result[index];
	}

	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		Vector3 vector = chara.transform.localPosition - this.transform.localPosition;
		for (int i = 0; i < this.sleepPoints.Length; i++)
		{
			bool flag = !this.sleeps[i];
			if (flag)
			{
				Vector3[] array = this._GetOffsets(i);
				Vector3[] array2 = array;
				for (int j = 0; j < array2.Length; j++)
				{
					Vector3 vector2 = array2[j];
					Vector3 vector3 = this.RevisionTurn(vector2);
					// Any entry of this seat's group within range claims the seat; the first such
					// entry becomes param.entryPoint.
					bool flag2 = (vector3 - vector).sqrMagnitude > DecopartsManager.ENTRY_DISTANCE_LIMIT_SQR;
					if (!flag2)
					{
						this.sleeps[i] = true;
						Picnicseat.RoutineParam param = new Picnicseat.RoutineParam();
						param.sleepPoint = this.RevisionTurn(this.sleepPoints[i]);
						param.entryPoint = vector3;
						param.index = i;
						param.minSleepTime = this.minSleepTime;
						param.maxSleepTime = this.maxSleepTime;
						return base.CreateParam(this.changeState, param);
					}
				}
			}
		}
		return null;
	}
}
