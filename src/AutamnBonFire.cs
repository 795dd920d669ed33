/*
 * Runs a bonfire that seats up to m_MaxEnteringCount characters. IsUsable takes the first free
 * spot near the character and builds a RoutineParam from that spot's entries in the per-spot
 * arrays. It marks the spot in used and raises m_EnteringCount, and Finish undoes both. Every
 * instance adds itself to a static list in Awake and removes itself in OnDestroy, so
 * GetRandomDecoHouse can pick a fixed bonfire that isn't full. FireHandleEvent, Fade and StopSE
 * switch the fire and potato sprites and the sound, and _Reset puts all of it back to idle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class AutamnBonfire : DecopartsManager {
	public bool Playing { get; set; }

	[SerializeField]
	protected Vector3[] m_EntryPoint;
	[SerializeField]
	protected Vector3[] m_MiddlePoint;
	[SerializeField]
	protected Vector3[] m_StayPoint;
	[SerializeField]
	protected Vector3[] m_SitOffset;
	/// <summary>
	/// Bounds both the spot loop in IsUsable and IsAllBusy, so every per-spot array must have at
	/// least this many entries.
	/// </summary>
	[SerializeField]
	private int m_MaxEnteringCount;
	[SerializeField]
	public float[] m_ThresholdPointReachTime;
	[SerializeField]
	public float[] m_StayPointReachTime;
	[SerializeField]
	private bool simultaneousUse;

	[SerializeField]
	public float waitTimeOnTop = 0.5f;
	[SerializeField]
	public float m_StayAnimTime = 0.8f;
	[SerializeField]
	public float m_ExitRoomInterval = 1.0f;

	[SerializeField]
	public DECO_TYPE m_DecoType;

	[SerializeField]
	private ActionType[] m_Types;

	[SerializeField]
	private ParticleEmitter[] m_Particles;

	[SerializeField]
	public float m_MinTime = 10.0f;
	[SerializeField]
	public float m_MaxTime = 30.0f;

	/// <summary>
	/// Number of characters currently using the bonfire; IsBusy and IsAllBusy are judged on it, not
	/// on used.
	/// </summary>
	private int m_EnteringCount;
	/// <summary>Bit i is set while spot i is taken.</summary>
	private int used;

	[SerializeField]
	public GameObject m_Fire;
	[SerializeField]
	public GameObject m_Potato;

	[SerializeField]
	private CharacterState changeState = CharacterState.Decoparts_AutamnBonFire;

	int m_LockRequestCount;
	int m_OpenDoorRequestCount;
	float m_LastExitTime;

	[SerializeField]
	private float fadeTime = 2.0f;

	/// <summary>
	/// Start colour for the potato fade-in; alpha 0 is fully see-through.
	/// </summary>
	public Color transparent = new Color(1,1,1,0);
	Color fullColor = new Color (1, 1, 1, 1);

	[SerializeField]
	public static float m_BonfirePercent = 50.0f;

	/// <summary>
	/// 屋内に置かれているデコノボリスト
	/// </summary>
	private static List<AutamnBonfire> decoHouses = new List<AutamnBonfire>();

	public enum DECO_TYPE
	{
		BONFIRE,
	}

	public enum ActionType
	{
		DEFAULT,
		RANDOM,
		ACTION,
	}

	public class RoutineParam
	{
		public ActionType type;
		public Vector3 entryPoint;
		public Vector3 middlePoint;
		public Vector3 stayPoint;
		public Vector3 sitOffset;
		public float thresholdPointReachTime;
		public float stayPointReachTime;
		public float stayAnimTime;

		public float minTime;
		public float maxTime;

		public int index;
		public int useFlag;
	}

	public override Vector3 [] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoint);
	}

	public override bool IsBusy()
	{
		return m_EnteringCount > 0;
	}

	public override bool IsAllBusy()
	{
		return m_EnteringCount >= m_MaxEnteringCount;
	}

	/// <summary>
	/// Individual spots are not told apart here; every spot reports busy only once the bonfire is
	/// full.
	/// </summary>
	public override bool IsBusyByEntryPoint(int i)
	{
		return IsAllBusy();
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

    public void Finish(int pIndex)
    {
		Playing = false;
		used &= ~(1 << pIndex);
		m_EnteringCount--;
		// Clamped so that an extra Finish call cannot push the count below zero.
		if(m_EnteringCount < 0)
		{
			m_EnteringCount = 0;
		}
    }

	public void ResetBonfire()
	{
		_Reset();
	}

	private void _Reset()
	{
		Playing = false;
		// Fire off first, then Fade(false) hides the fire sprite at once and shows the potato in
		// full colour.
		FireHandleEvent(false);
		Fade(false);
		StopSE();
		m_EnteringCount = 0;
		used = 0;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();		// 親クラスの初期化

		// 屋内のデコノボリストとして登録
		decoHouses.Add(this);
		Playing = false;
	}

	private void OnDestroy()
	{
		// 屋内のデコノボリストから登録解除
		decoHouses.Remove(this);
	}

	public void HidePotate()
	{
		m_Potato.GetComponent<exSprite>().color = transparent;
		m_Potato.GetComponent<exSprite>().enabled = false;
	}

	public void FireHandleEvent(bool visible)
	{
		if(m_DecoType == DECO_TYPE.BONFIRE)
		{
			if(visible)
			{
				m_Fire.GetComponent<exSprite>().color = Color.white;
				m_Fire.GetComponent<exSprite>().enabled = true;
			}
			
			if(m_Particles.Length > 0)
			{
				// Particles run only while the fire is shown and at least one character is
				// present.
				m_Particles[0].emit = visible && IsBusy();
			}

			if(visible)
			{
				// Sound starts only when the fire is shown; StopSE stops the same clip.
				EL_Singleton<SoundManager>.GetInstance().Play(bgm);
			}
		}
	}

	/// <summary>
	/// With a delay, the potato fades in over fadeTime; without one, the fire hides and the potato
	/// appears at once.
	/// </summary>
	public void Fade(bool usedelay = true)
	{
		if(m_DecoType == DECO_TYPE.BONFIRE)
		{
			if(usedelay)
			{
				StartCoroutine(_fade(m_Potato));
			}
			else
			{
				m_Fire.GetComponent<exSprite>().enabled = false;
				m_Fire.GetComponent<exSprite>().color = Color.white;
				m_Potato.GetComponent<exSprite>().color = Color.white;
				m_Potato.GetComponent<exSprite>().enabled = true;
			}
		}
	}

	private IEnumerator _fade(GameObject go, bool visible = false)
	{
		exSprite sp = go.GetComponent<exSprite>();
		if(sp == null) yield break;

		// Alpha follows elapsed time: with fadeTime 2, one second in gives Lerp at 0.5, so half
		// opaque.
		for(float _t = 0; _t < fadeTime; _t += Time.deltaTime)
		{
			sp.color = Color.Lerp(transparent, Color.white, _t / fadeTime);
			sp.enabled = true;
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// 効果音を止める
	/// </summary>
	public void StopSE()
	{
		EL_Singleton<SoundManager>.GetInstance().StopSE(bgm);
	}

	public static AutamnBonfire GetRandomDecoHouse()
	{
		if(decoHouses.Count == 0)
		{
			return null;
		}
		// Keeps only bonfires that still exist, have an objManager that reports fixed, and have a
		// free spot.
		var houses = decoHouses.Where(house => house != null && house.objManager != null && house.objManager.IsFixed() && !house.IsAllBusy()).ToArray();
		if(houses.Length <= 0)
		{
			return null;
		}

		// The integer Random.Range excludes its maximum, so every remaining index can be chosen.
		return houses[Random.Range(0, houses.Length)];
	}

    override protected Param IsUsable(Character chara)
    {
		if(IsAllBusy())
		{
			return null;
		}
		var vsPos = chara.transform.localPosition - transform.localPosition;

        for (int i = 0; i < m_MaxEnteringCount; ++i)
        {
			var entryPoint = RevisionTurn (m_EntryPoint[i]);
			// The spot is skipped while its bit is set, so two characters never get the same spot.
			if ((used & (1 << i)) != 0)
				continue;
            if ((entryPoint - vsPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
                continue;

			RoutineParam routineParam = new RoutineParam();
			routineParam.entryPoint = RevisionTurn(m_EntryPoint[i]);
			routineParam.stayPoint = RevisionTurn(m_StayPoint[i]);
			routineParam.middlePoint = RevisionTurn(m_MiddlePoint[i]);
			routineParam.sitOffset = RevisionTurn(m_SitOffset[i]);
			routineParam.type = m_Types[i];
			routineParam.stayAnimTime = m_StayAnimTime;
			routineParam.minTime = m_MinTime;
			routineParam.maxTime = m_MaxTime;
			routineParam.index = i;
			routineParam.useFlag = 1 << i;
			routineParam.thresholdPointReachTime = m_ThresholdPointReachTime[i];
			routineParam.stayPointReachTime = m_StayPointReachTime[i];
			// The count goes up for each user and back down in Finish; this keeps IsAllBusy in
			// step, and the slot's bit reserves its spot.
			used |= routineParam.useFlag;
			m_EnteringCount++;

            return CreateParam(changeState, routineParam);
        }
        return null;
    }

}
