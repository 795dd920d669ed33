using UnityEngine;

/// <summary>
/// ムックマネージャークラスです。
/// How To Use:
/// <![CDATA[
/// OrderShopMukkuManager.I.xxx()
/// ]]>
/// </summary>
public class OrderShopMukkuManager : OrderIsland1CharaManager {
}
