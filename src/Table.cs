/*
 * Runs a table decoration where characters walk up to an entry point, claim a seat, sit, and can
 * trigger teapot and tea cup animations. IsUsable looks for the first entry point near the
 * character whose seat is still free. It sets that seat's bit in busyBit and passes a RoutineParam
 * of world-space points to CreateParam. Finish later clears the same bit and puts the teapots and
 * cups back to their rest state. Awake must run first, so that allBusy and the animation
 * references exist.
 */
using System;
using UnityEngine;

/**
 * つくえ
 */
public class Table : DecopartsManager
{
	/// <summary>
	/// Each route is indexed by entry point, so routes needs at least as many elements as
	/// entryPoints. Several entries may point at one sitPointIndex, and those entries then share
	/// one busy bit.
	/// </summary>
	[Serializable]
	public class Route
	{
		public Vector3 sitStartPoint;
		public int sitPointIndex;
	}
	
	/// <summary>
	/// Every position is already in world space, set through TransformPoint in IsUsable. Finish
	/// uses index, the seat number, to free the seat.
	/// </summary>
	[Serializable]
	public class RoutineParam
	{
		public bool teaPourFlag;
		public Vector3 entryPoint;
		public Vector3 sitStartPoint;
		public Vector3 sitPoint;
		public Vector3 lookPoint;
		public int index;
	}
	
	/** 待機時間 */
	[SerializeField] public float sittingTime = 0.6f;

	[SerializeField] public float minSitTime = 20f;
	[SerializeField] public float maxSitTime = 40f;

	/** 進入ポイントデータ */
	[SerializeField] public Vector3[] entryPoints;
	/** ルート情報 */
	[SerializeField] public Route[] routes;
	/** 待機位置 */
	[SerializeField] public Vector3[] sitPoints;
	/** 見る位置 */
	[SerializeField] public Vector3[] sitLookPoints;
	
	[SerializeField] public bool teaPourFlag;
	[SerializeField] public GameObject teapotL;
	[SerializeField] public GameObject teapotR;
	private Animation m_TeapotAnimationL;
	private Animation m_TeapotAnimationR;
	private Vector3 m_teapotDefaultPositionL;
	private Vector3 m_teapotDefaultPositionR;
	[SerializeField]public GameObject[] teaParents;
	/// <summary>
	/// The array has a fixed length of 4 and Awake fills it from teaParents, so teaParents can hold
	/// at most four objects.
	/// </summary>
	private Animation[] m_TeaAnimations = new Animation[4];

	/** 占有ビット */
	private int busyBit;
	/// <summary>
	/// Mask with one bit per sit point; for example, 3 sit points give (1 &lt;&lt; 3) - 1 = 7,
	/// binary 111.
	/// </summary>
	private int allBusy;
	
	/// <summary>
	/// When this array is non-empty it overrides teaPourFlag for each entry point, indexed by entry
	/// index, so it must be as long as entryPoints.
	/// </summary>
	[SerializeField] private bool[] m_UsedTeaAnimationList;

	
	public override Vector3[] GetEntryPoints() { return RevisionTurn(entryPoints); }
	
