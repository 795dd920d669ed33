/*
 * Runs a beekeeping tutorial with a row of bee boxes. Awake caches each box's three bee animations
 * and the atlas indices of its empty and waiting sprites. ResetAnimation sets every box to empty
 * and "hungry" and the counter to 4. Action harvests box 0 only: the animal jumps, an item
 * animation spawns, the box switches to its waiting sprite and the counter drops. ActiveIcon swaps
 * the popup icon for the badge icon and plays a tap sound.
 */
using UnityEngine;

/// <summary>
/// アルカリーさん
/// </summary>
public class TutorialAnime_Beekeeping
:
	TutorialAnimeBase
{

    // はちハウス
    public exSprite[] m_bee = null;
    private exSpriteAnimation[] m_beeA = null;
    private exSpriteAnimation[] m_beeB = null;
    private exSpriteAnimation[] m_beeC = null;

    // おかいだんBOX
    public GameObject m_popup = null;
    public GameObject m_icon = null; // ぎんかバッジ
    public TextMesh m_counter1 = null;
    public TextMesh m_counter2 = null;
    public GameObject m_popupIcon = null;

    private exAtlas atlas = null;		// atlas
    private int emptySprite = 0;
    private int waitSprite = 0;

    private int counter = 4;

    // 養蜂ボタンタップ
    private void ActiveIcon()
    {
        m_icon.SetActive(true);
        m_popupIcon.SetActive(false);

        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap, -1);
    }

    // アニメーション変更
    private void _SetAnimation(int i, string animeName)
    {
        // Each child animation must own a clip with its own prefix, such as "bee_a_hungry" or
        // "bee_b_harvest".
        string clsrA = "bee_a_" + animeName;
        string clsrB = "bee_b_" + animeName;
        string clsrC = "bee_c_" + animeName;
        m_beeA[i].Play(clsrA);
        m_beeB[i].Play(clsrB);
        m_beeC[i].Play(clsrC);
    }

    protected override void Awake()
    {
        base.Awake();

        // Every box is given sprites from the first box's atlas, so m_bee needs at least one
        // element.
        atlas = m_bee[0].atlas;
        emptySprite = atlas.GetIndexByName("tutorial_bee_box_empty");
        waitSprite = atlas.GetIndexByName("tutorial_bee_box");

        int num = m_bee.Length;
        m_beeA = new exSpriteAnimation[num];
        m_beeB = new exSpriteAnimation[num];
        m_beeC = new exSpriteAnimation[num];
        for (int i = 0; i < num; ++i)
        {
            Transform T = m_bee[i].gameObject.transform;
            // Boxes are registered as jump targets in m_bee order.
            AddAnimalJumpTarget(m_bee[i].gameObject);
            // Each box needs children named BEE_A, BEE_B and BEE_C with exSpriteAnimation
            // components.
            m_beeA[i] = T.FindChild("BEE_A").GetComponent<exSpriteAnimation>();
            m_beeB[i] = T.FindChild("BEE_B").GetComponent<exSpriteAnimation>();
            m_beeC[i] = T.FindChild("BEE_C").GetComponent<exSpriteAnimation>();
        }
    }

    protected override void ResetAnimation()
    {
        base.ResetAnimation();

        counter = 4;
        // The "4" literal has to match the counter value set just above.
        m_counter1.text = m_counter2.text = "4";

        m_popup.SetActive(false);
        m_icon.SetActive(false);

        for (int i = 0; i < m_beeA.Length; ++i)
        {
            m_bee[i].SetSprite(atlas, emptySprite);
            m_bee[i].Commit();

            _SetAnimation(i, "hungry");
        }
        m_popupIcon.SetActive(true);
    }

    private void Action(int i)
    {
        // Any index other than 0 is ignored.
        if (0 != i)
        {
            return;
        }

        _SetAnimation(i, "harvest");
        JumpAnimal(i);
        CreateUseItemAnimation(m_bee[i].transform.position, ItemList.ASTRAGALUS, transform);
        m_bee[i].SetSprite(atlas, waitSprite);
        m_bee[i].Commit();
        // The pre-decrement means the new value is shown, e.g. 4 shows "3".
        m_counter1.text = m_counter2.text = (string.Empty + (--counter));
    }
}
