/*
 * Manages a saury grill decoration whose places are claimed one per character, tracked by a bit
 * mask and a user count. Instances register in a static list so GetRandomDecoHouse can choose
 * among them. IsUsable claims the first free place near the character and passes a new
 * RoutineParam to CreateParam, and Finish with that place index releases it. SauryHandleEvent,
 * Fade and the coroutine _fade switch the fire, net and fish sprites between the cooking and
 * finished looks. StopSE and _Reset return the object to its idle state.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

public class AutamnSaries : DecopartsManager
{
    public enum ActionType
    {
        DEFAULT,
        RANDOM,
        ACTION,
    }

    /// <summary>
    /// Shared by every instance; filled on Awake and emptied on OnDestroy.
    /// </summary>
    static List<AutamnSaries>  decoHouses = new List<AutamnSaries>();

    [SerializeField] CharacterState changeState = CharacterState.Decoparts_AutamnLeavesBed; 

    /// <summary>
    /// Per-place arrays indexed by place i. Each must hold at least m_MaxEnteringCount entries, as
    /// must m_Types and both reach-time arrays.
    /// </summary>
    [SerializeField]protected Vector3[] m_EntryPoint;
    [SerializeField] protected Vector3[] m_MiddlePoint;
    [SerializeField] protected Vector3[] m_StayPoint;
    [SerializeField] protected Vector3[] m_SitOffset;

    /// <summary>
    /// At its default of zero, IsAllBusy is true and IsUsable turns everyone away until a larger
    /// value is set on the object.
    /// </summary>
    [SerializeField]
    private int m_MaxEnteringCount = 0;

    [SerializeField] public float waitTimeOnTop = 0.5f;
    [SerializeField] public float m_StayAnimTime = 0.8f;
    
    [SerializeField]
    public float[] m_ThresholdPointReachTime;
    [SerializeField]
    public float[] m_StayPointReachTime;
    [SerializeField] public float m_ExitRoomInterval = 1f;
    [SerializeField] public float m_MinTime = 10;
    [SerializeField] public float m_MaxTime = 30;
    [SerializeField] private bool simultaneousUse;

    public enum DECO_TYPE
    {
        SAURY = 0,
    }

    [SerializeField] public DECO_TYPE m_DecoType = DECO_TYPE.SAURY;

    /// <summary>
    /// Number of characters currently using the stand.
    /// </summary>
    private int m_EnteringCount = 0;
    /// <summary>Bit i is set while place i is taken.</summary>
    private int used;
    private int m_LockRequestCount = 0;
    private int m_OpenDoorRequestCount = 0;
    private float m_LastExitTime;

    /// <summary>
    /// Data for one place handed to the character state; index is the place number and useFlag is
    /// its bit.
    /// </summary>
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

    /// <summary>
    /// Action type per place, copied into RoutineParam.type.
    /// </summary>
    [SerializeField] private ActionType[] m_Types;

    [SerializeField] private ParticleEmitter[] m_Particles;

    /// <summary>
    /// Cleared on Awake, Finish and _Reset.
    /// </summary>
    public bool Playing { get; set; }
    [SerializeField] private float fadeTime = 2.0f;

    [SerializeField] public GameObject m_Fire;
    [SerializeField] public GameObject m_LeftNetOff;
    [SerializeField] public GameObject m_LeftNetOn;
    [SerializeField] public GameObject m_RightFish;

    /// <summary>
    /// Fully transparent white; _fade starts from it and HideFish applies it.
    /// </summary>
    public Color transparent = new Color(1, 1, 1, 0);
    Color fullColor = new Color(1, 1, 1, 1);

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(m_EntryPoint);
    }
    public override bool IsBusy() { return m_EnteringCount > 0; }
    public override bool IsAllBusy() { return m_EnteringCount >= m_MaxEnteringCount; }
    /// <summary>
    /// Unlike the mushroom playground, occupancy here is judged only by the user count, so the
    /// entry index is ignored.
    /// </summary>
    public override bool IsBusyByEntryPoint(int i) { return IsAllBusy(); }
    public override bool IsPlayingAnimation() { return IsAllBusy(); }

    /// <summary>
    /// Frees the place of index pIndex.
    /// </summary>
    public void Finish(int pIndex)
    {
        Playing = false;
        // Pass RoutineParam.index: the bit is built by shifting here, so index 2 clears bit value
        // 4.
        used &= ~(1 << pIndex);
        m_EnteringCount--;
        if (m_EnteringCount < 0)
            m_EnteringCount = 0;
    }

    public void ResetSaury()
    {
        _Reset();
    }

    /// <summary>
    /// SauryHandleEvent(false) stops particle emission, Fade(false) snaps the sprites to the
    /// plain-net look with the fish shown, and StopSE stops the sound. Every place is then
    /// released, whatever Finish calls are still pending.
    /// </summary>
    void _Reset()
    {
        Playing = false;
        SauryHandleEvent(false);
        Fade(false);
        StopSE();
        m_EnteringCount = 0;
        used = 0;
    }

    protected override void Awake()
    {
        base.Awake();
        decoHouses.Add(this);
        Playing = false;
    }

    private void OnDestroy()
    {
        decoHouses.Remove(this);
    }

    /// <summary>
    /// Makes the fish sprite transparent and disables it.
    /// </summary>
    public void HideFish()
    {
        m_RightFish.GetComponent<exSprite>().color = transparent;
        m_RightFish.GetComponent<exSprite>().enabled = false;
    }
    /// <summary>
    /// Acts only for SAURY. With visible true it shows the fire and lit net, hides the plain net
    /// and starts bgm; with false it changes no sprite.
    /// </summary>
    public void SauryHandleEvent(bool visible)
    {

        if (m_DecoType == DECO_TYPE.SAURY)
        {
            if (visible)
            {
                m_Fire.GetComponent<exSprite>().color = Color.white;
                m_Fire.GetComponent<exSprite>().enabled = true;
                m_LeftNetOn.GetComponent<exSprite>().color = Color.white;
                m_LeftNetOn.GetComponent<exSprite>().enabled = true;
                m_LeftNetOff.GetComponent<exSprite>().color = transparent;
                m_LeftNetOff.GetComponent<exSprite>().enabled = false;
            }
            // Guards against an empty emitter array; the first emitter runs only while visible and
            // someone is using the object.
            if (m_Particles.Length > 0)
            {
                m_Particles[0].emit = (visible && IsBusy());
            }

            if (visible)
            {
                SoundManager snd = EL_Singleton<SoundManager>.GetInstance();

                snd.Play(bgm, -1);
            }
        }
    }
    /// <summary>
    /// With usedelay true, only the fish fades in over fadeTime. With false, the fire and lit net
    /// switch off and the plain net and fish switch on at once, all in full white.
    /// </summary>
    public void Fade(bool usedelay = true)
    {
        if (m_DecoType == DECO_TYPE.SAURY)
        {
            if (usedelay)
            {
                StartCoroutine(_fade(m_RightFish));
            }
            else
            {
                m_Fire.GetComponent<exSprite>().enabled = false;
                m_LeftNetOn.GetComponent<exSprite>().enabled = false;
                m_LeftNetOff.GetComponent<exSprite>().enabled = true;
                m_RightFish.GetComponent<exSprite>().enabled = true;

                m_Fire.GetComponent<exSprite>().color = Color.white;
                m_LeftNetOn.GetComponent<exSprite>().color = Color.white;
                m_LeftNetOff.GetComponent<exSprite>().color = Color.white;
                m_RightFish.GetComponent<exSprite>().color = Color.white;
            }
        }
    }
    /// <summary>
    /// Alpha rises linearly from 0 toward 1, so with fadeTime 2 it is 0.25 after 0.5 s. Exits at
    /// once if the object has no exSprite.
    /// </summary>
    IEnumerator _fade(GameObject go, bool visible = false)
    {
        exSprite sp = go.GetComponent<exSprite>();
        if (sp == null)
            yield break;
        for (float _t = 0; _t < fadeTime; _t += Time.deltaTime)
        {
            sp.color = Color.Lerp(transparent, Color.white, _t / fadeTime);
            sp.enabled = true;

            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Stops the same bgm clip that SauryHandleEvent starts.
    /// </summary>
    public void StopSE()
    {
        SoundManager snd = EL_Singleton<SoundManager>.GetInstance();
        snd.StopSE(bgm);
    }

    /// <summary>
    /// Keeps only houses whose object manager reports fixed and that have room, then picks one
    /// uniformly, or returns null when none qualify.
    /// </summary>
    public static AutamnSaries GetRandomDecoHouse()
    {
        if (decoHouses.Count == 0)
        {
            return null;
        }

        AutamnSaries[] houses = decoHouses.Where(house =>
        {
            return (house != null && house.objManager != null
            && house.objManager.IsFixed()
            && house.IsAllBusy() == false);
        }).ToArray();
        if (houses.Length <= 0)
        {
            return null;
        }

        return houses[UnityEngine.Random.Range(0, houses.Length)];
    }

    /// <summary>
    /// Claims the first free place whose rotated entry point is in range. index is the place number
    /// i, so Finish(index) clears the same bit.
    /// </summary>
    protected override Param IsUsable(Character chara)
    {

        if (IsAllBusy())
        {
            return null;
        }

        // Character position relative to this object, matching the frame of the rotated entry
        // points.
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;

        // 部屋に入る
        for (int i = 0; i < m_MaxEnteringCount; i++)
        {

            Vector3 entryPoint = RevisionTurn(m_EntryPoint[i]);
            if ((used & (1 << i)) != 0) continue;

            // 部屋に入るためには入り口に近づく必要があるよー

            // 部屋に入るポイントとキャラクタの距離
            if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;

            // 部屋に入れるよ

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
            // Both counters change together so IsBusy and the bit mask stay in step until Finish
            // or _Reset.
            used |= routineParam.useFlag;
            m_EnteringCount++;
            return CreateParam(changeState, routineParam);
        }

        return null;
    }
}
