/*
 * Runs a leaves bed or a waterfall decoration that characters walk into and stay at for a while.
 * Entry points are reserved as bits in used, and simultaneousUse decides whether one user fills
 * the whole decoration. IsUsable builds each visitor's RoutineParam from the per-spot arrays,
 * adjusted by RevisionTurn. The particle methods drive waterfall splashes on tap and leaf bursts
 * during animations, each turned off again by a timed coroutine. As with the bonfire, a static
 * list lets GetRandomDecoHouse pick a fixed, non-full instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class AutamnLeavesBed : DecopartsManager {
	[SerializeField]
	protected Vector3[] m_EntryPoint;
	[SerializeField]
	protected Vector3[] m_MiddlePoint;
	[SerializeField]
	protected Vector3[] m_StayPoint;
	[SerializeField]
	protected Vector3[] m_SitOffset;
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

	[SerializeField]
	private CharacterState changeState = CharacterState.Decoparts_AutamnLeavesBed;

	int m_LockRequestCount;
	int m_OpenDoorRequestCount;
	float m_LastExitTime;

	/// <summary>
	/// Bit i is set while entry point i is taken.
	/// </summary>
	int used;

	[SerializeField]
	private float m_SleepPercent = 50.0f;

	/// <summary>
	/// 屋内に置かれているデコノボリスト
	/// </summary>
	private static List<AutamnLeavesBed> decoHouses = new List<AutamnLeavesBed>();

	public enum DECO_TYPE
	{
		LEAVES_BED,
		WATER_FALL,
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
		return used != 0;
	}

	public override bool IsAllBusy()
	{
		// With simultaneous use and 2 entry points, full means used == 3; without it, any set bit
		// means full.
		return (simultaneousUse == false && used != 0) || (simultaneousUse && used == (1 << m_EntryPoint.Length)-1);
	}

	public override bool IsPlayingAnimation()
	{
		return simultaneousUse == false ? IsBusy(): IsAllBusy();
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return simultaneousUse == true ? (((1 << entryPointIndex) & used) != 0) : used != 0;
	}

    public void Finish(int pIndex)
    {
		// The argument is used as a bit mask: passing a param's useFlag, such as 4 for spot 2,
		// clears that spot's bit.
		used &= ~pIndex;
    }

	public override void TapAction ()
	{
		// Only a waterfall reacts to taps; a tap that lands on an emitter that is already running
		// does nothing.
		if( m_DecoType == DECO_TYPE.WATER_FALL && m_Particles.Length > 0 )
		{
			int index = Random.Range(0, m_Particles.Length);
			ParticleEmitter particle = m_Particles[index];
			if(particle.emit == false)
			{
				particle.emit = true;
				// The integer Random.Range excludes 4, so the splash lasts 1, 2 or 3 seconds.
				StartCoroutine (ParticleWait (particle, (float)Random.Range(1, 4)));
			}
		}
	}

	public void ParticleReset()
	{
		if(m_DecoType == DECO_TYPE.LEAVES_BED && m_Particles.Length > 0)
		{
			for (int i=0;i<m_Particles.Length;++i)
			{
				ParticleEmitter particle = m_Particles[i];
				particle.emit = false;
			}
		}
	}

	public void AnimationLeafParticles (int pIndex, float time)
	{
		ParticleEmitter particle = m_Particles[pIndex];
		// An emitter that is already running keeps the timer it started with; this call's time is
		// ignored.
		if(particle.emit == false)
		{
			particle.emit = true;
			StartCoroutine (ParticleWait (particle, time));
		}
	}

	public void StopAnimationLeafParticles (int pIndex)
	{
		if(m_Particles[pIndex].emit == true)
		{
			m_Particles[pIndex].emit = false;
		}
	}

	private IEnumerator ParticleWait(ParticleEmitter particle, float time)
	{
		yield return new WaitForSeconds(time);
		// Turns emission off after the wait, even if another call has turned it on again in the
		// meantime.
		particle.emit = false;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();		// 親クラスの初期化

		// 屋内のデコノボリストとして登録
		decoHouses.Add(this);
		used = 0;
	}

	private void OnDestroy()
	{
		// 屋内のデコノボリストから登録解除
		decoHouses.Remove(this);
	}

	// 眠るかどうか
	public bool CanSleep()
	{
		// Strictly greater: with 50, only 51 to 99 pass, a 49 in 100 chance.
		return Random.Range(0, 100) > m_SleepPercent;
	}

	public static AutamnLeavesBed GetRandomDecoHouse()
	{
		if(decoHouses.Count == 0)
		{
			return null;
		}
		// Same filter as the bonfire: alive, fixed in place and not full.
		var houses = decoHouses.Where(house => house != null && house.objManager != null && house.objManager.IsFixed() && !house.IsAllBusy()).ToArray();
		if(houses.Length <= 0)
		{
			return null;
		}

		return houses[Random.Range(0, houses.Length)];
	}

    override protected Param IsUsable(Character chara)
    {
		if(simultaneousUse == false && used != 0)
		{
			return null;
		}
		var vsPos = chara.transform.localPosition - transform.localPosition;

		for(int i=0; i<m_EntryPoint.Length; ++i)
		{
			var entryPoint = RevisionTurn (m_EntryPoint [i]);
			var flag = 1 << i;
			if ((flag & used) != 0)
				continue;
			if ((entryPoint - vsPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
				continue;

			// Reserved before the param is built, so a second call in the same frame sees the spot
			// as taken.
			used |= flag;

			RoutineParam param = new RoutineParam();
			param.entryPoint = RevisionTurn(m_EntryPoint[i]);
			param.stayPoint = RevisionTurn(m_StayPoint[i]);
			param.middlePoint = RevisionTurn(m_MiddlePoint[i]);
			param.sitOffset = RevisionTurn(m_SitOffset[i]);
			param.type = m_Types[i];
			param.stayAnimTime = m_StayAnimTime;
			param.minTime = m_MinTime;
			param.maxTime = m_MaxTime;
			param.index = i;
			param.useFlag = flag;
			param.thresholdPointReachTime = m_ThresholdPointReachTime[i];
			param.stayPointReachTime = m_StayPointReachTime[i];

			return CreateParam(changeState, param);
		}
		return null;
    }

	/// <summary>
	/// Keeps a running count of lock requests, so each true must be matched by a false to bring it
	/// back to where it started.
	/// </summary>
	public void RequestLockAnimation(bool isLock)
	{
		if(isLock)
		{
			m_LockRequestCount++;
		}
		else
		{
			m_LockRequestCount--;
		}
	}
}
