/*
 * Moves the fishing float through three modes that Update drives each frame. Throw flies it along
 * a quadratic curve from begin to end at throwSpeed. When the curve ends, the mode switches to
 * Float, the collider comes back on, the landing callback runs once and the water ring may appear.
 * Catchup launches it toward the rod tip and bends the path with gravity. While the collider is
 * on, trigger contacts with non-escaping fish heads notify those fish and record them in a set,
 * which Hit and ClearApproachFish release. Reset reactivates the float and picks its sprites from
 * the entry in floatList for the equipped rod.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 浮きです。
/// </summary>
public class Float : MonoBehaviour {

	/// <summary>
    /// モード。
	/// </summary>
    private enum Mode
    {
        Throwing,
        Float,
        Catchup
    }

    [SerializeField]
    private GameObject littleRipple;

    private GameObject image; // 浮きの画像。
    private GameObject water; // 浮き周りの水。
    private FishingPoint fishingPoint; // 釣り場。

    /// <summary>
    /// Starts in Float, where Update does nothing, so the float stays still until Throw or Catchup
    /// changes the mode.
    /// </summary>
    private Mode mode = Mode.Float; // モード。

    // 投げる時。

    [SerializeField]
    private float throwSpeed; // 投げる速度。

    /// <summary>
    /// Built from points multiplied by scale. Update maps each sampled point back to world space
    /// with inverseScale.
    /// </summary>
    private Bezier2 throwPath; // 投げる経路。

    private float throwTime; // 投げる時間。
    private float throwTimeCounter; // 投げタイマー。

    /// <summary>
    /// Position from the previous frame. The heading from it to the new position sets the float's
    /// rotation during a throw.
    /// </summary>
    private Vector3 beforePosition; // 1つ前の位置。
    private Action onLanding; // 着地後実行する処理。

    [SerializeField]
    private Vector3 middleOffset; // 中間位置の補正。

    /// <summary>
    /// Per-axis stretch applied to the curve's control points. Every component must be non-zero,
    /// because Throw divides by it.
    /// </summary>
    [SerializeField]
    private Vector3 scale = Vector3.one; // スケール。
    private Vector3 inverseScale = Vector3.one; // 逆スケール。

    // 引き戻し時。

    private FishingRod fishingRod; // 釣り竿。

    [SerializeField]
    private Vector3 gravity = new Vector3(0.0f, -2.0f, 0.0f); // 重力。
    [SerializeField]
    private float firstPower = 20f; // 初速。
    private Vector3 catchForce; // 現在の力。

    /// <summary>
    /// A set, so a fish that re-enters the trigger is stored once. Hit and ClearApproachFish send
    /// each stored fish a release call.
    /// </summary>
    private HashSet<Fish> approachFish = new HashSet<Fish>(); // 接触中の魚。

    /// <summary>
    /// 初期化。
    /// </summary>
    private void Awake()
    {
        // Both children must exist. Find returns null for a missing name, and .gameObject then
        // throws.
        image = transform.Find("image").gameObject;
        water = transform.Find("water").gameObject;
    }

    public void CreateRipple()
    {
        GameObject effect;
        effect = Instantiate(littleRipple);
        // The ripple is parented to the float's parent rather than to the float. It therefore does
        // not follow the float, and it stays visible after Hit deactivates the float.
        effect.transform.parent = transform.parent;
        effect.transform.position = transform.position + new Vector3(0, 0, -1);
    }

    public void Feint()
    {
        // Needs an Animation component on the image child that holds a clip with this name.
        image.GetComponent<Animation>().Play("UkiFeintAnimation");

        CreateRipple();
    }

    /// <summary>
    /// 浮きをリセットします。
    /// </summary>
    public void Reset(FishingPoint point)
    {
        fishingPoint = point;
        gameObject.SetActive(true);

        // Mode and sprites are set again on each call, so a float reused after Hit or Catchup
        // comes back idle with the current rod's look.
        mode = Mode.Float;
        SetFloatImage();
    }

    [Serializable]
    public class FloatImage
    {
        /// <summary>
        /// The rod this entry applies to. Entries left at NONE are ignored by SetFloatImage and
        /// SetFloatWater.
        /// </summary>
        public ItemList rod = ItemList.NONE;
        public Vector2 scale = new Vector2(0.01f, 0.01f);
    }
    [SerializeField]
    public FloatImage[] floatList;

    /// <summary>
    /// 浮きのアトラス。
    /// </summary>
    public exAtlas floatAtlas;

    /// <summary>
    /// 浮きを投げます。
    /// </summary>
    /// <param name="begin"> 始まりの位置。 </param>
    /// <param name="end"> 終わりの位置。 </param>
    /// <param name="onLanding"> 着水後に実行する処理。 </param>
    public void Throw(Vector3 begin, Vector3 end, Action onLanding)
    {
        // Recomputed on every throw from the current scale. A zero component gives an infinite
        // inverse.
        inverseScale.x = 1 / scale.x;
        inverseScale.y = 1 / scale.y;
        inverseScale.z = 1 / scale.z;

        this.onLanding = onLanding;

        // ベジェ曲線作成
        var middle = begin - end;
        middle = Vector3.Scale(middle, middleOffset) + end;
        throwPath = new Bezier2(
            Vector3.Scale(begin, scale),
            Vector3.Scale(middle, scale),
            Vector3.Scale(end, scale));

        // モード変更

        mode = Mode.Throwing;
        throwTimeCounter = 0.0f;
        // Flight duration comes from the scaled curve length. For example, a length of 12 at
        // throwSpeed 6 lands after 2 seconds.
        throwTime = throwPath.GetLength() / throwSpeed;
        // This point mirrors middle through begin. The first frame's heading then runs from behind
        // begin toward the curve, so the float is already tilted along its path.
        beforePosition = begin + (begin - middle);

        if (GetComponent<Collider>() != null)
        {
            // Off while airborne so trigger callbacks with fish cannot fire mid-flight. Update
            // turns it back on when the throw lands.
            GetComponent<Collider>().enabled = false;
        }

        transform.position = begin;

        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.FishCast, -1);
    }

    /// <summary>
    /// 竿に向かってます。
    /// </summary>
    /// <param name="fishingRod"> 釣り竿。 </param>
    public void Catchup(FishingRod fishingRod)
    {
        mode = Mode.Catchup;
        this.fishingRod = fishingRod;
        CreateRipple();

        // Converting to Vector2 drops z, so the launch aims only in the XY plane.
        Vector2 diff = fishingRod.GetTopPointTransform().position - transform.position;
        // Initial velocity of magnitude firstPower toward the rod tip. Update bends it with
        // gravity.
        catchForce = diff.normalized * firstPower;

        // 着水演出を行うか否か
        SetFloatWater(false);
    }

    /// <summary>
    /// 毎フレーム更新する処理。
    /// </summary>
    private void Update()
    {
        switch (mode)
        {
            case Mode.Float:
                break;

            case Mode.Catchup:
                float delta = Time.deltaTime;
                var nextPosition = transform.position;
                var twp = fishingRod.GetTopPointTransform().position;

                // Explicit Euler step: position moves by the velocity from before this frame's
                // gravity is added. With catchForce (0,20), gravity (0,-2) and dt 0.5, the float
                // moves 10 up and the velocity becomes (0,19).
                nextPosition = transform.position + catchForce * delta;
                catchForce = catchForce + gravity * delta;

                // Vector from the rod tip to the float. It is not normalized.
                Vector2 twpt = nextPosition - twp;

                transform.position = nextPosition;

                // The dot with up equals twpt.y. The float therefore stands upright whenever it is
                // more than 0.99 units above the tip; otherwise its up axis tilts along twpt.
                if (Vector2.Dot(twpt, Vector2.up) > 0.99f)
                {
                    transform.localRotation = Quaternion.identity;
                }
                else
                {
                    transform.localRotation = Quaternion.FromToRotation(Vector2.up, twpt);
                }
                break;

            case Mode.Throwing:
                // 移動中は待つ。
                throwTimeCounter += Time.deltaTime;
                // Clamped so that an overshooting counter ends exactly on the curve's end point.
                float ratio = Mathf.Clamp01(throwTimeCounter / throwTime);
                // Undoes the scaling used to build the curve, giving a world position.
                var t = Vector3.Scale(throwPath.GetPointAtTime(ratio), inverseScale);
                transform.position = t;

                if (ratio >= 1.0f)
                {
                    mode = Mode.Float;
                    transform.localRotation = Quaternion.identity;

                    if (GetComponent<Collider>() != null)
                    {
                        GetComponent<Collider>().enabled = true;
                    }

                    // 着水後処理
                    if (onLanding != null)
                    {
                        // The field is cleared before the call. A callback that starts another
                        // Throw therefore keeps its new callback, and one landing never fires a
                        // callback twice.
                        var action = onLanding;
                        onLanding = null;
                        action();
                    }

                    // 着水演出を行うか否か
                    SetFloatWater(true);
                }
                else
                {
                    // 回転処理
                    Vector2 direction = t - beforePosition;
                    // Normalized, so 0.99 marks about 8 degrees from straight up. Within that
                    // angle the float is kept upright.
                    direction.Normalize();
                    if (Vector2.Dot(direction, Vector2.up) > 0.99f)
                    {
                        transform.localRotation = Quaternion.identity;
                    }
                    else
                    {
                        transform.localRotation = Quaternion.FromToRotation(Vector2.up, direction);
                    }
                }

                beforePosition = t;
                break;
        }
    }

    /// <summary>
    /// 浮きをヒット状態にします。
    /// </summary>
    public void Hit()
    {
        // The float is hidden first. The ripple created below still shows because it is not a
        // child of the float.
        gameObject.SetActive(false);
        ClearApproachFish();
        CreateRipple();
    }

    /// <summary>
    /// 接触中の魚を消去します。
    /// </summary>
    public void ClearApproachFish()
    {
        foreach (var fish in approachFish)
        {
            // Null entries are skipped. Each remaining fish is told to release the float before
            // the set is emptied.
            if (fish != null)
            {
                fish.ApproachFloat(false, null, null);
            }
        }
        approachFish.Clear();
    }

    /// <summary>
    /// コライダーからFishを取得します。
    /// </summary>
    /// <param name="collider"> コライダー。 </param>
    /// <returns> 検出した魚(いなければnull)。 </returns>
    private Fish _TryGetFish(Collider collider)
    {
        FishHead fishHead = collider.GetComponent<FishHead>();
        if (fishHead == null)
        {
            return null;
        }

        // An escaping fish counts as no fish, both when entering and when leaving.
        return fishHead.fish.IsEscaping ? null : fishHead.fish;
    }

    /// <summary>
    /// 潜っている魚にヒットしている時に呼ばれます。
    /// </summary>
    /// <param name="collider"> 潜っている魚の情報。 </param>
    private void OnTriggerEnter(Collider collider)
    {
        Fish fish = _TryGetFish(collider);
        if (fish != null && !fish.IsEscaping)
        {
            fish.ApproachFloat(true, this, fishingPoint);
            approachFish.Add(fish);
        }
    }

    /// <summary>
    /// 潜っている魚から離れた時に呼ばれます。
    /// </summary>
    /// <param name="collider"> 潜っている魚の情報。 </param>
    private void OnTriggerExit(Collider collider)
    {
        // A fish that started escaping while inside is filtered out here. It stays in approachFish
        // until ClearApproachFish runs.
        Fish fish = _TryGetFish(collider);
        if (fish != null)
        {
            fish.ApproachFloat(false, null, null);
            approachFish.Remove(fish);
        }
    }

    /// <summary>
    /// 装備中の竿に応じて浮きの画像を設定します。
    /// </summary>
    private void SetFloatImage()
    {
        ItemList rodItem = FishingController.GetEquipRod();
        exSprite floatSprite = image.GetComponent<exSprite>();
        exSprite waterSprite = water.GetComponent<exSprite>();

        // SingleOrDefault throws if two entries name the same rod, so floatList may hold at most
        // one entry per rod.
        var hasFloat = floatList.SingleOrDefault(c => c.rod == rodItem);

        if (hasFloat != null && hasFloat.rod != ItemList.NONE)
        {
            FishingRodParam.Param param = FishingController.GetRodParam(rodItem);

            // An atlas found for the key replaces floatAtlas. If none is found, the atlas already
            // assigned is used.
            SpriteUtility.SpriteInfo info = SpriteUtility.SearchAtlas(null, param.FloatImageKey);
            if (info != null)
            {
                floatAtlas = info.atlas;
            }
            floatSprite.scale = hasFloat.scale;
            waterSprite.scale = hasFloat.scale;
            floatSprite.SetSprite(floatAtlas, floatAtlas.GetIndexByName(param.FloatImageKey), false);
            waterSprite.SetSprite(floatAtlas, floatAtlas.GetIndexByName(param.WaterImageKey), false);
            // The water starts hidden. SetFloatWater shows it when a throw lands.
            water.SetActive(false);
        }
    }

    /// <summary>
    /// 装備中の竿に応じて浮き周りの水の表示を切り替えます。
    /// </summary>
    /// <param name="flag"> 表示するか否か。 </param>
    private void SetFloatWater(bool flag)
    {
        ItemList rodItem = FishingController.GetEquipRod();

        var hasFloat = floatList.SingleOrDefault(c => c.rod == rodItem);

        if (hasFloat != null && hasFloat.rod != ItemList.NONE)
        {
            // Left unchanged when the current rod has no entry.
            water.SetActive(flag);
        }
    }

    public enum WaterType
    {
        type_1,
        type_2,
    }
}
