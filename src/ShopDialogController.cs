/*
 * Holds inspector-assigned shelf controllers; the protected touch check has an empty body.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopDialogController : MonoBehaviour
{
    [SerializeField]
    private List<ShopShelfController> m_shopShelfController = null;

    protected void CheckTouch()
    {
    }
}
