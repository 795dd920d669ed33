/*
 * Positions one swing board, its cords, its sprites and the seated character for a given swing
 * angle. SetSitBoardTransform rotates the board about the cord anchor and picks the
 * SitObjectDefine whose keyRotateAngle is nearest the angle. It then updates the board sprites and
 * four cord segments and stores the character's angle and position in one CharaPosition object,
 * which GetCharaTransform returns. Assign and Release count seats against a limit of one. Start
 * resolves sprite names to atlas indices before the first SetSitBoardTransform(0), because that
 * call reads them.
 */
using System;
using System.Linq;

using UnityEngine;
using DynamicAtlas;

/// <summary>
/// ネコの飛び乗り、揺れるブランコに張り付かせるクラス
/// </summary>
public class TrapezeSwingView : MonoBehaviour
{
    /// <summary>
    /// [SerializeField]
    /// 座っている板部分の表示用
    /// </summary>
    [SerializeField]
    private exSprite[] sitPartsSprites = null;

    /// <summary>
    /// [SerializeField]
    /// 親のブランコ
    /// </summary>
    [SerializeField]
    private CircusTrapeze trapeze = null;

    [SerializeField]
    Vector3 eyeRotate1;

    [SerializeField]
    Vector3 eyeRotate2;

    /// <summary>
    /// Product of the two Euler rotations, built in Start and applied before the swing rotation in
    /// SetSitBoardTransform.
    /// </summary>
    Quaternion eyeRotate;

    /// <summary>
    /// ネコの騎乗数
    /// </summary>
    int sitCount;

    [Serializable]
    public class SitObjectDefine
    {
        public float keyRotateAngle = 0;
        public string[] spriteNames = null;
        public Vector2 spriteOffset = Vector2.zero;
        public Vector2[] sitOptionSpriteOffsets = null;
        public Vector2 turnChangeSpriteOffset = Vector2.zero;
        public Vector3[] cordAnchorOffsets = null;
        public Vector2 charSitOffset = Vector2.zero;
        public Vector3 boardCenterOffset = Vector3.zero;

        /// <summary>
        /// Filled in Start from spriteNames, with one atlas index per name in the same order.
        /// </summary>
        [HideInInspector]
        public int[] spriteIndices = null;
    }

    [SerializeField]
    public SitObjectDefine[] sitObjectDefs = null;

    /// <summary>
    /// Only elements 0 and 1 are read, and each one feeds two of the four cords.
    /// </summary>
    public Vector3[] cordBeginPoints;
    [SerializeField]
    BalancoCord[] cords;

    [SerializeField]
    float cordLength;

    [SerializeField]
    Vector3 cordRotateAxis;

    [SerializeField]
    Transform sitTransform;

    Vector3 sitOffset = Vector3.zero;
    public Vector3 cordAnchor;

    float sitObjectZ = 0f;

    [SerializeField]
    Vector3 boardOffset;

    [SerializeField]
    Vector3 charaSwingAxis;

    [SerializeField]
    Vector3 charaOffset;

    [SerializeField]
    float charaOffsetZ;

    [SerializeField]
    float charaAngleMultipier;
    
    [SerializeField]
    float minCharaAngle;

    [SerializeField]
    float maxCharaAngle;


    [Serializable]
    public class CharaPosition
    {
        public float angle;
        public Vector3 offset;
    }

    /// <summary>
    /// One shared instance rewritten by every SetSitBoardTransform call, so callers holding the
    /// returned object see later updates.
    /// </summary>
    CharaPosition charaPosition = new CharaPosition();


    /// <summary>
    /// つけられるネコ数（今回は1固定）
    /// </summary>
    const int sitLimitCount = 1;



    /// <summary>
    /// ネコのデータをセットする処理。
    /// 来るときと存在するときは外部からDecopartsManager経由でRevisionTurnをしてブランコオブジェクトzero原点で配置してくださいね。
    /// </summary>
    /// <param name="param"></param>
    public bool Assign(CircusTrapeze.RoutineParam param)
    {
        // Returns false without touching param once sitCount reaches sitLimitCount; on success the
        // param is bound to this view.
        if (Full) return false;

        param.swing = this;
        sitCount++;
        return true;
    }

