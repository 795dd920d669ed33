/*
 * Tracks which entry points of a puddle part are occupied, as bits of one integer, and runs the
 * puddle's ripple sprite animations. IsUsable gives a character the first free entry that is close
 * enough. It sets that slot's bit and packs the slot's points, times and ripple positions, each
 * passed through RevisionTurn, into a RoutineParam wrapped by CreateParam. Finish later clears the
 * bit using the useFlag from that same param. When the last bit is cleared, Finish stops and hides
 * every ripple animation.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 泥水管理クラス
/// </summary>
public class BigPuddle : DecopartsManager
{
    // エントリポイント
    [SerializeField]
    private Vector3[] m_EntryPoint = null;

    // 水面中間点
    [SerializeField]
    private Vector3[] m_MiddlePoint = null;

    // 着水地点
    [SerializeField]
    private Vector3[] m_ActionPoint = null;

    // 動作時間（最小値）
    [SerializeField]
    private float[] m_MinActionTime = null;

    // 動作時間（最大値）
    [SerializeField]
    private float[] m_MaxActionTime = null;

    // 透明色になるまでの速度
    [SerializeField]
    private float m_ColorAlphaSpeed = 0.5f;


    /// <summary>
    /// 波紋
    /// </summary>
    [SerializeField]
    private GameObject ripple = null;

    [SerializeField]
    private Vector3 ripplePoint = Vector3.zero;

    [SerializeField]
    private Vector3 ripplePoint1;

    [SerializeField]
    private Vector3 ripplePoint2;

    [SerializeField]
    private Vector3 ripplePoint3;

    [SerializeField]
    private Vector3 ripplePoint4;

    [SerializeField]
    private Vector3 ripplePoint5;

    [SerializeField]
    private List<exSpriteAnimation> m_RippleAnimations;
    

    /// <summary>
    /// 使用中フラグ
    /// </summary>
    int used = 0;



    public BigPuddle()
    {
    }

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(m_EntryPoint);
    }

    public override bool IsBusy()
    {
        return used != 0;
    }

    public override bool IsAllBusy()
    {
        // All-ones mask over the slot count: with 3 entry points, (1 << 3) - 1 = 7, so the puddle
        // is full only when bits 0, 1 and 2 are all set.
        return used == ((1 << m_EntryPoint.Length) - 1);
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return ((1 << entryPointIndex) & used) != 0;
    }

    public override bool IsPlayingAnimation()
    {
        // Reports an animation as playing only when every slot is taken, not when just one is.
        return IsAllBusy();
    }

    public void Finish(int useFlag)
    {
        // useFlag is a bit mask, normally the RoutineParam.useFlag handed out by IsUsable;
        // clearing a bit that is already clear changes nothing.
        used &= ~useFlag;
        // リップル用アニメステートを全停止
        if (used == 0)
        {
            StopAllRippleAnimation();
        }
    }

    protected override void Awake()
    {
        base.Awake();

        used = 0;
    }

    protected override Param IsUsable(Character chara)
    {
        // 全て使用中の場合は以降の処理をスキップ
        if (this.IsAllBusy())
        {
            return null;
        }
        // Character position relative to this part in local space, the same frame as the entry
        // points, so the two can be compared directly.
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;

        for (int i = 0; i < m_EntryPoint.Length; ++i)
        {
            int flag = 1 << i;

            // 使用中なら無視
            if ((flag & used) != 0)
            {
                continue;
            }
            // Squared distances are compared against ENTRY_DISTANCE_LIMIT_SQR, which avoids a
            // square root; the first free entry in index order that is in range wins, not the
            // nearest one.
            Vector3 entryPoint = GetEntryPoints()[i];

            // 使用範囲外なら無視
            if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            // 使用中に
            this.used |= flag;

            // 構造体作成
            var retParam = new RoutineParam();
            // The slot bit is already set at this point, so a character checked later cannot take
            // this slot; index and useFlag let the caller free it again through Finish.
            retParam.index = i;
            retParam.useFlag = flag;            

            // values.
            retParam.entryPoint = entryPoint;
            retParam.middlePoint = RevisionTurn(m_MiddlePoint[i]);
            retParam.actionPoint = RevisionTurn(m_ActionPoint[i]);

            retParam.minActionTime = this.m_MinActionTime[i];
            retParam.maxActionTime = this.m_MaxActionTime[i];
            retParam.colorAlphaSpeed = this.m_ColorAlphaSpeed;

            //ripples.
            retParam.ripple = ripple;
            retParam.ripplePoint = RevisionTurn(ripplePoint);
            retParam.ripplePoint1 = RevisionTurn(ripplePoint1);
            retParam.ripplePoint2 = RevisionTurn(ripplePoint2);
            retParam.ripplePoint3 = RevisionTurn(ripplePoint3);
            retParam.ripplePoint4 = RevisionTurn(ripplePoint4);
            retParam.ripplePoint5 = RevisionTurn(ripplePoint5);

            return CreateParam(CharacterState.Decoparts_BigPuddle, retParam);
        }
        return null;

    }

    /// <summary>
    /// Per-use data handed to the character state through CreateParam; its points have already been
    /// passed through RevisionTurn, and useFlag is the single bit to pass to Finish.
    /// </summary>
    public class RoutineParam
    {
        public int index;
        public int useFlag;

        public Vector3 entryPoint;  // エントリポイント
        public Vector3 middlePoint; // 水面中間点
        public Vector3 actionPoint; // 着水地点

        public float minActionTime;
        public float maxActionTime;
        public float colorAlphaSpeed;

        //ripples.
        public GameObject ripple;
        public Vector3 ripplePoint;
        public Vector3 ripplePoint1;
        public Vector3 ripplePoint2;
        public Vector3 ripplePoint3;
        public Vector3 ripplePoint4;
        public Vector3 ripplePoint5;
    }


    /// <summary>
    /// is play animation?
    /// </summary>
    /// <returns></returns>
    public bool IsAnimating()
    {
        // Reads the Animation component on this same object, so one must be attached.
        return GetComponent<Animation>().isPlaying;
    }

    /// <summary>
    /// start ripple animation by index.
    /// </summary>
    /// <param name="index"></param>
    public void PlayRippleAnimation(int index)
    {
        // index selects from m_RippleAnimations, which needs at least index + 1 elements; a null
        // entry is skipped, otherwise the object is activated first and then its defaultAnimation
        // is played by name.
        if (m_RippleAnimations[index] != null)
        {
            m_RippleAnimations[index].gameObject.SetActive(true);
            m_RippleAnimations[index].Play(m_RippleAnimations[index].defaultAnimation.name);
            
        }
        
    }

    /// <summary>
    /// stop ripple animation by index.
    /// </summary>
    /// <param name="index"></param>
    public void StopRippleAnimation(int index)
    {
        if (m_RippleAnimations[index] != null)
        {
            m_RippleAnimations[index].Stop();
            m_RippleAnimations[index].gameObject.SetActive(false);
        }
        
    }


    /// <summary>
    /// all stop ripple animation.
    /// </summary>
    public void StopAllRippleAnimation()
    {
        // Unlike the single-index methods, this accepts a null list; each entry is stopped and its
        // object deactivated.
        if(m_RippleAnimations != null)
        {
            foreach (exSpriteAnimation anim in m_RippleAnimations)
            {
                anim.Stop();
                anim.gameObject.SetActive(false);
            }
        }
        
    }

}
