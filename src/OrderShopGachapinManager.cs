using UnityEngine;

/// <summary>
/// ガチャピンマネージャークラスです。
/// How To Use:
/// <![CDATA[
/// OrderShopGachapinManager.I.xxx()
/// ]]>
/// </summary>
public class OrderShopGachapinManager : OrderIsland1CharaManager {
}