    /// <summary>
    /// ディセーブル
    /// </summary>
    public void Release()
    {
        // Resets the count to zero, however many Assign calls succeeded.
        sitCount = 0;
    }

    /// <summary>
    /// 定員オーバーならtrue
    /// </summary>
    public bool Full
    {
        get
        {
            return sitCount == sitLimitCount;
        }
    }

    /// <summary>
    /// 使っていないならtrue
    /// </summary>
    public bool Empty
    {
        get
        {
            return sitCount == 0;
        }
    }


    Vector3 _RevisionTurn(Vector3 p)
    {
        return trapeze.RevisionTurn(p);
    }


    void _InitializeSpriteIndex()
    {
        // 上下、Diff構造は一緒なのでindexはどちらのスプライトからでも引用可能
        var atlas = sitPartsSprites[0].atlas;
        foreach (var sitObjectDef in sitObjectDefs)
        {
            // The lookup uses the atlas of the first sprite for every sprite part.
            Func<string, int> f = (name) => atlas.GetIndexByName(name);
            sitObjectDef.spriteIndices = sitObjectDef.spriteNames.Select(f).ToArray();
        }
    }

    // Use this for initialization
    void Start()
    {
        _InitializeSpriteIndex();
        eyeRotate = Quaternion.Euler(this.eyeRotate1) * Quaternion.Euler(this.eyeRotate2);
        // Stored before the first SetSitBoardTransform, so later calls keep the board at the
        // sitTransform's original depth.
        sitObjectZ = sitTransform.localPosition.z;
        SetSitBoardTransform(0);
    }

    SitObjectDefine _GetSitObjectDef(float angle)
    {
        // 先頭より左座標
        if (angle <= sitObjectDefs[0].keyRotateAngle)
        {
            return sitObjectDefs[0];
        }

        // 最後より右座標
        if (sitObjectDefs[sitObjectDefs.Length - 1].keyRotateAngle <= angle)
        {
            return sitObjectDefs[sitObjectDefs.Length - 1];
        }

        // 中間座標なので切替対象を算出
        for (int i = 0; i < sitObjectDefs.Length - 1; ++i)
        {
            float min = sitObjectDefs[i].keyRotateAngle;
            float max = sitObjectDefs[i + 1].keyRotateAngle;
            if (min <= angle && angle < max)
            {
                // sitObjectDefs must be sorted by keyRotateAngle in ascending order, and the
                // closer key wins: with keys 0 and 20, angle 8 is below the midpoint 10 and takes
                // the def at 0, while angle 12 takes the def at 20.
                return ((min + max) * 0.5f > angle) ? sitObjectDefs[i] : sitObjectDefs[i + 1];
            }
        }

        return sitObjectDefs[sitObjectDefs.Length - 1];
    }