	public override bool IsBusy() { return busyBit != 0; }
	/// <summary>
	/// The house is full only when every seat bit is set, matching allBusy exactly.
	/// </summary>
	public override bool IsAllBusy() { return busyBit == allBusy; }
	public override bool IsPlayingAnimation() { return false; }
	
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		// << binds tighter than &, so this tests (1 << seat) & busyBit; the entry index is first
		// mapped through routes to its seat.
		return (1 << routes[entryPointIndex].sitPointIndex & busyBit) != 0;
	}
	
	public override bool IsAnimationEnable()
	{
		return !IsBusy();
	}
	
	protected override void Awake ()
	{
		base.Awake();
		allBusy = (1 << sitPoints.Length) - 1;
		
		// The teapot and cup references are only fetched when teaPourFlag is set, and every Play
		// method and Finish dereferences them.
		if (teaPourFlag)
		{
			m_teapotDefaultPositionL = teapotL.transform.localPosition;
			m_teapotDefaultPositionR = teapotR.transform.localPosition;
			m_TeapotAnimationL = teapotL.GetComponent<Animation>();
			m_TeapotAnimationR = teapotR.GetComponent<Animation>();
			for (int i = 0; i < teaParents.Length; i++)
			{
				m_TeaAnimations[i] = teaParents[i].GetComponent<Animation>();
			}
		}
	}

	public void Finish(RoutineParam param)
	{
		// Clears only this seat's bit, so other seated characters stay recorded; & 31 keeps the
		// shift within an int.
		busyBit &= ~(1 << (param.index & 31));
		
		if (teaPourFlag)
		{
			if (m_TeapotAnimationL.isPlaying)m_TeapotAnimationL.Stop();
			// Restores the local position captured in Awake and zeroes the rotation, so an
			// interrupted pour does not leave the teapot tilted.
			teapotL.transform.localPosition = m_teapotDefaultPositionL;
			teapotL.transform.localEulerAngles = Vector3.zero;
			
			if (m_TeapotAnimationR.isPlaying)m_TeapotAnimationR.Stop();
			teapotR.transform.localPosition = m_teapotDefaultPositionR;
			teapotR.transform.localEulerAngles = Vector3.zero;

			// Seats 4 and above have no cup animation, so only the teapots are reset for them.
			if (param.index > m_TeaAnimations.Length - 1)	{ return; }
			if (m_TeaAnimations[param.index].isPlaying)	{ m_TeaAnimations[param.index].Stop(); }
			// After any running cup clip is stopped, the cup returns to its default clip.
			PlayTeaAnimationDefault(param.index);
		}
	}

	protected override Param IsUsable (Character chara)
	{
		// The character's offset from the table goes through RevisionTurn so it can be compared
		// with the stored, unturned entryPoints.
		Vector3 charaLocalPos = RevisionTurn(chara.transform.localPosition - transform.localPosition);
		for (int i = 0; i < entryPoints.Length; ++i)
		{
			// 進入ポイントとの距離
			Vector3 entryPos = entryPoints[i];
			// Squared distances are compared with the squared limit, which avoids a square root.
			if ((entryPos - charaLocalPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;

			// 目標取得
			Route route = routes[i];
			int sitFlag = 1 << route.sitPointIndex;

			// 占有フラグ
			if ((busyBit & sitFlag) != 0) continue;
			// The seat is claimed before returning, so a second character checked in the same
			// frame skips it.
			busyBit |= sitFlag;
			
			// パラメータ
			RoutineParam param = new RoutineParam();
			if (m_UsedTeaAnimationList != null && m_UsedTeaAnimationList.Length > 0)
			{
				param.teaPourFlag = m_UsedTeaAnimationList[i];
			}
			else
			{
				param.teaPourFlag = teaPourFlag;
			}
			// Entry, route and seat data are stored local to the table and are converted to world
			// points here.
			param.entryPoint = TransformPoint(entryPos);
			param.sitStartPoint = TransformPoint(route.sitStartPoint);
			param.sitPoint = TransformPoint(sitPoints[route.sitPointIndex]);
			param.lookPoint = TransformPoint(sitLookPoints[route.sitPointIndex]);
			param.index = route.sitPointIndex;

			return CreateParam (CharacterState.Decoparts_Table, param);
		}
		
		// Null means no entry point was in range or every reachable seat was taken.
		return null;
	}
	
	public void PlayTeapotBeginAnimationL()
	{
		// When objManager.TurnFlag is set, the clip with the ___turn suffix plays instead; every
		// Play method below follows the same rule.
		if (!m_TeapotAnimationL.IsPlaying ("L_Teapot_Begin") || !m_TeapotAnimationL.IsPlaying ("L_Teapot_Begin___turn"))
		{
			if (objManager.TurnFlag)
			{
				m_TeapotAnimationL.Play("L_Teapot_Begin___turn");
			}
			else
			{
				m_TeapotAnimationL.Play("L_Teapot_Begin");
			}
		}
	}
	
	
	public void PlayTeapotMiddleAnimationL()
	{
		if (!m_TeapotAnimationL.IsPlaying ("L_Teapot_Middle") || !m_TeapotAnimationL.IsPlaying ("L_Teapot_Middle___turn"))
		{
			if (objManager.TurnFlag)
			{
				m_TeapotAnimationL.Play("L_Teapot_Middle___turn");
			}
			else
			{
				m_TeapotAnimationL.Play("L_Teapot_Middle");
			}
			
		}
	}
	
	
	public void PlayTeapotEndAnimationL()
	{
		if (!m_TeapotAnimationL.IsPlaying ("L_Teapot_End") || !m_TeapotAnimationL.IsPlaying ("L_Teapot_End___turn"))
		{
			if (objManager.TurnFlag)
			{
				m_TeapotAnimationL.Play("L_Teapot_End___turn");
			}
			else
			{
				m_TeapotAnimationL.Play("L_Teapot_End");
			}
			
		}
	}
	
	
	public void PlayTeapotBeginAnimationR()
	{
		if (!m_TeapotAnimationR.IsPlaying ("R_Teapot_Begin") || !m_TeapotAnimationR.IsPlaying ("R_Teapot_Begin___turn"))
		{
			if (objManager.TurnFlag)
			{
				m_TeapotAnimationR.Play("R_Teapot_Begin___turn");
			}
			else
			{
				m_TeapotAnimationR.Play("R_Teapot_Begin");
			}
		}
	}
	
	
	public void PlayTeapotMiddleAnimationR()
	{
		if (!m_TeapotAnimationR.IsPlaying ("R_Teapot_Middle") || !m_TeapotAnimationR.IsPlaying ("R_Teapot_Middle___turn"))
		{
			if (objManager.TurnFlag)
			{
				m_TeapotAnimationR.Play("R_Teapot_Middle___turn");
			}
			else
			{
				m_TeapotAnimationR.Play("R_Teapot_Middle");
			}
			
		}
	}
	
	
	public void PlayTeapotEndAnimationR()
	{
		if (!m_TeapotAnimationR.IsPlaying ("R_Teapot_End") || !m_TeapotAnimationR.IsPlaying ("R_Teapot_End___turn"))
		{
			if (objManager.TurnFlag)
			{
				m_TeapotAnimationR.Play("R_Teapot_End___turn");
			}
			else
			{
				m_TeapotAnimationR.Play("R_Teapot_End");
			}
		}
	}


	public void PlayTeaAnimationBegin(int index)
	{
		// Clip names are built from the cup index; for example, index 2 plays
		// "TeaAnimation_Begin2" or "TeaAnimation_Begin2___turn".
		if (!m_TeaAnimations[index].IsPlaying ("TeaAnimation_Begin" + index))
		{
			if (objManager.TurnFlag)
			{
				m_TeaAnimations[index].Play ("TeaAnimation_Begin" + index + "___turn");
			}
			else
			{
				m_TeaAnimations[index].Play ("TeaAnimation_Begin" + index);
			}
		}
	}


	public void PlayTeaAnimationDefault(int index)
	{
		// The default clip has no turned variant, and Finish calls this to reset a cup.
		if (!m_TeaAnimations[index].IsPlaying ("TeaAnimation_Default" + index))
		{
			m_TeaAnimations[index].Play ("TeaAnimation_Default" + index);
		}
	}
	
	public void PlayTeaAnimationEnd(int index)
	{
		if (!m_TeaAnimations[index].IsPlaying ("TeaAnimation_End" + index))
		{
			if (objManager.TurnFlag)
			{
				m_TeaAnimations[index].Play ("TeaAnimation_End" + index + "___turn");
			}
			else
			{
				m_TeaAnimations[index].Play ("TeaAnimation_End" + index);
			}
		}
	}
}
