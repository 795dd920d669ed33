/*
 * Lets characters use a frog fountain from several entry points at once, recording each occupied
 * entry point as one bit of `sits`. IsUsable scans the entry points, claims the first free one
 * within ENTRY_DISTANCE_LIMIT_SQR, sets its bit, and packs the turned points, sit timings and
 * action-time range into a RoutineParam that it passes to CreateParam. The routine then hands that
 * bit back to Finish to free the point. IsBusy, IsAllBusy, IsBusyByEntryPoint and
 * IsPlayingAnimation all read the same bitmask. The Play methods show and start the water, splash
 * and fountain sprite animations, and StopAnimation stops and hides the water and splash ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrogFountain : DecopartsManager
{
	// Serializeables ==========================================
	// This is the data that need to be serialized

	#region SerializeField

    /// <summary>
    /// The amount of time the action is performed.
    /// </summary>
	[SerializeField] private float m_SitTime = 0.8f;
    /// <summary>
    /// Start delay paired with m_SitTime. It is used by every non-splash entry and by the splash
    /// entry when m_ActionPoints.Count / 2 is 0.
    /// </summary>
    [SerializeField] private float m_SitStartTimiing = 0.7f;
    /// <summary>
    /// The amount of time the action is performed from a side point.
    /// </summary>
    [SerializeField] private float m_SideSitTime = 0.8f;

    /// <summary>
    /// Paired with m_SideSitTime and used only by entry 0 with isSplash set when
    /// m_ActionPoints.Count / 2 is not 0; for example, three action points give 3 / 2 = 1.
    /// </summary>
    [SerializeField] private float m_SideSitStartTiming = 0.7f;

    /// <summary>
    /// The points where the chara starts the action.
    /// </summary>
    [SerializeField] private List<Vector3> m_EntryPoints;
    /// <summary>
    /// Read with the same index as m_EntryPoints, so this list, m_ActionPoints and m_ExitPoints
    /// each need at least as many elements.
    /// </summary>
    [SerializeField] private List<Vector3> m_MiddlePoints;

    [SerializeField] private List<Vector3> m_ActionPoints;

    [SerializeField] private List<Vector3> m_ExitPoints;

    /// <summary>
    /// Copied only into the splash entry's parameters; other entries keep a zero sitPoint.
    /// </summary>
    [SerializeField] private Vector3 m_SitPoint;

    [SerializeField] private float m_MinActionTime = 10.0f;
    [SerializeField] private float m_MaxActionTime = 15.0f;


    [SerializeField] private exSpriteAnimation m_WaterAnimation;
    [SerializeField] private exSpriteAnimation m_SplashAnimation;
    [SerializeField] private exSpriteAnimation m_FountainAnimation;

    /// <summary>
    /// Changes character state with FrogFountain.
    /// </summary>
    [SerializeField]
    private CharacterState changeState = CharacterState.Decoparts_FrogFountain;

    #endregion
    // ~Serializeables =========================================

    private int sits;

    // Public classes ==========================================

    #region public
    [SerializeField] private bool isSplash = true;

    #endregion
    /// <summary>
	/// The parameters are used in the Decoparts routine.
	/// </summary>
	public class RoutineParam
	{
        public Vector3 entryPoint;
        public Vector3 middlePoint;
        public Vector3 actionPoint;
        public Vector3 exitPoint;
        public Vector3 sitPoint;
        /// <summary>Seconds of sitting time (second).</summary>
        public float sitTime;
        public float sitStartTiming;
        public bool splash;
        /// <summary>
        /// Single bit (1 &lt;&lt; entry index) that the routine passes back to Finish.
        /// </summary>
        public int useMask;
        public float minActionTime;
        public float maxActionTime;
    }

	#region AnimationName
	private readonly string WATER_ANIM_NAME   = "FrogFountain_Water";
	private readonly string SPLASH_ANIM_NAME  = "FrogFountain_Splash";
	private readonly string FOUNTAIN_ANIM_NAME  = "FrogFountain_Fountain";
	#endregion

	// Public members ==========================================
    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(m_EntryPoints.ToArray());
    }

    public override bool IsBusy()
	{
		return sits != 0;
	}

	public override bool IsAllBusy()
	{
        // One bit per action point: three points give (1 << 3) - 1 = 7. With sits = 5 (points 0
        // and 2), the result is 5, not 7, so the fountain is not all busy.
        int full = (1 << m_ActionPoints.Count) - 1;
        return (sits & full) == full;
	}

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return ((sits & (1 << entryPointIndex)) != 0);
    }

    public override bool IsPlayingAnimation()
    {
        return IsAllBusy();
    }

    // ~Public members =========================================
    protected override void Awake()
    {
        base.Awake();
        sits = 0;
    }

	/// <summary>
	/// The task is called to end the FrogFountain.
	/// </summary>
	public void Finish(int useMask)
	{
        // Clears only the bits in useMask, so points claimed by other characters stay claimed;
        // clearing a bit that is already free changes nothing.
        sits &= ~useMask;
	}

	// Private members ==========================================
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		Vector3 charaLocalPosition = chara.transform.localPosition - transform.localPosition;

        for (int i = 0; i < m_EntryPoints.Count; ++i)
        {
            Vector3 entryPoint = RevisionTurn(m_EntryPoints[i]);

            int bitPos = 1 << i;

            if ((sits & bitPos) != 0)
            {
                continue;
            }
            
            // Comparing squared lengths avoids a square root. A point beyond the limit is only
            // skipped, so a later, nearer point can still match.
            if ((entryPoint - charaLocalPosition).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

			FrogFountain.RoutineParam param = new FrogFountain.RoutineParam();
			param.entryPoint = entryPoint;
            // Only entry 0 can get the splash variant, and only while isSplash is set.
            if (i == 0 && isSplash)
            {
                // Because i is 0 here, this is true only when m_ActionPoints has 0 or 1 elements;
                // otherwise the side timings are chosen.
                bool isEven = (m_ActionPoints.Count / 2) == i;
                if (isEven)
                {
                    param.sitStartTiming = m_SitStartTimiing;
                    param.sitTime = m_SitTime;
                }
                else
                {
                    param.sitStartTiming = m_SideSitStartTiming;
                    param.sitTime = m_SideSitTime;
                }

                param.middlePoint = RevisionTurn(m_MiddlePoints[i]);
                param.actionPoint = RevisionTurn(m_ActionPoints[i]);
                param.exitPoint = RevisionTurn(m_ExitPoints[i]);
                param.sitPoint = RevisionTurn(m_SitPoint);
                param.useMask = bitPos;
                param.splash = true;
                param.minActionTime = m_MinActionTime;
                param.maxActionTime = m_MaxActionTime;
            }
            else
            {
                param.sitStartTiming = m_SitStartTimiing;
                param.sitTime = m_SitTime;
                param.middlePoint = RevisionTurn(m_MiddlePoints[i]);
                param.actionPoint = RevisionTurn(m_ActionPoints[i]);
                param.exitPoint = RevisionTurn(m_ExitPoints[i]);
                param.useMask = bitPos;
                param.splash = false;
                param.minActionTime = m_MinActionTime;
                param.maxActionTime = m_MaxActionTime;
            }

            // Claiming the bit before returning makes later IsUsable calls skip this point until
            // Finish clears it.
            sits |= param.useMask;
			return CreateParam(changeState, param);
		}
		// Reached when every entry point is taken or out of range.
		return null;
	}

    public void PlayWaterAnimation()
    {
        if (m_WaterAnimation != null)
        {
            m_WaterAnimation.gameObject.SetActive(true);
            m_WaterAnimation.Play(WATER_ANIM_NAME);
        }
    }

    public void PlaySplashAnimation()
    {
        if (m_SplashAnimation != null)
        {
            m_SplashAnimation.gameObject.SetActive(true);
            m_SplashAnimation.Play(SPLASH_ANIM_NAME);
        }
    }

    public void PlayFountainAnimation()
    {
        if (m_FountainAnimation != null)
        {
            m_FountainAnimation.gameObject.SetActive(true);
            m_FountainAnimation.Play(FOUNTAIN_ANIM_NAME);
        }
    }

    /// <summary>
    /// Unlike the Play methods, this has no null check, so both the water and the splash animation
    /// must be assigned. The fountain animation is left running.
    /// </summary>
    public void StopAnimation()
    {

        m_WaterAnimation.Stop();
        m_WaterAnimation.gameObject.SetActive(false);

        m_SplashAnimation.Stop();
        m_SplashAnimation.gameObject.SetActive(false);
    }


    public bool IsPlaySpriteAnimation()
    {
        // Reports only the water animation, not splash or fountain.
        return m_WaterAnimation.IsPlaying(WATER_ANIM_NAME);
    }


}
