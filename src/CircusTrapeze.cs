/*
 * Runs a two-board circus swing. IsUsable claims the first free board within reach by setting its
 * bit in used, clones that board's serialized RoutineParam, converts every point with
 * TransformPoint and stores the board index in useMask. Character states then call GetOn and
 * GetOff with that param, reach the partner on the other board through index 1 - useMask, and call
 * Finish(useMask) to release the board. Deceleate turns on a damping loop in Update that writes
 * one angle to both TrapezeSwingView boards and runs queued callbacks once the swing settles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// サーカスブランコ管理クラス
/// </summary>
public class CircusTrapeze : DecopartsManager
{
    /// <summary>
    /// 落下経路定義。
    /// </summary>
    [Serializable]
    public class Route: ICloneable
    {
        public Vector3 p;
        public bool front;
        public bool turn;
        public CharaAnime anime;
        public float speed;

        public object Clone()
        {
            // Shallow member copy, which is enough for IsUsable because it only rewrites p on the
            // copy.
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// The threshould action.
    /// 板上のアクションを決める際のポイント
    /// </summary>
    [Serializable]
    public class ThreshouldAction
    {
        public Vector3 point;
        public CharaAnime anime;
    }

    [Serializable]
    public class RoutineParam: ICloneable
    {
        public Vector3 entryPoint;          // 入口
        public List<Route> landingPoints;   // 板上以外での経路テーブル
        public List<ThreshouldAction> threshouldActions;  // 板上アクション切替点
        public Vector3 sitStartPoint;       // 板へ飛び乗り始める座標
        public Vector3 sitPoint;            // 板へ着地した座標
        public float sitTime;               // 板に座る時間
        public TrapezeSwingView swing;      // ブランコオブジェクト
        public int useMask;                 // 使用フラグ定数

        /// <summary>
        /// Each Route is cloned, so later edits to the copies' p leave the source routes untouched.
        /// </summary>
        private static Route[] RoutesClone(Route[] routes)
        {
            var newRoutes = new Route[routes.Length];
            for(int i=0; i<newRoutes.Length; i++)
            {
                newRoutes[i] = (Route)routes[i].Clone();
            }
            return newRoutes;
        }
        
        /// <summary>
        /// クローン用インターフェース実装，これが無いと参照コピーされてしまう。
        /// </summary>
        /// <returns>クローン</returns>
        public object Clone()
        {
            // A fresh RoutineParam is filled field by field, and landingPoints and
            // threshouldActions get new lists of new elements, so IsUsable can transform the
            // copy's points without altering paramList; swing is shared, and useMask is not
            // copied, so it stays 0 until IsUsable sets it.
            var origin = (RoutineParam)this.MemberwiseClone();

            var clone = new RoutineParam();
            clone.entryPoint = origin.entryPoint;
            clone.landingPoints = new List<Route>(RoutesClone(origin.landingPoints.ToArray()));
            clone.threshouldActions = new List<ThreshouldAction>();
            for (int i = 0; i < origin.threshouldActions.Count; i++)
            {
                var action = new ThreshouldAction();
                action.point = origin.threshouldActions[i].point;
                action.anime = origin.threshouldActions[i].anime;
                clone.threshouldActions.Add(action);
            }
            clone.sitStartPoint = origin.sitStartPoint;
            clone.sitPoint = origin.sitPoint;
            clone.sitTime = origin.sitTime;
            clone.swing = origin.swing;

            return clone;
        }
    }

    /// <summary>
    /// ブランコの板表示と、キャラのポジションを決定するクラス
    /// </summary>
    private TrapezeSwingView[] views = null;

    /// <summary>
    /// [SerializeField]
    /// あるブランコが持っている板のパラメータ
    /// </summary>
    [SerializeField]
    public RoutineParam[] paramList = null;

    /// <summary>
    /// [SerializeField]
    /// 飛躍の減速力
    /// </summary>
    [SerializeField]
    public float jumpDecelerate;

    /// <summary>
    /// [SerializeField]
    /// 座った時のオフセット
    /// </summary>
    [SerializeField]
    public Vector3 situpOffset = Vector3.zero;

    /// <summary>
    /// [SerializeField]
    /// 立った時のオフセット
    /// </summary>
    [SerializeField]
    public Vector3 standOffset = Vector3.zero;

    /// <summary>
    /// [SerializeField]
    /// 飛んでる時の速度
    /// </summary>
    [SerializeField]
    public float flySpeed;
    
    /// <summary>
    /// [SerializeField] キャラがブランコ利用時に再生する効果音
    /// </summary>
    [SerializeField]
    protected List<SoundManager.SE> actionSE;

    /// <summary>
    /// [SerializeField]
    /// ブランコを揺らしている時の効果音
    /// </summary>
    [SerializeField]
    protected List<SoundManager.SE> swingSE;

    /// <summary>
    /// Objects switched on or off together by SetLight.
    /// </summary>
    [SerializeField]
    public List<GameObject> lightObjects;

    /// <summary>
    /// Visibility of this renderer gates both sound effect methods.
    /// </summary>
    [SerializeField]
    Renderer objectRenderer; 
    
    /// <summary>
    /// 使用中フラグ
    /// </summary>
    int used;

    /// <summary>
    /// 全ての使用フラグを立てた状態
    /// </summary>
    int allUsedMask;

    /// <summary>
    /// 騎乗中のキャラ（板ごと）
    /// </summary>
    CharacterState_Decoparts_CircusTrapeze[] charas = new CharacterState_Decoparts_CircusTrapeze[2];

    /// <summary>
    /// 騎乗枠に入っているキャラ数
    /// </summary>
    int assignCount;

    /// <summary>
    /// 待ち行列中のキャラ数
    /// </summary>
    int usedCount;

    /// <summary>
    /// ブランコを止める動作中
    /// </summary>
    bool deceleate;

    /// <summary>
    /// 板の向き
    /// </summary>
    float angle;

    /// <summary>
    /// 板の角速度
    /// </summary>
    float angularSpeed;

    /// <summary>
    /// [SerializeField]
    /// 板の角速度が0ではない時、ブランコ板に角速度を適用する倍率
    /// </summary>
    [SerializeField]
    public float timeScale = 0.5f;

    /// <summary>
    /// [SerializeField]
    /// 板の回転許容力
    /// </summary>
    [SerializeField]
    public float angularForce = 0.1f;

    /// <summary>
    /// [SerializeField]
    /// 板角速度の限界
    /// </summary>
    [SerializeField]
    public float maxAngularSpeed = 20f;

    /// <summary>
    /// [SerializeField]
    /// 座った時の板の回転角速度
    /// </summary>
    [SerializeField]
    public float startAngularSpeed = 60f;

    /// <summary>
    /// [SerializeField]
    /// 板揺れに加速を適用する力の最大値
    /// </summary>
    [SerializeField]
    public float acceleForceMultipier = 3f;

    /// <summary>
    /// [SerializeField]
    /// 板揺れに減速を適用する力の最大値
    /// </summary>
    [SerializeField]
    public float deceleForceMultipier = 2f;

    /// <summary>
    /// [SerializeField]
    /// ブランコ上時の最短プレイ時間
    /// </summary>
    [SerializeField]
    public float minSwingTime = 1f;

    /// <summary>
    /// [SerializeField]
    /// ブランコ上時の最長プレイ時間
    /// </summary>
    [SerializeField]
    public float maxSwingTime = 3f;

    /// <summary>
    /// [SerializeField]
    /// ブランコ離脱時の許容最大角速度
    /// </summary>
    [SerializeField]
    public float exitAngularSpeed = 5f;

    /// <summary>
    /// [SerializeField]
    /// ブランコ離脱時の角度制限
    /// </summary>
    [SerializeField]
    public float exitAngular = 3f;

    /// <summary>
    /// [SerializeField]
    /// 飛躍時のキック開始  落下開始時角度
    /// </summary>
    [SerializeField]
    public float flyKickAngle = -30f;

    /// <summary>
    /// [SerializeField]
    /// キックの角度制限
    /// </summary>
    [SerializeField]
    public float flyLimitAngularSpeed = 200f;

    /// <summary>
    /// [SerializeField]
    /// キックの角度補正
    /// </summary>
    [SerializeField]
    public float flyCharaRotateReivion = 20f;

    /// <summary>
    /// [SerializeField]
    /// 落下距離最小値
    /// </summary>
    [SerializeField]
    public float minFlyLength = 2f;

    /// <summary>
    /// [SerializeField]
    /// 落下距離最大値
    /// </summary>
    [SerializeField]
    public float maxFlyLength = 4f;

    /// <summary>
    /// [SerializeField]
    /// 飛躍時の最高地点と地面の距離係数 [高さ] = [落下距離] * [この値]
    /// </summary>
    [SerializeField]
    public float jumpHeightCoeff = 1.2f;

    /// <summary>
    /// [SerializeField]
    /// 飛躍確率
    /// </summary>
    [SerializeField]
    public float flyPersent = 70f;   

    /// <summary>
    /// [SerializeField]
    /// 旧景座ってる時叩いたら速くなる
    /// </summary>
    [SerializeField]
    public float tapCoeff = 1.5f;

    /// <summary>
    /// [SerializeField]
    /// 最大ねこ匹数
    /// </summary>
    [SerializeField]
    public int maxCatCount = 2;

    /// <summary>
    /// [SerializeField]
    /// ねこが来るまでの最小値
    /// </summary>
    [SerializeField]
    public float minWaitTime = 10;

    /// <summary>
    /// [SerializeField]
    /// ねこが来るまでの最大値
    /// </summary>
    [SerializeField]
    public float maxWaitTime = 30;

    /// <summary>
    /// 停止時のコールバック
    /// </summary>
    private event Action onStop;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        used = 0;
        // One bit per board: with two entries in paramList this is 3, the value IsAllBusy compares
        // used against.
        allUsedMask = (1 << paramList.Length) - 1;
        // Update writes to views[0] and views[1], so at least two TrapezeSwingView children are
        // needed.
        views = GetComponentsInChildren<TrapezeSwingView>();
    }


    /// <summary>
    /// Gets the entry points.
    /// </summary>
    /// <returns></returns>
    public override Vector3[] GetEntryPoints()
    {
        var points = new List<Vector3>();
        foreach (var param in paramList)
        {
            points.Add(param.entryPoint);
        }
        // Raw serialized entry points in paramList order, so index i here matches both the used
        // bit and the board index.
        return RevisionTurn(points.ToArray());
    }

    public override bool IsBusy()
    {
        return used != 0;
    }

    public override bool IsAllBusy()
    {
        return used == allUsedMask;
    }

    public override bool IsPlayingAnimation()
    {
        // Unlike IsAllBusy, one occupied board is enough to report animation.
        return IsBusy();
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return (used & (1 << entryPointIndex)) != 0;
    }

    public void Finish(int useMask)
    {
        // useMask here is a board index, as IsUsable stores it, not a bit; Finish(1) clears bit 1,
        // whose value is 2.
        used &= ~(1 << useMask);
    }

    protected override Param IsUsable(Character chara)
    {
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;

        // エントリポイントチェック
        for (int i = 0; i < paramList.Length; ++i)
        {
            // 使用中なら無視
            if ((used & (1 << i)) != 0)
            {
                continue;
            }
            // The distance check uses RevisionTurn of the raw entry point, while the param's
            // entryPoint below goes through TransformPoint instead.
            Vector3 entryPoint = RevisionTurn(paramList[i].entryPoint);

            // 使用範囲外なら無視
            if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            // 座標の正規化変換
            var newParam = (RoutineParam)paramList[i].Clone();    
            // Working on the clone matters: transforming paramList[i] directly would overwrite its
            // serialized points and apply the transform again on every later use.
            newParam.entryPoint = TransformPoint(newParam.entryPoint);

            // routes
            _NormalizeRoutes(newParam.landingPoints.ToArray());
            
            // offsets
            newParam.sitStartPoint = TransformPoint(newParam.sitStartPoint);
            newParam.sitPoint = TransformPoint(newParam.sitPoint);
            
            // Each action's point is converted in place on the cloned ThreshouldAction objects.
            for (int x = 0; x<newParam.threshouldActions.Count; x++)
            {
                newParam.threshouldActions[x].point = TransformPoint(newParam.threshouldActions[x].point);
            }

            // 事前登録
            newParam.useMask = i;

            // 使用中に
            used |= (1 << i);

            // useMask holds the board index i, which GetOn, GetOff and the partner lookups use as
            // an array index, while bit i in used now reserves the board.
            return CreateParam(CharacterState.Decoparts_CircusTrapeze, (RoutineParam)newParam);
        }

        return null;
    }

    private void _NormalizeRoutes(Route[] routes)
    {
        for (int i = 0; i < routes.Length; i++)
        {
            // ToArray copies only references, so rewriting p here changes the Route objects inside
            // the cloned landingPoints list.
            routes[i].p = TransformPoint(routes[i].p);
        }
    }

    /// <summary>
    /// ブランコの板の角度を決める。
    /// 更新後の板の角度等を取得するのは、views[0~1]の持つ方のメソッドを直接呼ぶ形になる(trapeze.views.~)
    /// </summary>
    /// <param name="angle">角度</param>
    public TrapezeSwingView.CharaPosition SetBoardAngle(float angle, TrapezeSwingView swing)
    {
        // Uses the angle argument, not the angle field, and returns the swing view's shared
        // CharaPosition.
        return swing.SetSitBoardTransform(angle);
    }


    /// <summary>
    /// ブランコ起動SE再生
    /// </summary>
    public void PlayActionSE()
    {
        // Skipped when no effects are set or the renderer is off screen; otherwise one effect is
        // picked at random.
        if (actionSE == null || actionSE.Count <= 0 || !this.objectRenderer.isVisible)
        {
            return;
        }
        var index = UnityEngine.Random.Range(0, actionSE.Count);
        EL_Singleton<SoundManager>.GetInstance().Play(actionSE[index], -1);
    }

    /// <summary>
    /// ブランコを揺らしているSE再生
    /// </summary>
    public void PlaySwingSE()
    {
        if (swingSE == null || swingSE.Count <= 0 || !this.objectRenderer.isVisible)
        {
            return;
        }
        var index = UnityEngine.Random.Range(0, swingSE.Count);
        // The picked effect is started only if it is not already playing, because
        // SetSitBoardTransform calls this on every call that lands at a character angle limit.
        if(!EL_Singleton<SoundManager>.GetInstance().IsPlayingSE(swingSE[index]))
        {
            EL_Singleton<SoundManager>.GetInstance().Play(swingSE[index], -1);
        }
    }

    public void SetLight(bool isEnable)
    {
        // Every object in lightObjects gets the same active state.
        lightObjects.ForEach(o => o.SetActive(isEnable));
    }



    /// <summary>
    /// キャラがブランコのデータを騎乗枠にセット
    /// </summary>
    public void GetOn(CharacterState_Decoparts_CircusTrapeze chara, RoutineParam param)
    {
        // param.useMask is the board index, so it must be 0 or 1 to fit the two-slot charas array.
        charas[param.useMask] = chara;
        assignCount++;
    }

    /// <summary>
    /// キャラ片方のデータをブランコから抹消
    /// </summary>
    public void GetOff(RoutineParam param)
    {
        // assignCount only drops when the slot was filled, so calling GetOff twice for the same
        // board leaves the count unchanged.
        if (charas[param.useMask] != null)
        {
            charas[param.useMask] = null;
            assignCount--;
        } 
    }

    /// <summary>
    /// ブランコに乗っているもう片方のデータを取得
    /// </summary>
    public CharacterState_Decoparts_CircusTrapeze GetPartner(RoutineParam param)
    {
        // 1 - useMask maps board 0 to 1 and board 1 to 0; the result is null while the other board
        // is empty.
        return charas[1 - param.useMask];
    }

    /// <summary>
    /// ブランコのもう片方に乗物があるかどうか
    /// </summary>
    public bool ExistPartner(RoutineParam param)
    {
        return charas[1 - param.useMask] != null;
    }

    /// <summary>
    /// ブランコが揺れているかどうかを取得
    /// </summary>
    public bool IsSwing()
    {
        // True only while both boards hold a character.
        return charas[0] != null && charas[1] != null;
    }

    /// <summary>
    /// キャラの座る位置を取得
    /// </summary>
    public TrapezeSwingView.CharaPosition GetCatTransform(RoutineParam param)
    {
        return param.swing.GetCharaTransform();
    }

    /// <summary>
    /// もう片方のブランコ上の座標
    /// </summary>
    public Vector3 GetPartnerSwingPosition(int index)
    {
        // index is a board index; the other board's sitPoint is read from paramList and converted
        // here, not taken from a clone.
        return TransformPoint(paramList[1 - index].sitPoint);
    }


    /// <summary>
    /// もう片方のキャラの位置を取得
    /// </summary>
    public Vector3 GetPartnerCatTransform(RoutineParam param)
    {
        // Reads the CharaPosition offset that the other board's view last computed in
        // SetSitBoardTransform.
        return paramList[1 - param.useMask].swing.GetCharaTransform().offset;
    }

    /// <summary>
    /// 板の座標を取得
    /// </summary>
    /// <param name="param"></param>
    public Vector3 GetPartnerBoardTransform(RoutineParam param)
    {
        // GetBoardPosition negates x while the part is turned.
        return paramList[1 - param.useMask].swing.GetBoardPosition();
    }

    public void ChangeSwing(RoutineParam param)
    {
        // Points this param's swing at the other board's view and leaves useMask unchanged.
        param.swing = paramList[1 - param.useMask].swing;
    }


    /// <summary>
    /// 使用中キャラ数＋＋
    /// </summary>
    public void BeginUsed()
    {
        // usedCount is kept apart from the used bits and from assignCount; BeginUsed and EndUsed
        // must be called in pairs to keep it accurate.
        usedCount++;
    }

    /// <summary>
    /// 使用中キャラ数－－
    /// </summary>
    public void EndUsed()
    {
        usedCount--;
    }

    public int GetUsedCount()
    {
        return usedCount;
    }

    /// <summary>
    /// 座った時のオフセットを取得
    /// </summary>
    /// <returns></returns>
    public Vector3 GetSitupOffset()
    {
        return RevisionTurn(situpOffset);
    }

    /// <summary>
    /// 板の角度と角速度を設定
    /// </summary>
    public void SetParam(float angle, float angularSpeed)
    {
        this.angle = angle;
        this.angularSpeed = angularSpeed;
    }

    /// <summary>
    /// ブランコが停止しているかどうか
    /// </summary>
    public bool IsStoped()
    {
        // Exact zero holds after Update's stop branch resets both values, or after SetParam(0, 0).
        return angle == 0f && angularSpeed == 0f;
    }

    /// <summary>
    /// ブランコを停止に向けて減速させる
    /// </summary>
    public void Deceleate(Action onStop = null)
    {
        // Handlers build up across calls until the next stop fires each of them once.
        deceleate = true;
        if (onStop != null)
        {
            this.onStop += onStop;
        }
    }

    protected override void Update()
    {
        base.Update();

        // Without a pending Deceleate, this method leaves the board angle unchanged.
        if (!deceleate)
        {
            return;
        }

        // 減速中，動作<ベクトル計算>
        float dt = Time.deltaTime;
        int scaleRate = 8; // 揺れている時、動作が感覚的に速いので一定に合わせる
        // The frame is split into scaleRate substeps, each dt / 8 * timeScale long; at 60 fps with
        // timeScale 0.5 each step is about 0.001 s, so one frame advances about 0.008 s of swing.
        dt = dt / scaleRate * timeScale;

        bool stoped = false;
        // Stops only when both values are small; with the defaults that means |angle| < 3 and
        // |angularSpeed| < 5.
        if (Mathf.Abs(angle) < exitAngular && Mathf.Abs(angularSpeed) < exitAngularSpeed)
        {
            // 板停止
            stoped = true;
        }
        else
        {
            for (int i = 0; i < scaleRate; i++)
            {
                angle += angularSpeed * dt;

                // ゼロ地点へ戻す力、現在の速度と反発する場合は減速力を乗算
                float revise = angle > 0 ? -angularForce : angularForce;
                // revise always points back toward zero, and a negative product means the board is
                // moving away from zero, so the pull is multiplied; for example, angle 10 and
                // speed +5 give revise -0.1, the product is negative, and revise becomes -0.2 with
                // the default multiplier of 2.
                if (angularSpeed * revise < 0f)
                {
                    revise *= deceleForceMultipier;
                }

                angularSpeed += revise * dt;

                // 角速度制限
                angularSpeed = Mathf.Clamp(angularSpeed, -maxAngularSpeed, maxAngularSpeed);
            }            
        }
        
        // 両方の板に同じ角度をセット
        SetBoardAngle(angle, views[0]);
        // Both views get the same angle; on the stop frame this uses the angle from before it is
        // reset to zero.
        SetBoardAngle(angle, views[1]);

        if (stoped)
        {
            // 停止(板の回転終了)
            angle = 0f;
            angularSpeed = 0f;
            deceleate = false;

            if (onStop != null)
            {
                // onStop is cleared before the call, so a callback that calls Deceleate again
                // queues its handler for the next stop instead of having it wiped or run now.
                Action stopped = onStop;
                onStop = null;
                stopped();
            }
        }
    }
}
