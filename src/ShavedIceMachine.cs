/*
 * Furniture part that hands characters a routine for sitting at, and possibly sleeping on, a
 * shaved-ice machine, and turns its decorative animations, particles and option sprites on and
 * off. Seat occupancy lives in the bit mask sits, one bit per seat index: IsUsable claims bits
 * when it builds a RoutineParam, and Finish clears the bits a character was given when its routine
 * ends. The busy queries all read that mask. Each routine carries copies of the inspector timings
 * plus the shared option sprite array and default color, so the character state can drive and
 * reset those sprites.
 */
using UnityEngine;

/// <summary>
/// かき氷機of家具.
/// </summary>
public class ShavedIceMachine : DecopartsManager
{
	/// <summary>
	/// Per-character routine settings built by IsUsable; positions are already passed through
	/// RevisionTurn, and useMask holds the seat bits the character must hand back to Finish.
	/// </summary>
	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 sitPoint;
		public Vector3 sleepPoint;
		public Vector3 exitPoint;
		public DecoOptionSprite[] optionSprites; 
		public Color defaultColor;
		public bool sleep;
		public float sitStartTiming;
		public float sitTime;
		public float actionMinTime;
		public float actionMaxTime;
		public float sleepingMinTime;
		public float sleepingMaxTime;
		public float closeMinTime;
		public float closeMaxTime;
		public float jumpHeightRate;
		public float shavedIceTime;
        public int sleepLibCloseRate;
		public int jumpRate;
		public int useMask;
	}

    /// <summary>
    /// のぼりパーティクル情報.
    /// </summary>
    [System.Serializable]
    public class DecoParticle
    {
        public ParticleEmitter particle;

        public Vector3 point;

        public float afterGrowTime;
    }

    /// <summary>
    /// のぼりアニメーション情報.
    /// </summary>
    [System.Serializable]
    public class DecoAnimation
    {
        public exSpriteAnimation anim;

        public Vector3 point;
    }

    /// <summary>
    /// オプションしょってるっぽいスプライト.
    /// </summary>
    [System.Serializable]
    public class DecoOptionSprite
    {
        public exSprite sprite;
        public int index;
    }
    [SerializeField]
	private Vector3[] m_EntryPoints;
	[SerializeField]
	private Vector3[] m_SitPoints;
    [SerializeField]
    private Vector3 m_SleepPoint;
    [SerializeField]
	private Vector3[] m_ExitPoints;
    [SerializeField]
    private DecoParticle[] m_DecoParticles;
    [SerializeField]
    private DecoAnimation[] m_DecoAnimations;
    [SerializeField]
    private DecoOptionSprite[] m_DecoOptionSprites;

	[SerializeField]
	private float m_ActionMinTime = 30;
	
	[SerializeField]
	private float m_ActionMaxTime = 60;
	
	[SerializeField]
	private float m_SitTime = 0.8f;

    [SerializeField]
    private float m_SitStartTiming = 0.7f;

	[SerializeField]
	private float m_SideSitTime = 0.8f;

    [SerializeField]
    private float m_SideSitStartTiming = 0.7f;
	
	[SerializeField]
	private float m_SleepingMinTime = 30;
	
	[SerializeField]
	private float m_SleepingMaxTime = 60;
	
	[SerializeField]
	private float m_JumpHeightRate = 0.5f;
	
	[SerializeField]
	private float m_ShavedIceTime = 2;

    [SerializeField]
	private int m_CloseMinTime = 10;
	
	[SerializeField]
	private int m_CloseMaxTime = 20;
	
	[SerializeField]
	private int m_JumpRate = 50;

    [SerializeField]
    private bool m_IsSleep = true;

	[SerializeField]
	private CharacterState changeState = CharacterState.Decoparts_ShavedIceMachine;

	/// <summary>
	/// White with zero alpha; ResetOptionSprites applies it and also disables each option sprite.
	/// </summary>
	private Color defaultColor = new Color(1,1,1,0);

	/// <summary>
	/// One bit per seat index i (1 &lt;&lt; i); a sleeping character sets all bits (-1).
	/// </summary>
	private int sits;

    /// <summary>
    /// アニメーション再生.
    /// </summary>
    public void PlayDecoAnimation()
    {
        if(m_DecoAnimations.Length <= 0)
        {
            return;
        }

        for(int i = 0; i < m_DecoAnimations.Length; i++)
        {
            m_DecoAnimations[i].anim.PlayDefault();
        }
    }

    /// <summary>
    /// アニメーション停止.
    /// </summary>
    public void StopDecoAnimation()
    {
        if(m_DecoAnimations.Length <= 0)
        {
            return;
        }

        for(int i = 0; i < m_DecoAnimations.Length; i++)
        {
            m_DecoAnimations[i].anim.Stop();
        }
    }

    public void PlayDecoParticle()
    {
        if(m_DecoParticles.Length <= 0)
        {
            return;
        }

        for(int i = 0; i < m_DecoParticles.Length; i++)
        {
            m_DecoParticles[i].particle.emit = true;
        }
    }

    public void StopDecoParticle()
    {
        if(m_DecoParticles.Length <= 0)
        {
            return;
        }

        for(int i = 0; i < m_DecoParticles.Length; i++)
        {
            m_DecoParticles[i].particle.emit = false;
        }
    }

    public void ResetOptionSprites()
    {
        if(m_DecoOptionSprites.Length <= 0)
        {
            return;
        }

        for(int i = 0; i < m_DecoOptionSprites.Length; i++)
        {
            m_DecoOptionSprites[i].sprite.color = defaultColor;
            m_DecoOptionSprites[i].sprite.enabled = false;
        }
    }

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints);
	}
	/// <summary>
	/// 全ての座布団の状態を調べて、一つでも処理中がある場合はtrue.
	/// </summary>
	public override bool IsBusy()
	{
		return sits != 0;
	}

	/// <summary>
	/// 全ての座布団の状態を調べて、全て動作中の場合はtrue.
	/// </summary>
	public override bool IsAllBusy()
	{
		// Builds a mask of the low bits, one per sit point; with 3 sit points, (1 << 3) - 1 = 7
		// (binary 111), so every seat bit must be set.
		int busyFlag = (1 << m_SitPoints.Length) - 1;

		return ((sits & busyFlag) == busyFlag);
	}

	/// <summary>
	/// 指定された座布団の状態を調べて、使用中の場合はtrue.
	/// </summary>
	/// <param name="entryPointIndex"><see cref="DecopartsManager"/>.</param>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (sits & (1 << entryPointIndex)) != 0;
	}	
	
	/// <summary>
	/// 再生中っぽい.
	/// </summary>
	/// <returns><c>true</c>, if animation finished was played, <c>false</c> otherwise.</returns>
	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	/// <summary>
	/// Clears exactly the bits passed in, so the useMask from a RoutineParam frees that one seat,
	/// or every seat after a sleep routine.
	/// </summary>
	public void Finish(int useMask)
	{
		sits &= ~useMask;
	}


	protected override void Awake()
	{
		base.Awake();

		sits = 0;
	}



	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		// Returning null means no routine is offered; otherwise the first free entry point within
		// ENTRY_DISTANCE_LIMIT_SQR of the character wins.
		if (IsAllBusy())
		{
			return null ;
		}

		// Character offset from this part's local position, compared below against each entry
		// point by squared distance.
		Vector3 cp = chara.transform.localPosition - transform.localPosition;

		for(int i = 0; i < m_EntryPoints.Length; i++)
		{
            // m_ExitPoints and m_SitPoints are indexed by the same i, so they need at least as
            // many entries as m_EntryPoints.
            Vector3 fep = RevisionTurn(m_EntryPoints[i]);
            Vector3 exitPoint = RevisionTurn(m_ExitPoints[i]);

			int useMask = (1 << i);

			if((sits & useMask) != 0)
			{
				continue;
			}

            if((fep - cp).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }
            
            RoutineParam param = new RoutineParam();
            
            param.entryPoint = fep;
            param.exitPoint = exitPoint;

			// Sleeping is only offered when no seat is taken, m_IsSleep is on, and a roll of 0 to
			// 99 falls below the character's CenterSleepOnWhiteBench value, e.g. 30 gives a 30
			// percent chance.
			if(sits == 0 && UnityEngine.Random.Range(0 , 100) < chara.Param.CenterSleepOnWhiteBench && m_IsSleep)
			{
				// The sleeper always sits at the middle sit point (3 points gives index 1); the
				// centre timings apply only if it came in through that same index, otherwise the
				// side timings.
				bool c = (m_SitPoints.Length / 2) == i;

                param.sitStartTiming = (c) ? m_SitStartTiming : m_SideSitStartTiming;
                
				param.sitTime = (c) ? m_SitTime : m_SideSitTime;

                param.sitPoint = RevisionTurn(m_SitPoints[m_SitPoints.Length / 2]);

				// All bits set, so a sleeper occupies every seat and IsAllBusy stays true until
				// Finish(-1).
				param.useMask = -1;

				param.sleep = true;

                param.sleepPoint = RevisionTurn(m_SleepPoint);

				param.sleepingMinTime = m_SleepingMinTime;

				param.sleepingMaxTime = m_SleepingMaxTime;
			}
			else
			{
				param.sitStartTiming = m_SitStartTiming;
				
				param.sitTime = m_SitTime;

                param.sitPoint = RevisionTurn(m_SitPoints[i]);

				param.useMask = useMask;

				param.sleep = false;

				param.actionMinTime = m_ActionMinTime;

				param.actionMaxTime = m_ActionMaxTime;
			}

			param.jumpRate = m_JumpRate;

			param.closeMinTime = m_CloseMinTime;

			param.closeMaxTime = m_CloseMaxTime;

			param.jumpHeightRate = m_JumpHeightRate;

			param.shavedIceTime = m_ShavedIceTime;
            param.optionSprites = m_DecoOptionSprites;
			param.defaultColor = defaultColor;

			// Marks the seat before returning, so a later call finds the bit set and skips that
			// seat.
			sits |= param.useMask;

			return CreateParam(changeState , param);
		}

		return null;
	}

	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}
}
