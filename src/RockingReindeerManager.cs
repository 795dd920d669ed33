/*
 * Maps a rocking angle to a sprite frame and a rider pose for a RockingReindeer parent.
 * _Initialize, run from Awake even in edit mode, resolves each frame's sprite names to atlas
 * indices, finds the parent component and allocates one CharaTransform per rider anchor. SetAngle,
 * called by the parent, selects the rotation definition nearest the angle and shows that
 * definition's frame on the head and body sprites. It also writes the rider position and rotation
 * that the parent hands out through GetCharaTransform.
 */
using UnityEngine;
using DynamicAtlas;

[ExecuteInEditMode]
public class RockingReindeerManager : MonoBehaviour
{
  [System.Serializable]
  public class FrameDef
  {
    public string headSpriteName;
    public string bodySpriteName;
    /// <summary>
    /// Filled from the sprite names at initialization rather than saved with the asset.
    /// </summary>
    [System.NonSerialized]
    public int headSpriteIndex;
    [System.NonSerialized]
    public int bodySpriteIndex;
  }
  [System.Serializable]
  public class RotateDef
  {
    public float angle;
    /// <summary>
    /// Index into frames, and also into charaPositions and charaRotations in SetAngle. Those arrays
    /// must therefore be longer than the highest frameIndex used.
    /// </summary>
    public int frameIndex;
    public Vector3 headOffset;
    public Vector3 bodyOffset;
  }

  /// <summary>
  /// キャットのトランスフォーム
  /// </summary>
  public class CharaTransform
  {
    /// <summary>
    /// 位置
    /// </summary>
    public Vector3 position;
    /// <summary>
    /// 角度
    /// </summary>
    public float rotate;
  }

  /// <summary>
  /// 親のコンポネント
  /// </summary>
  private RockingReindeer parent;

  private Quaternion eyeRotate;

  /// <summary>
  /// キャラとキャラのアンカをワールド
  /// </summary>
  [SerializeField]
  private Vector3[] charaPositions;

  /// <summary>
  /// キャラとキャラの角度
  /// </summary>
  [SerializeField]
  private float[] charaRotations;

  [SerializeField]
  private Vector3 headAnchor;

  [SerializeField]
  private Vector3 bodyAnchor;
  
  public exSprite head;
  public exSprite body;

  public FrameDef[] frames;
  public RotateDef[] rotateDefs;
  [SerializeField]
  private Vector3[] charaAnchor;

  [SerializeField]
  private float[] charaPositoinZ;

  /// <summary>
  /// キャラ情報
  /// </summary>
  private CharaTransform[] charaTransforms;

  /// <summary>
  /// 鞍の位置
  /// </summary>
  private Vector3 saddlePosition;

  private Quaternion rotate;

  /// <summary>
  /// 人間のオフセット[立]
  /// </summary>
  [SerializeField]
  public Vector3[] standOffset;
  /// <summary>
  /// 人間のオフセット[座]
  /// </summary>
  [SerializeField]
  public Vector3[] sitOffset;

  /// <summary>
  /// 回転比例
  /// </summary>
  [SerializeField]
  private float charaRotateCofficient;
  /// <summary>
  /// 初期化
  /// </summary>
  private void _Initialize()
  {
    // Fixed viewing rotation: -45° about y, then 30° about x.
    eyeRotate = Quaternion.Euler(30, 0, 0) *
      Quaternion.Euler(0, -45, 0);
    Transform trans = transform;
    // Requires children named head and body that carry exSprite.
    head = trans.FindChild("head").GetComponent<exSprite>();
    body = trans.FindChild("body").GetComponent<exSprite>();

    exAtlas atlas = head.atlas;
    foreach (FrameDef frame in this.frames)
    {
      frame.headSpriteIndex = atlas.GetIndexByName(frame.headSpriteName);
      frame.bodySpriteIndex = atlas.GetIndexByName(frame.bodySpriteName);
    }

    // The parent transform must carry RockingReindeer; SetAngle uses it for turning and point
    // transforms.
    parent = transform.parent.GetComponent<RockingReindeer>();

    // One pose per anchor. The objects are reused and overwritten by each SetAngle call.
    charaTransforms = new CharaTransform[charaAnchor.Length];
    for (int i = 0; i < charaAnchor.Length; ++i)
    {
      charaTransforms[i] = new CharaTransform();
    }
  }

