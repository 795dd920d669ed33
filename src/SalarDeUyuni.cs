/*
 * Lets characters visit this decoration through several parallel entry slots, tracking which slots
 * are taken in a bitmask where bit i stands for entry i. A nearby character gets the first free
 * slot in reach, together with that slot's turned middle and action points and its time range. The
 * useFlag it carries must be passed back to Finish to clear the bit.
 */
using UnityEngine;

public class SalarDeUyuni : DecopartsManager
{
	public class RoutineParam
	{
		public int index;
		public int useFlag;
		public Vector3 entryPoint;
		public Vector3 middlePoint;
		public Vector3 actionPoint;
		public float minActionTime;
		public float maxActionTime;
		public float colorAlphaSpeed;
	}

	[SerializeField]
	private float	m_ColorAlphaSpeed = 0.5f;
	[SerializeField]
	private Vector3[] m_EntryPoint;
	[SerializeField]
	private Vector3[] m_MiddlePoint;
	[SerializeField]
	private Vector3[] m_ActionPoint;
	[SerializeField]
	private float[] m_MinActionTime;
	[SerializeField]
	private float[] m_MaxActionTime;
	[SerializeField]
	private GameObject m_Mask;

	private int used;
	
	//------------------------------------------------------------------------------
	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoint);
	}

	//------------------------------------------------------------------------------
	public override bool IsBusy()
	{
		//used が０でなければ Busy
		return used != 0;
	}

	//------------------------------------------------------------------------------
	public override bool IsAllBusy()
	{
		// Full when every low bit is set: with three entry points the mask is (1 << 3) - 1 = 7,
		// binary 111.
		return used == ((1 << m_EntryPoint.Length) - 1);
	}

	//------------------------------------------------------------------------------
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return ((1 << entryPointIndex) & used) != 0;
	}

	//------------------------------------------------------------------------------
	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	//------------------------------------------------------------------------------
	public void Finish(int useFlag)
	{
		// Clears only the bits in useFlag, so other occupants keep their slots; passing several
		// bits at once frees them together.
		used &= ~useFlag;
	}

	//------------------------------------------------------------------------------
	override protected void Awake()
	{
		base.Awake();

		used = 0;
	}
	
	//------------------------------------------------------------------------------
	override protected DecopartsManager.Param IsUsable(Character chara)
	{
		//使用中なら
		if (IsAllBusy())
		{
			return null;
		}

		//個別のものを使えるかどうか調べる
		Vector3 err = chara.transform.localPosition - transform.localPosition;
		// The middle, action and time arrays are read with the same index, so each must have at
		// least as many elements as m_EntryPoint.
		for (int i = 0;i < m_EntryPoint.Length;++i)
		{
			int useFlag = 1 << i;
			if ((useFlag & used) != 0) continue;	//使用中

			Vector3 entryPoint = GetEntryPoints()[i];
			if ((entryPoint - err).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;

			// The bit is set before the parameters are built, so a later caller in the same frame
			// skips this slot.
			used |= useFlag;

			//作成する
			RoutineParam param = new RoutineParam();
			param.index = i;
			param.useFlag = useFlag;
			param.entryPoint = entryPoint;
			param.middlePoint = RevisionTurn(m_MiddlePoint[i]);
			param.actionPoint = RevisionTurn(m_ActionPoint[i]);
			param.minActionTime = m_MinActionTime[i];
			param.maxActionTime = m_MaxActionTime[i];
			param.colorAlphaSpeed = m_ColorAlphaSpeed;
							
			return CreateParam(CharacterState.Decoparts_SalarDeUyuni, param);
		}
		return null;
	}

	//------------------------------------------------------------------------------
	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}

	//------------------------------------------------------------------------------
	public void SetActiveMask(bool enabled)
	{
		m_Mask.SetActive(enabled);
	}
}
