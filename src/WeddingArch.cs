/*
 * Lets characters walk through an arch using slots indexed by entry point, tracked as bits in
 * m_UseMask. Indices 0 and 2 count as the left side and 1 and 3 as the right, and a side flag
 * allows only one character to enter per side at a time. IsUsable claims the first free slot near
 * the character, sets the slot bit and the side flag, and returns a RoutineParam. Finish clears
 * both again. Callers trigger the bell and heart animations, and Update hides finished hearts, or
 * hides and stops them every frame while the object is not fixed.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeddingArch : DecopartsManager
{
	public class RoutineParam
	{
		public int index;

		public int useMask;

		public Vector3 entryPoint;

		public Vector3 thresholdPoint;

		public Vector3 exitPoint;

		public bool isLeft;
	}

	private const int MAX_ENTRY_COUNT = 2;

	private const int BELL_SOUND_COUNT = 2;

	[SerializeField]
	private GameObject m_Bell;

	[SerializeField]
	private exSpriteAnimation m_BellAnim;

	[SerializeField]
	private Animation m_LeftHeart;

	[SerializeField]
	private Animation m_RightHeart;

	[SerializeField]
	private List<Vector3> m_EntryPoints;

	[SerializeField]
	private List<Vector3> m_ThresholdPoints;

	[SerializeField]
	private List<Vector3> m_ExitPoints;

	private int m_UseMask;

	private bool m_IsEnteringLeft;

	private bool m_IsEnteringRight;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints.ToArray());
	}

	public override bool IsBusy()
	{
		return m_UseMask != 0;
	}

	public override bool IsAllBusy()
	{
		// Builds a mask with one bit per entry point: with 2 entry points, (1 << 2) - 1 = 3
		// (binary 11), so the arch counts as full only when both bits are set.
		int num = (1 << m_EntryPoints.Count) - 1;
		return (m_UseMask & num) == num;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (m_UseMask & (1 << entryPointIndex)) != 0;
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	public override bool IsAnimationEnable()
	{
		return !IsBusy();
	}

	/// <summary>
	/// useMask is the value IsUsable stored in RoutineParam.useMask, so only that slot's bit is
	/// cleared. The side flag is released using the same 0/2 versus 1/3 grouping, and any other
	/// index clears no flag.
	/// </summary>
	public void Finish(int index, int useMask)
	{
		m_UseMask &= ~useMask;
		if (index == 0 || index == 2)
		{
			m_IsEnteringLeft = false;
		}
		else if (index == 1 || index == 3)
		{
			m_IsEnteringRight = false;
		}
	}

	public void StartBellAction()
	{
		// Stopping a clip that is already playing makes Play start it again from the beginning.
		// The sound plays on each call in either branch.
		if (m_BellAnim.IsPlaying("WeddingArchBell"))
		{
			m_BellAnim.Stop();
			m_BellAnim.Play("WeddingArchBell");
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.WEDDINGARCH);
		}
		else
		{
			m_BellAnim.Play("WeddingArchBell");
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.WEDDINGARCH);
		}
	}

	public void ForceStopBellAction()
	{
		m_BellAnim.Stop();
	}

	public void RequestLeftHeartAnimation()
	{
		if (m_LeftHeart.isPlaying)
		{
			m_LeftHeart.Stop();
		}
		m_LeftHeart.gameObject.SetActive(true);
		m_LeftHeart.Play();
	}

	public void RequestRightHeartAnimation()
	{
		if (m_RightHeart.isPlaying)
		{
			m_RightHeart.Stop();
		}
		m_RightHeart.gameObject.SetActive(true);
		m_RightHeart.Play();
	}

	protected override void Awake()
	{
		base.Awake();
		m_UseMask = 0;
		m_IsEnteringLeft = false;
		m_IsEnteringRight = false;
	}

	protected override void Update()
	{
		base.Update();
		// While fixed, a heart stays visible only until its clip ends. Otherwise both hearts are
		// forced hidden and stopped every frame.
		if (objManager.IsFixed())
		{
			if (m_RightHeart.gameObject.activeSelf && !m_RightHeart.isPlaying)
			{
				m_RightHeart.gameObject.SetActive(false);
			}
			if (m_LeftHeart.gameObject.activeSelf && !m_LeftHeart.isPlaying)
			{
				m_LeftHeart.gameObject.SetActive(false);
			}
		}
		else
		{
			m_RightHeart.gameObject.SetActive(false);
			if (m_RightHeart.isPlaying)
			{
				m_RightHeart.Stop();
			}
			m_LeftHeart.gameObject.SetActive(false);
			if (m_LeftHeart.isPlaying)
			{
				m_LeftHeart.Stop();
			}
		}
	}

	protected override Param IsUsable(Character chara)
	{
		if (IsAllBusy())
		{
			return null;
		}
		// Character offset from the arch in local space, compared below against each rotated entry
		// point.
		Vector3 vector = chara.transform.localPosition - base.transform.localPosition;
		for (int i = 0; i < m_EntryPoints.Count; i++)
		{
			if (IsBusyByEntryPoint(i))
			{
				continue;
			}
			if (i == 0 || i == 2)
			{
				if (m_IsEnteringLeft)
				{
					continue;
				}
			}
			else if ((i == 1 || i == 3) && m_IsEnteringRight)
			{
				continue;
			}
			Vector3 vector2 = RevisionTurn(m_EntryPoints[i]);
			// Uses squared lengths against ENTRY_DISTANCE_LIMIT_SQR, so no square root is needed.
			if (!((vector2 - vector).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR))
			{
				RoutineParam routineParam = new RoutineParam();
				routineParam.index = i;
				routineParam.useMask = 1 << i;
				routineParam.entryPoint = TransformPoint(m_EntryPoints[i]);
				routineParam.thresholdPoint = TransformPoint(m_ThresholdPoints[i]);
				routineParam.exitPoint = TransformPoint(m_ExitPoints[i]);
				// Marks the slot busy before returning, so the next IsUsable call skips it until
				// Finish is called with this useMask.
				m_UseMask |= routineParam.useMask;
				if (i == 0 || i == 2)
				{
					m_IsEnteringLeft = true;
					routineParam.isLeft = true;
				}
				else if (i == 1 || i == 3)
				{
					m_IsEnteringRight = true;
					routineParam.isLeft = false;
				}
				return CreateParam(CharacterState.Decoparts_WeddingArch, routineParam);
			}
		}
		return null;
	}
}