    /// <summary>
    /// 板の角度を決めて返す
    /// </summary>
    /// <param name="angle">Angle.</param>
    public CharaPosition SetSitBoardTransform(float angle)
    {
        var sitObjectDef = this._GetSitObjectDef(angle);

        // 板は上部規制をZアングルで掛ける
        Quaternion rotate = this.eyeRotate * Quaternion.AngleAxis(angle, this.cordRotateAxis);
        // 板はアンカーより下に吊り下げる
        Vector3 p = rotate * new Vector3(0, -this.cordLength, 0);
        // アンカーから部品の中心座標分オフセット
        Vector3 uvOffset = this.cordAnchor - sitObjectDef.boardCenterOffset + this.boardOffset;

        // 回転をかければ中心座標が入力値になる
        p += uvOffset;

        // Z座標固定するの忘れない
        p.z = this.sitObjectZ;

        // 座標補正  座標反転に気をつけようね
        p = this._RevisionTurn(p);

        // 反映
        this.sitTransform.localPosition = p;

        var sitParts = this.sitPartsSprites;
        var atlas = this.sitPartsSprites[0].atlas;

        // スプライト共通のオフセット
        var commonOffset = (Vector2)this._RevisionTurn(sitObjectDef.spriteOffset);

        for (int i = 0; i < sitParts.Length; ++i)
        {
            var sitPart = sitParts[i];
            // spriteIndices[i] and spriteNames[i] are read for each sprite part, so each def needs
            // at least as many names as there are parts.
            sitPart.SetSprite(atlas, sitObjectDef.spriteIndices[i], false);

            DynamicSpriteManager.NotifyBlitComplete(sitPart, sitObjectDef.spriteNames[i]);

            // sitの右にちょっとはみ出てる部分
            var sitOptionOffset = (sitObjectDef.sitOptionSpriteOffsets == null || i >= sitObjectDef.sitOptionSpriteOffsets.Length)
                ? Vector2.zero
                : (Vector2)this._RevisionTurn(sitObjectDef.sitOptionSpriteOffsets[i]);

            sitPart.offset = commonOffset + sitOptionOffset;

            // Called once per part, so the stored board position ends up as the last part's
            // offset.
            SetBoardPosition(new Vector3(sitPart.offset.x, sitPart.offset.y, sitObjectZ));
        }

        // Each cordBeginPoints entry is used twice, giving four cords, so cords and
        // cordAnchorOffsets need four elements.
        var beginPoints = new Vector3[4] {
                _RevisionTurn(cordBeginPoints[0]),
                _RevisionTurn(cordBeginPoints[0]),
                _RevisionTurn(cordBeginPoints[1]),
                _RevisionTurn(cordBeginPoints[1])
            };

        for (int i = 0; i < beginPoints.Length; ++i)
        {
            var anchorOffsetPoint = sitTransform.TransformPoint(_RevisionTurn(sitObjectDef.cordAnchorOffsets[i]));
            // The anchor offset goes from sitTransform's local space to world space and back into
            // this view's local space, so the cord end follows the swung board.
            anchorOffsetPoint = this.transform.InverseTransformPoint(anchorOffsetPoint);
            cords[i].SetPoint(beginPoints[i], anchorOffsetPoint);
        }


        int animeFlag = trapeze.IsTurned() ? -1 : 1;
        // The angle is mirrored while turned, then clamped, then scaled: angle 30 with limits -20
        // and 20 and multiplier 0.5 clamps to 20 and gives 10.
        charaPosition.angle = Mathf.Clamp((angle * animeFlag), minCharaAngle, maxCharaAngle) * charaAngleMultipier;

        // 現在の回転値からキャラの座標を算出
        charaPosition.offset = (rotate * charaSwingAxis) + charaOffset + (Vector3)sitObjectDef.charSitOffset;
        charaPosition.offset.z = charaOffsetZ;
        // The offset is converted with the parent trapeze's TransformPoint after z is fixed.
        charaPosition.offset = this.trapeze.TransformPoint(charaPosition.offset);

        // PlaySwingSE
        if (charaPosition.angle == this.minCharaAngle * this.charaAngleMultipier ||
            charaPosition.angle == this.maxCharaAngle * this.charaAngleMultipier)
        {
            // The exact comparisons succeed whenever the clamp hit a limit, so the sound is
            // requested on every call at either end of the swing, and PlaySwingSE keeps it from
            // overlapping.
            this.trapeze.PlaySwingSE();
        }

        return charaPosition;
    }


    public void SetBoardPosition(Vector3 p)
    {
        sitOffset = p;
    }

    public Vector3 GetBoardPosition()
    {
        Vector3 p = sitOffset;
        if (trapeze.IsTurned())
        {
            // Returns the stored offset with x negated while the parent trapeze is turned.
            p.x = -p.x;
        }
        return p;
    }

    public CharaPosition GetCharaTransform()
    {
        return this.charaPosition;
    }
}
