/*
 * Declares the order shop manager, which inherits all behavior from OrderIsland1CharaManager and
 * adds none.
 */
using UnityEngine;

public class OrderShopFunassyiManager : OrderIsland1CharaManager {
}