  void Awake()
  {
    _Initialize();
  }
  #region position

  /// <summary>
  /// 反転対応
  /// </summary>
  private Vector3 _RevisionTurn(Vector3 p)
  {
    return this.parent.RevisionTurn(p);
  }
  #endregion position

  /// <summary>
  /// キャットのトランスフォームを取得する
  /// </summary>
  public CharaTransform GetCharaTransform(int index)
  {
    return charaTransforms[index];
  }

  /// <summary>
  /// 体のトランスフォームを設定する
  /// </summary>
  public void SetSaddlePosition()
  {
    saddlePosition = transform.localPosition;
  }

  /// <summary>
  /// 移動距離などのパラメータを初期化する
  /// </summary>
  public void ResetParam()
  {
    saddlePosition = Vector3.zero;
    rotate = Quaternion.Euler(Vector3.zero);
  }

  /// <summary>
  /// 角度更新
  /// </summary>
  /// <param name="angle"></param>
  public void SetAngle(float angle)
  {
    rotate = eyeRotate * Quaternion.AngleAxis(angle, Vector3.left);
    saddlePosition = transform.localPosition;

    float z = this.parent.transform.localPosition.z;

    #region rotateDef
    int defIndex = 0;
    // rotateDefs must be non-empty and sorted by ascending angle. Angles outside that range clamp
    // to the first or last definition.
    if (angle <= rotateDefs[0].angle)
    {
      defIndex = 0;
    }
    else if (rotateDefs[rotateDefs.Length - 1].angle <= angle)
    {
      defIndex = rotateDefs.Length - 1;
    }
    else
    {
      for (int i = 1; i < rotateDefs.Length; ++i)
      {
        float lowerAngle = rotateDefs[i - 1].angle;
        float upperAngle = rotateDefs[i].angle;
        if (angle < lowerAngle || upperAngle < angle) continue;
        // 近い方の定義を使う
        defIndex = (lowerAngle + upperAngle < angle + angle) ? i : i - 1;
        break;
      }
    }
    RotateDef rotateDef = rotateDefs[defIndex];
    Vector3 headOffset = rotateDef.headOffset;
    Vector3 bodyOffset = rotateDef.bodyOffset;
    #endregion rotateDef

    #region frameDef
    _SetFrame(this.frames[rotateDef.frameIndex]);
    #endregion frameDef

    #region chara
    for (int i = 0; i < charaAnchor.Length; ++i)
    {
      // Depth is dropped from the saddle offset, so only its x and y shift the rider.
      saddlePosition.z = 0;

      // Every anchor receives the same position and rotation, because both are indexed by the
      // frame, not by i.
      Vector3 charaPosition =
        parent.TransformPoint(charaPositions[rotateDef.frameIndex]) +
        saddlePosition;
      charaTransforms[i].position = charaPosition;

      // Mirrored placement flips the sign of the rider's tilt.
      if (parent.IsTurned())
      {
        charaTransforms[i].rotate = -charaRotations[rotateDef.frameIndex];
      }
      else
      {
        charaTransforms[i].rotate = +charaRotations[rotateDef.frameIndex];
      }
    }
    #endregion chara
  }

  /// <summary>
  /// フレームの更新
  /// </summary>
  /// <param name="frame"></param>
  private void _SetFrame(FrameDef frame)
  {
    exAtlas atlas = head.atlas;
    // Pending loads are cancelled before the new indices are set. Both sprites then request
    // loading at normal priority and are reported to DynamicSpriteManager.
    head.CancelLoad();
    body.CancelLoad();
    head.SetSprite(atlas, frame.headSpriteIndex, false);
    body.SetSprite(atlas, frame.bodySpriteIndex, false);
    head.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.NORMAL);
    body.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.NORMAL);
    DynamicSpriteManager.NotifyBlitComplete(head);
    DynamicSpriteManager.NotifyBlitComplete(body);
  }

}
