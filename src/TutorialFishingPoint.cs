/*
 * Holds the scene references for the tutorial fishing spot and drives the cat through it. Awake
 * puts the cat into its tutorial fishing state with this point. SummonCat resets that state and
 * restarts the cat. StartFishing tells the state to begin, and Reset hides the float and line and
 * stops the cat.
 */
using UnityEngine;

/// <summary>
/// チュートリアル用の釣り場。
/// </summary>
public class TutorialFishingPoint : MonoBehaviour
{
    // ネコにたどらせるルート
    [SerializeField]
    public Vector3[] Routes;

    // 浮きの参照
    [SerializeField]
    public Float fishingFloat;

    // 釣り竿
    [SerializeField]
    public FishingRod rod;

    // ラインの参照
    [SerializeField]
    public FishingLine line;

    // ネコ
    [SerializeField]
    public Character cat;

    // どの位置まで移動するか
    [SerializeField]
    public Vector3 fishingPoint;

    public void Awake()
    {
        cat.SetStartState(CharacterState.TutorialFishing, this);
    }

    public void SummonCat()
    {
        var catState = cat.GetStateClass<CharacterState_TutorialFishing>();
        if (catState != null)
        {
            catState.Reset();
        }

        cat.Restart(false);
    }

    public void StartFishing()
    {
        // Unlike SummonCat, there is no null check, so this throws if the cat has no such state.
        cat.GetStateClass<CharacterState_TutorialFishing>().StartFishing();
    }

    public void Reset()
    {
        fishingFloat.gameObject.SetActive(false);
        line.gameObject.SetActive(false);
        cat.Stop();
    }


    // 破棄処理
    void OnDestroy()
    {
        // The cat is destroyed together with this fishing point.
        cat.Destroy();
    }
}
