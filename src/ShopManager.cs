/*
 * An empty MonoBehaviour holding only an explicit parameterless constructor.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    public ShopManager()
    {
    }
}
