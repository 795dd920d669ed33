/*
 * Handles a shop sign board that, once released at or above a required player level, tells the
 * shop dialog to auto-scroll to a configured shelf, item, category or badge, or to open the fixed
 * box-item category. checkEnable applies the same level threshold to set the board's local depth
 * and its button animation flag.
 */
using UnityEngine;

public class ShopDialogSignBoard : MonoBehaviour
{
    [SerializeField]
    private ShopDialog m_dialog = null;

    [SerializeField]
    private AutoScrollType m_scrollType = AutoScrollType.SHELF;

    [SerializeField]
    private int m_targetShelfIndex = 0;

    [SerializeField]
    private int m_targetItemId = 0;

    [SerializeField]
    private string m_targetCategory = string.Empty;

    [SerializeField]
    private ShopShelfLayout.BadgeType m_targetBadge = ShopShelfLayout.BadgeType.DEFAULT;

    [SerializeField]
    private int m_enableLevel = 0;

    /// <summary>
    /// checkEnable writes one of these two values into the local z position, depending on whether
    /// the level threshold is met.
    /// </summary>
    private readonly float ENABLE_Z_POSITION = -0.1f;
    private readonly float DISABLE_Z_POSITION = 0.3f;

    private enum AutoScrollType
    {
        SHELF,
        ITEM,
        BADGE,
        CATEGORY,
        INBOX,
    }

    public void ButtonReleased(ButtonManager iButton)
    {
        // A missing dialog or a level below m_enableLevel makes the release do nothing.
        if (m_dialog == null || PlayerController.GetLevel() < m_enableLevel)
            return;

        switch (m_scrollType)
        {
            case AutoScrollType.SHELF:
            // Default shares the SHELF branch, so any other enum value scrolls to
            // m_targetShelfIndex.
            default:
                {
                    m_dialog.AutoScrollToShelf(m_targetShelfIndex);
                }
            break;
            case AutoScrollType.ITEM:
                {
                    m_dialog.AutoScrollToItem(m_targetItemId);
                }
            break;

            case AutoScrollType.CATEGORY:
                {
                    m_dialog.AutoScrollToCategory(m_targetCategory);
                }
            break;

            case AutoScrollType.BADGE:
                {
                    m_dialog.AutoScrollToBadge(m_targetBadge);
                }
            break;

            case AutoScrollType.INBOX:
                {
                    // INBOX ignores every target field and passes a fixed key to the dialog's
                    // category-tap handler.
                    m_dialog.OnTappedCategoryButton("BOXITEM");
                }
            break;

        }

    }

    public void checkEnable()
    {
        // The comparison is inclusive, so level 5 with m_enableLevel 5 counts as enabled.
        if (PlayerController.GetLevel() >= m_enableLevel)
        {
            Vector3 localPos = transform.localPosition;
            localPos = new Vector3(localPos.x, localPos.y, ENABLE_Z_POSITION);
            transform.localPosition = localPos;

            ButtonManager buttonManager = GetComponent<ButtonManager>();
            // A board without a ButtonManager only has its depth changed.
            if (buttonManager != null)
            {
                buttonManager.m_NonAnimFlag = false;
            }
        }
        else
        {
            Vector3 localPos = transform.localPosition;
            localPos = new Vector3(localPos.x, localPos.y, DISABLE_Z_POSITION);
            transform.localPosition = localPos;

            ButtonManager buttonManager = GetComponent<ButtonManager>();
            if (buttonManager != null)
            {
                buttonManager.m_NonAnimFlag = true;
            }
        }
    }
}
