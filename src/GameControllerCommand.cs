/*
 * Partial GameController holding map and reward helpers. Most of them are static and reach the
 * running controller through sInstance, so they assume the game scene has set it; IsInGameScene
 * reports that. The helpers place star rocks on random empty coordinates, spawn experience stars
 * and award their experience, roll random rewards (coins, experience, produce, decoration parts)
 * and count unlocked facilities. They also give colour-variant decorations a shared base sprite
 * plus a tint, and compute coin and ruby prices. Most of them read the item master table
 * sInstance.m_ItemList.Param by casting an ItemList value to int, so enum values and table rows
 * must line up. m_CreateStarRockTime is the star-rock timer state shared by the Set/Get/IsFirst
 * helpers.
 */
using UnityEngine;

using System;
using System.Security.Cryptography;

using System.Collections.Generic;

using Ionic.Zlib;

using System.Linq;

using Random = UnityEngine.Random;

public partial class GameController : MonoBehaviour {
    /// <summary>
    /// 空いている座標に星の岩を置く
    /// </summary>
    public List<Vector2Int> SetUpStarRock(List<Vector2Int> emptyCoords, int count, RockstarMasterModel model)
    {
        // Draws count coordinates from emptyCoords without replacement and removes each one from
        // the caller's list, so the caller sees only the coordinates that are still free. count
        // must not exceed emptyCoords.Count: once the pool is empty, Random.Range(0, 0) yields 0
        // and the indexer throws.
        List<Vector2Int> retCoord = new List<Vector2Int>();
        for (int i = 0; i < count; i++)
        {
            // The int overload of Random.Range excludes its maximum, so with 5 coordinates left
            // the index is 0 to 4.
            int coordIndex = Random.Range(0, emptyCoords.Count);
            Vector2Int coord = emptyCoords[coordIndex];
            retCoord.Add(coord);
            // Removing the pick shrinks the pool for the next iteration, which keeps every
            // returned coordinate distinct.
            emptyCoords.RemoveAt(coordIndex);
            //岩の生成
            MapController.sInstance.RemoveMole(coord);
            // The rock is parented under m_StarRockBox, and IsStarRockMax counts that box's
            // children, so this parenting is what makes the new rock count toward the cap.
            GameObject starRockObj = Instantiate(m_RockStar);
            starRockObj.transform.parent = m_StarRockBox.transform;                     // 親をセット
            starRockObj.transform.name = starRockObj.transform.name.Replace("(Clone)", string.Empty);       // (Clone)を消す
            ObjectManager tObjectManager = starRockObj.GetComponent<ObjectManager>();
            // If the prefab lacks ObjectManager or RockManager, that step is skipped. The unique
            // id still advances either way.
            if (tObjectManager != null) {
                tObjectManager.SetOnMap(coord);
            }
            RockManager tRockManager = starRockObj.GetComponent<RockManager>();
            if (tRockManager != null) {
                tRockManager.SetItem(model, m_RockStarUniqueId);
            }
            // Advances once per rock, so each rock placed through this method gets a different id
            // passed to SetItem.
            m_RockStarUniqueId++;
        }
        // The coordinates come back in the order they were drawn, one per rock created.
        return retCoord;

    }

    /// <summary>
    /// 最大数の星に達しているか
    /// </summary>
    public static bool IsStarRockMax()
    {
        // Counts every child of m_StarRockBox. With ROCKSTAR_MAX_COUNT 3, two children give false
        // and three or more give true.
        return (sInstance.ROCKSTAR_MAX_COUNT <= sInstance.m_StarRockBox.transform.childCount);
    }

    /// <summary>
    /// 初回ON：True
    /// </summary>
    public static bool IsFirstStarRockExisting()
    {
        // Zero serves as the marker for a time that was never set. The result stays true until
        // SetStarRockTime stores a nonzero value, and storing 0 again makes it true again.
        return (sInstance.m_CreateStarRockTime == 0);
    }

    /// <summary>
    /// 最初の星の時間を更新
    /// </summary>
    public static void SetStarRockTime(long time)
    {
        // Stores the value as given, with no check. Passing 0 resets the state that
        // IsFirstStarRockExisting reports.
        sInstance.m_CreateStarRockTime = time;
    }

    /// <summary>
    /// Returns the raw stored time; 0 means no time has been stored yet.
    /// </summary>
    public static long GetStarRockTime()
    {
        return sInstance.m_CreateStarRockTime;
    }

    //------------------------------------------------------------
    #region 経験値を与えるために成長きのこを与える
    /// <summary>
    /// 経験値の星
    /// </summary>
    public static void CreateExpStar(GameObject parentObj, ItemList growItem = ItemList.WHEAT)
    {
        // 星１個生成
        var tStar = GameObject.Instantiate(sInstance.m_ExpStar);
        // With a null parent the star sits at the scene root, so a zero local position puts it at
        // the world origin.
        tStar.transform.parent = parentObj != null ? parentObj.transform : null;
        tStar.transform.localPosition = Vector3.zero;

        // Random.Range(0, 4) yields 0 to 3, so one of ExpStar_0 to ExpStar_3 is played; the star
        // prefab's Animation needs all four clips.
        tStar.GetComponent<Animation>().Play("ExpStar_" + UnityEngine.Random.Range(0, 4));
        // The ItemList value is cast to ItemListProperty by its underlying number, so the two
        // enums must share numbering for the grow item to match.
        tStar.GetComponent<ExperienceStar>().m_GrowItem = (ItemListProperty)growItem;
        tStar.GetComponent<ExperienceStar>().m_DestroySelfFlag = true;

        // 親の名前で獲得経験値を決める
        var tFixedExpFlag = false;
        // Experience is awarded right here, when the star is created, through
        // PlayerController.AddExperience.
        var tFixedExp = 0;
        if (parentObj != null)
        {
            // Matches the exact GameObject name, including the "(Clone)" suffix Unity adds to
            // instantiated objects. A parent renamed without it, as SetUpStarRock does for rocks,
            // falls through to the table lookup. Moles and butterflies give 1, crabs 2 and fish 3.
            switch (parentObj.name)
            {
                case "Mole(Clone)":
                case "BigMole(Clone)":
                case "Butterfly(Clone)":
                    tFixedExpFlag = true;
                    tFixedExp = 1;
                    break;
                case "Crab(Clone)":
                case "BigCrab(Clone)":
                    tFixedExpFlag = true;
                    tFixedExp = 2;
                    break;
                case "Fish(Clone)":
                case "BigFish(Clone)":
                    tFixedExpFlag = true;
                    tFixedExp = 3;
                    break;
            }
        }

        // Any other parent, or a null parent, takes the table path below.
        if (tFixedExpFlag)
        {
            PlayerController.AddExperience(tFixedExp);
        }
        else
        {
            // Reads ExperiencePoint from the table row whose index is growItem's int value, for
            // example the WHEAT row under the default argument. There is no bounds check on that
            // index.
            PlayerController.AddExperience(sInstance.m_ItemList.Param[(int)growItem].ExperiencePoint);
        }
    }

    #endregion ==================================================


    /// <summary>
    /// コインの経験値
    /// </summary>
    public static int PresentCoinCount()
    {
        var tExp = 0;
        // The coin amount grows with the player's level.
        var tPlayerLv = PlayerController.GetLevel();

        float tRestrictedValue = Random.value;
        // The amount is level*50 plus the truncated product of level squared and a random value in
        // [0, 1]. At level 10 with a random value of 0.37 that is 500 + (int)(100*0.37) = 537. At
        // level 10 the result ranges from 500 to 600.
        tExp = (tPlayerLv * 50) + (int)(Mathf.Pow(tPlayerLv, 2) * tRestrictedValue);

        return tExp;
    }
    /// <summary>
    /// 経験値の経験値
    /// </summary>
    public static int PresentExpCount()
    {
        var tExp = 0;
        float tRestrictedValue = Random.value;
        // The result is a fixed 100, whatever the random draw or the player's level.
        tExp = 100;

        return tExp;
    }



    /// <summary>
    /// 生産チケットでゲットする産物はプレイヤーレベル値をもとに抽選
    /// </summary>
    public static ItemList PresentProductItem()
    {
        var tItemListResouce = sInstance.m_ItemList;
        ItemListParam.InnerClass[] m_ItemList = tItemListResouce.Param;
        List<ItemList> allProducts = new List<ItemList>();
        // Collects the ObjectName of each row flagged IsUnlockedLevel that is also a barn or silo
        // item.
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            if (m_ItemList[i].IsUnlockedLevel)
            {
                if (m_ItemList[i].IsBarnItem || m_ItemList[i].IsSiloItem)
                {
                    allProducts.Add(m_ItemList[i].ObjectName);
                }
            }
        }

        // The ordering comes from ProductItemCompare. Only the first ten entries after sorting can
        // be drawn, so that comparer decides which products are eligible.
        allProducts.Sort(new ProductItemCompare());
        // With nothing unlocked the pool would be empty, and the draw below would index into an
        // empty list, so WHEAT is used as the only candidate.
        if (allProducts.Count == 0)
        {
            allProducts.Add(ItemList.WHEAT);
        }

        // Picks uniformly among the first Math.Min(10, Count) entries. With 25 products the index
        // is 0 to 9; with 4 products it is 0 to 3.
        var randomIndex = UnityEngine.Random.Range(0, Math.Min(10, allProducts.Count));
        return allProducts[randomIndex];
    }


    /// <summary>
    /// 装飾部品でゲットするものは
    /// </summary>
    public static ItemList PresentDecoPart()
    {
        var tItemListResouce = sInstance.m_ItemList;

        List<ItemList> tDecorationList = new List<ItemList>();
        Dictionary<ItemList, float> weights = new Dictionary<ItemList, float>();
        var tPlayerLevel = PlayerController.GetLevel();
        // Only rows the player has reached (UnLockLevel not above the level) and whose DecoType is
        // ROCKSTAR get an entry, weighted by GachaPercent. Every other row is skipped by the empty
        // branches.
        for (int i = 0; i < tItemListResouce.Param.Length; i++)
        {
            if (tItemListResouce.Param[i].UnLockLevel > tPlayerLevel)
            {
            }
            else if (tItemListResouce.Param[i].DecoType != DecoType.ROCKSTAR)
            {
            }
            else
            {
                // Dictionary.Add throws if two qualifying rows share the same ObjectName.
                weights.Add(tItemListResouce.Param[i].ObjectName, tItemListResouce.Param[i].GachaPercent);
            }
        }
        // With no qualifying row, PINKTILE gets weight 100. Since the draw is at most 1, that
        // makes it the certain result.
        if (weights.Count == 0) {
            weights.Add(ItemList.PINKTILE, 100f);
        }

        var item = ItemList.NONE;
        // Random.value lies in [0, 1], so GachaPercent values are compared on that scale.
        var pos = Random.value;
        var current = 0.0f;


        item = ItemList.NONE;
        // A cumulative walk in the dictionary's enumeration order: the first entry whose running
        // total exceeds pos wins. With A at 0.3 and B at 0.7, pos 0.5 skips A (0.3) and picks B
        // (1.0).
        foreach (var pair in weights.Select(c => c)) {
            current += pair.Value;
            if (pos < current) {
                item = pair.Key;
                break;
            }
        }
        // Reached when the weights add up to no more than pos. For example, with weights summing
        // to 0.8 and pos 0.9 nothing is picked, and PINKTILE is returned instead.
        if (item == ItemList.NONE) {
            item = ItemList.PINKTILE;
        }
        return item;
    }


    /// <summary>
    /// 解放している農園の数
    /// フィールドは含まない
    /// </summary>
    public static int HarvestActiveCount()
    {
        var activeCount = 0;
        var tPlayerLevel = PlayerController.GetLevel();
        var tItemListResouce = sInstance.m_ItemList;
        // Counts table rows that pass three checks: unlocked by player level, ShopType NONE, and
        // FunctionType reported unlocked by FunctionController. The result is a count of rows, not
        // of placed objects.
        foreach (var param in tItemListResouce.Param)
        {
            if (param.UnLockLevel <= tPlayerLevel)
            {
                if (param.ShopType == ShopType.NONE)
                {
                    if (FunctionController.I.IsFunctionUnlocked(param.FunctionType))
                    {
                        activeCount++;
                    }
                }
            }
        }

        return activeCount;
    }


    /// <summary>
    /// フラワーベット
    /// </summary>
    public static int GetActiveFlowerBedCount()
    {
        var activeCount = 0;
        var playerLevel = PlayerController.GetLevel();
        var tItemListResouce = sInstance.m_ItemList;

        // Counts rows the player's level has reached whose ShopType is FLOWERSEED. Unlike
        // HarvestActiveCount, there is no function-unlock check.
        for (int i = 0; i < tItemListResouce.Param.Length; i++)
        {
            if (tItemListResouce.Param[i].UnLockLevel > playerLevel)
            {
                continue;
            }
            if (tItemListResouce.Param[i].ShopType != ShopType.FLOWERSEED)
            {
                continue;
            }

            activeCount++;
            continue;
        }


        return activeCount;
    }


    /// <summary>
    /// 回転しないオブジェクトのリスト
    /// </summary>
    public static List<ItemList> NotTurnObjectList()
    {
        // A new list is built on each call, so a caller can modify it without affecting other
        // callers.
        var tList = new List<ItemList>();

        tList.Add(ItemList.WOODFENCE);
        tList.Add(ItemList.HEDGE);
        tList.Add(ItemList.SMALLHEDGE);


        return tList;
    }

    /// <summary>
    /// Runs in two stages. If move mode is on with a pending purchase, both purchase flags are
    /// cleared. Then any object still being moved is settled: it goes back to m_OldCoord when that
    /// holds a coordinate other than Vector2Int.minValue, and otherwise it is destroyed and move
    /// mode is torn down.
    /// </summary>
    private static void SavePrepare()
    {
        // 移動モードかつ、課金の準備フラグが立っていたらリセットする
        if (TouchController.GetMovingModeFlag() == true
                && TouchController.sInstance.GetPurchaseFlag() == true)

        {
            // 課金の準備フラグをリセット
            TouchController.sInstance.SetPurchaseFlag(false);
            // The ruby purchase flag is cleared together with the instance purchase flag, so
            // neither stays set on its own.
            TouchController.SetRubyRubyPurchaseFlag(false);
        }

        // 移動中のオブジェクトがあった場合の対応：課金かをを行うと預けられてしまう対応。
        if (ObjectManager.m_MovingObject != null) {
            if (ObjectManager.m_MovingObject.m_OldCoord != Vector2Int.minValue) {
                // A moved object with a recorded old coordinate is handed back to that position
                // rather than destroyed.
                TouchController.sInstance.ReturnOldPosithin(ObjectManager.m_MovingObject);
            } else {
                // Teardown order: destroy the object, close the move assist, clear the moving
                // object, then clear the move-mode flag.
                ObjectManager.m_MovingObject.Destroy();
                TouchController.sInstance.CloseObjectMoveAssist();

                TouchController.sInstance.SetMovingObject(null);
                TouchController.SetMovingModeFlag(false);
            }
        }

    }

    /// <summary>
    /// Unlike the price lookups, this checks the index first: an item outside the table returns 0
    /// instead of throwing.
    /// </summary>
    public static int GetDiamondSide(ItemList item) {
        var tItemListResouce = sInstance.m_ItemList;
        ItemListParam.InnerClass[] m_ItemList = tItemListResouce.Param;

        int itemIndex = (int)item;
        if (itemIndex < 0 || m_ItemList.Length <= itemIndex) {
            return 0;
        }
        return m_ItemList[itemIndex].DiamondSide;
    }

    public static int GetSidesLength(ItemList item) {
        int diamondSide = GetDiamondSide(item);
        int sidesLength = 1;
        // The empty-bodied loop finds the smallest n of at least 1 with n*n >= diamondSide, which
        // is the rounded-up square root. A side of 0 or 1 gives 1, 4 gives 2, and 5 or 9 gives 3.
        for (; sidesLength * sidesLength < diamondSide; sidesLength++) ;
        return sidesLength;
    }

    //カラバリのアイテムの見た目を作る
    public static void ColorVariationDeco(ItemList item, exSprite sprite) {
        // Works in two passes. This switch points a variant at its family's shared base sprite,
        // and the switch further down sets the tint. Items in neither switch keep their sprite and
        // colour. Some items appear only in the second switch and get a tint only, such as
        // WHITEBENCH, MOSAICTILE1 and JAPANESETILE. Others appear only in the first and keep their
        // existing colour, such as the STUFFEDNYANKO and SNOOPYSNOWMAN variants.
        switch (item) {
            //ダイヤモンド素材の置き換え、基本1種類でベース作る最初から置いてあるアイテムは直しませんDecoobject
            //---暫定的な色置き換え---
            case ItemList.WHITESTOOL: //白
            case ItemList.BLACKSTOOL:
            case ItemList.BROWNSTOOL:
            case ItemList.REDSTOOL:
            case ItemList.YELLOWSTOOL:
            case ItemList.BLUESTOOL:
                // For example, REDSTOOL takes the WHITESTOOL sprite here and the RED tint below.
                SpriteUtility.SetItemSprite(sprite, ItemList.WHITESTOOL, ItemMaterialType.Default);
                break;

            case ItemList.WHITETILE: //白
            case ItemList.PINKTILE:
            case ItemList.SAKURATILE:
            case ItemList.REDTILE:
            case ItemList.BROWNTILE:
            case ItemList.YELLOWTILE:
            case ItemList.ORANGETILE:
            case ItemList.BLUETILE:
            case ItemList.PURPLETILE:
            case ItemList.LIGHTBLUETILE:
            case ItemList.MINTTILE:
                SpriteUtility.SetItemSprite(sprite, ItemList.WHITETILE, ItemMaterialType.Default);
                break;

            //ファミリーコレクション
            case ItemList.BLACKBENCH:
            case ItemList.BROWNBENCH:
            case ItemList.REDBENCH:
            case ItemList.YELLOWBENCH:
            case ItemList.BLUEBENCH:
                SpriteUtility.SetItemSprite(sprite, ItemList.WHITEBENCH, ItemMaterialType.Default);
                break;
            case ItemList.CHAIRBLACK:
            case ItemList.CHAIRBROWN:
            case ItemList.CHAIRRED:
            case ItemList.CHAIRYELLOW:
            case ItemList.CHAIRBLUE:
                SpriteUtility.SetItemSprite(sprite, ItemList.CHAIRWHITE, ItemMaterialType.Default);
                break;
            case ItemList.PINWHEELYELLOW: //黄色
            case ItemList.PINWHEELORANGE:
            case ItemList.PINWHEELRED:
            case ItemList.PINWHEELPINK:
            case ItemList.PINWHEELLIGHTPINK:
            case ItemList.PINWHEELPURPLE:
            case ItemList.PINWHEELBLUE:
            case ItemList.PINWHEELLIGHTBLUE:
            case ItemList.PINWHEELGREEN:
            case ItemList.PINWHEELWHITE:
                SpriteUtility.SetItemSprite(sprite, ItemList.PINWHEELYELLOW, ItemMaterialType.Default);
                break;
            case ItemList.TABLEWHITE: //白
            case ItemList.TABLEDARKBROWN:
            case ItemList.TABLEBROWN:
            case ItemList.TABLERED:
            case ItemList.TABLEYELLOW:
            case ItemList.TABLELIGHTBLUE:
                // The table family's base sprite is TABLEBROWN, so TABLEWHITE is drawn as the
                // brown sprite tinted with the WHITETILE colour.
                SpriteUtility.SetItemSprite(sprite, ItemList.TABLEBROWN, ItemMaterialType.Default);
                break;
            case ItemList.PARKFENCEPINK: //ピンク
            case ItemList.PARKFENCERED:
            case ItemList.PARKFENCEPURPLE:
            case ItemList.PARKFENCEBLUE:
            case ItemList.PARKFENCEGREEN:
            case ItemList.PARKFENCEWHITE:
                SpriteUtility.SetItemSprite(sprite, ItemList.PARKFENCEPINK, ItemMaterialType.Default);
                break;
            case ItemList.HEARTFENCE: //白
            case ItemList.HEARTFENCEHOTPINK:
            case ItemList.HEARTFENCEDEEPPINK:
            case ItemList.HEARTFENCEORANGE:
            case ItemList.HEARTFENCEBROWN:
            case ItemList.HEARTFENCEDARKBROWN:
                SpriteUtility.SetItemSprite(sprite, ItemList.HEARTFENCE, ItemMaterialType.Default);
                break;
            case ItemList.SNOOPYSNOWMANBLUE:
            case ItemList.SNOOPYSNOWMANPURPLE:
                // The snowman variants only swap to the pink snowman sprite; the second switch
                // gives them no tint.
                SpriteUtility.SetItemSprite(sprite, ItemList.SNOOPYSNOWMANPINK, ItemMaterialType.Default);
                break;

            //---通常のカラーバンバン追加---
            //フェンス
            case ItemList.PINKFENCE:
            case ItemList.BLACKFENCE:
            case ItemList.BROWNFENCE:
            case ItemList.YELLOWFENCE:
            case ItemList.REDFENCE:
            case ItemList.BLUEFENCE:
            case ItemList.PURPLEFENCE:
            case ItemList.DARKBLUEFENCE:
            case ItemList.GREENFENCE:
            case ItemList.ORANGEFENCE:
                // Coloured wood fences all reuse the WOODFENCE sprite, and the tint below supplies
                // the colour.
                SpriteUtility.SetItemSprite(sprite, ItemList.WOODFENCE, ItemMaterialType.Default);
                break;

            case ItemList.IRONFENCEPINK:
            case ItemList.IRONFENCEBLACK:
                // IRONFENCEWHITE itself has no case in either switch, so it keeps its own sprite
                // and colour.
                SpriteUtility.SetItemSprite(sprite, ItemList.IRONFENCEWHITE, ItemMaterialType.Default);
                break;

            case ItemList.GOTHICFENCEWHITE://白        
            case ItemList.GOTHICFENCEPINK:
            case ItemList.GOTHICFENCEBROWN:
            case ItemList.GOTHICFENCEDDARKBROWN:
                SpriteUtility.SetItemSprite(sprite, ItemList.GOTHICFENCEWHITE, ItemMaterialType.Default);
                break;

            case ItemList.MOSAICTILE2:
            case ItemList.MOSAICTILE3:
            case ItemList.MOSAICTILE4:
            case ItemList.MOSAICTILE5:
            case ItemList.MOSAICTILE6:
            case ItemList.MOSAICTILE7:
                SpriteUtility.SetItemSprite(sprite, ItemList.MOSAICTILE1, ItemMaterialType.Default);
                break;

            case ItemList.STUFFEDNYANKOPINK:
            case ItemList.STUFFEDNYANKOBLUE:
            case ItemList.STUFFEDNYANKOPURPLE:
                SpriteUtility.SetItemSprite(sprite, ItemList.STUFFEDNYANKORED, ItemMaterialType.Default);
                break;

            case ItemList.TIRERED:
            case ItemList.TIREYELLOW:
            case ItemList.TIREBLUE:
            case ItemList.TIREPINK:
                // The tire family's base is TIREPINK, which maps onto itself; TIREPINK is tinted
                // with TIRECOLOR[0] below.
                SpriteUtility.SetItemSprite(sprite, ItemList.TIREPINK, ItemMaterialType.Default);
                break;

            case ItemList.JAPANESETILEGRAY:
            case ItemList.JAPANESETILEBEIGE:
            case ItemList.JAPANESETILEGREEN:
                SpriteUtility.SetItemSprite(sprite, ItemList.JAPANESETILE, ItemMaterialType.Default);
                break;

            case ItemList.BALLTOSSGAMERED:
            case ItemList.BALLTOSSGAMEYELLOW:
            case ItemList.BALLTOSSGAMEBLUE:
                SpriteUtility.SetItemSprite(sprite, ItemList.BALLTOSSGAMEWHITE, ItemMaterialType.Default);
                break;

            case ItemList.WHITETILE2:
            case ItemList.BLACKTILE:
                // These tiles reuse the WHITETILE sprite and get WHITETILE and BLACK tints
                // respectively.
                SpriteUtility.SetItemSprite(sprite, ItemList.WHITETILE, ItemMaterialType.Default);
                break;
        }


        // Second pass: sets sprite.color for each variant from colour fields on sInstance, which
        // must be assigned on the running controller.
        switch (item) {
            //ダイヤモンド素材の置き換え、基本1種類でベース作る
            case ItemList.WHITESTOOL: //白
                sprite.color = sInstance.WHITETILE;
                break;
            case ItemList.BLACKSTOOL://黒
                sprite.color = sInstance.BLACK;
                break;
            case ItemList.BROWNSTOOL://茶
                sprite.color = sInstance.BROWN;
                break;
            case ItemList.REDSTOOL://赤
                sprite.color = sInstance.RED;
                break;
            case ItemList.YELLOWSTOOL://黄色
                sprite.color = sInstance.YELLOW;
                break;
            case ItemList.BLUESTOOL://青
                sprite.color = sInstance.BLUE;
                break;
            case ItemList.BLACKFENCE://黒
                sprite.color = sInstance.BLACK;
                break;
            case ItemList.BROWNFENCE://茶
                sprite.color = sInstance.BROWN;
                break;
            case ItemList.REDFENCE://赤
                sprite.color = sInstance.RED;
                break;
            case ItemList.YELLOWFENCE://黄色
                sprite.color = sInstance.YELLOW;
                break;
            case ItemList.BLUEFENCE://青
                sprite.color = sInstance.BLUE;
                break;
            case ItemList.WHITETILE://白
                sprite.color = sInstance.WHITETILE;
                break;
            case ItemList.PINKTILE://ピンク
                sprite.color = sInstance.PINKTILE;
                break;
            case ItemList.SAKURATILE://薄ピンク
                sprite.color = sInstance.SAKURATILE;
                break;
            case ItemList.REDTILE://赤
                sprite.color = sInstance.REDTILE;
                break;
            case ItemList.BROWNTILE://茶
                sprite.color = sInstance.BROWNTILE;
                break;
            case ItemList.YELLOWTILE://黄色
                sprite.color = sInstance.YELLOWTILE;
                break;
            case ItemList.ORANGETILE:
                sprite.color = sInstance.ORANGETILE;
                break;
            case ItemList.BLUETILE://青
                sprite.color = sInstance.BLUETILE;
                break;
            case ItemList.PURPLETILE:
                sprite.color = sInstance.PURPLETILE;
                break;
            case ItemList.LIGHTBLUETILE:
                sprite.color = sInstance.LIGHTBLUETILE;
                break;
            case ItemList.MINTTILE:
                sprite.color = sInstance.MINTTILE;
                break;


            //ファミリーコレクションファミリーコレクション
            //ベンチ
            case ItemList.WHITEBENCH://白
                sprite.color = sInstance.WHITETILE;
                break;
            case ItemList.BLACKBENCH://黒
                sprite.color = sInstance.BLACK;
                break;
            case ItemList.BROWNBENCH://茶
                sprite.color = sInstance.BROWN;
                break;
            case ItemList.REDBENCH://赤
                sprite.color = sInstance.RED;
                break;
            case ItemList.YELLOWBENCH://黄色
                sprite.color = sInstance.YELLOW;
                break;
            case ItemList.BLUEBENCH://青
                sprite.color = sInstance.BLUE;
                break;
            //いす
            case ItemList.CHAIRBLACK://黒
                sprite.color = sInstance.BLACK;
                break;
            case ItemList.CHAIRBROWN://茶
                sprite.color = sInstance.BROWN;
                break;
            case ItemList.CHAIRRED://赤
                sprite.color = sInstance.RED;
                break;
            case ItemList.CHAIRYELLOW://黄色
                sprite.color = sInstance.YELLOW;
                break;
            case ItemList.CHAIRBLUE://青
                sprite.color = sInstance.BLUE;
                break;
            //風車
            case ItemList.PINWHEELYELLOW:
                // The pinwheel cases index PINWHEELCOLOR from 0 to 9, so the array needs at least
                // ten entries or these lines throw.
                sprite.color = sInstance.PINWHEELCOLOR[0];
                break;
            case ItemList.PINWHEELORANGE:
                sprite.color = sInstance.PINWHEELCOLOR[1];
                break;
            case ItemList.PINWHEELRED:
                sprite.color = sInstance.PINWHEELCOLOR[2];
                break;
            case ItemList.PINWHEELPINK:
                sprite.color = sInstance.PINWHEELCOLOR[3];
                break;
            case ItemList.PINWHEELLIGHTPINK:
                sprite.color = sInstance.PINWHEELCOLOR[4];
                break;
            case ItemList.PINWHEELPURPLE:
                sprite.color = sInstance.PINWHEELCOLOR[5];
                break;
            case ItemList.PINWHEELBLUE:
                sprite.color = sInstance.PINWHEELCOLOR[6];
                break;
            case ItemList.PINWHEELLIGHTBLUE:
                sprite.color = sInstance.PINWHEELCOLOR[7];
                break;
            case ItemList.PINWHEELGREEN:
                sprite.color = sInstance.PINWHEELCOLOR[8];
                break;
            case ItemList.PINWHEELWHITE:
                sprite.color = sInstance.PINWHEELCOLOR[9];
                break;
            //テーブル
            case ItemList.TABLEWHITE://白
                sprite.color = sInstance.WHITETILE;
                break;
            case ItemList.TABLEDARKBROWN://黒
                sprite.color = sInstance.BLACK;
                break;
            case ItemList.TABLEBROWN://茶
                sprite.color = sInstance.BROWN;
                break;
            case ItemList.TABLERED://赤
                sprite.color = sInstance.RED;
                break;
            case ItemList.TABLEYELLOW://黄色
                sprite.color = sInstance.YELLOW;
                break;
            case ItemList.TABLELIGHTBLUE:
                // TABLELIGHTBLUE uses the shared BLUE colour; no separate light-blue field is
                // used.
                sprite.color = sInstance.BLUE;
                break;
            //柵
            case ItemList.GOTHICFENCEWHITE://白
                // GOTHICFENCECOLOR needs four entries, PARKFENCECOLOR six, BALLTOSSGAMECOLOR four
                // and HEARTFENCECOLOR six, matching the indices below.
                sprite.color = sInstance.GOTHICFENCECOLOR[0];
                break;
            case ItemList.GOTHICFENCEPINK:
                sprite.color = sInstance.GOTHICFENCECOLOR[1];
                break;
            case ItemList.GOTHICFENCEBROWN:
                sprite.color = sInstance.GOTHICFENCECOLOR[2];
                break;
            case ItemList.GOTHICFENCEDDARKBROWN:
                sprite.color = sInstance.GOTHICFENCECOLOR[3];
                break;
            case ItemList.PARKFENCEPINK:
                sprite.color = sInstance.PARKFENCECOLOR[0];
                break;
            case ItemList.PARKFENCERED:
                sprite.color = sInstance.PARKFENCECOLOR[1];
                break;
            case ItemList.PARKFENCEPURPLE:
                sprite.color = sInstance.PARKFENCECOLOR[2];
                break;
            case ItemList.PARKFENCEBLUE:
                sprite.color = sInstance.PARKFENCECOLOR[3];
                break;
            case ItemList.PARKFENCEGREEN:
                sprite.color = sInstance.PARKFENCECOLOR[4];
                break;
            case ItemList.PARKFENCEWHITE:
                sprite.color = sInstance.PARKFENCECOLOR[5];
                break;

            case ItemList.BALLTOSSGAMEWHITE:
                sprite.color = sInstance.BALLTOSSGAMECOLOR[0];
                break;
            case ItemList.BALLTOSSGAMERED:
                sprite.color = sInstance.BALLTOSSGAMECOLOR[1];
                break;
            case ItemList.BALLTOSSGAMEYELLOW:
                sprite.color = sInstance.BALLTOSSGAMECOLOR[2];
                break;
            case ItemList.BALLTOSSGAMEBLUE:
                sprite.color = sInstance.BALLTOSSGAMECOLOR[3];
                break;
            case ItemList.HEARTFENCE:
                sprite.color = sInstance.HEARTFENCECOLOR[0];
                break;
            case ItemList.HEARTFENCEHOTPINK:
                sprite.color = sInstance.HEARTFENCECOLOR[1];
                break;
            case ItemList.HEARTFENCEDEEPPINK:
                sprite.color = sInstance.HEARTFENCECOLOR[2];
                break;
            case ItemList.HEARTFENCEORANGE:
                sprite.color = sInstance.HEARTFENCECOLOR[3];
                break;
            case ItemList.HEARTFENCEBROWN:
                sprite.color = sInstance.HEARTFENCECOLOR[4];
                break;
            case ItemList.HEARTFENCEDARKBROWN:
                sprite.color = sInstance.HEARTFENCECOLOR[5];
                break;

            case ItemList.IRONFENCEBLACK:
                // The black iron fence uses BLACK2, while the other black variants use BLACK.
                sprite.color = sInstance.BLACK2;
                break;
            case ItemList.IRONFENCEPINK:
            // IRONFENCEPINK and PINKFENCE share the PINK colour.
            case ItemList.PINKFENCE:
                sprite.color = sInstance.PINK;
                break;
            case ItemList.PURPLEFENCE:
                sprite.color = sInstance.PURPLE;
                break;
            case ItemList.DARKBLUEFENCE:
                sprite.color = sInstance.DARKBLUE;
                break;
            case ItemList.GREENFENCE:
                sprite.color = sInstance.GREEN;
                break;
            case ItemList.ORANGEFENCE:
                sprite.color = sInstance.ORANGEFENCE;
                break;

            case ItemList.MOSAICTILE1:
                // MOSAICTILE needs seven entries: tile N uses index N-1.
                sprite.color = sInstance.MOSAICTILE[0];
                break;
            case ItemList.MOSAICTILE2:
                sprite.color = sInstance.MOSAICTILE[1];
                break;
            case ItemList.MOSAICTILE3:
                sprite.color = sInstance.MOSAICTILE[2];
                break;
            case ItemList.MOSAICTILE4:
                sprite.color = sInstance.MOSAICTILE[3];
                break;
            case ItemList.MOSAICTILE5:
                sprite.color = sInstance.MOSAICTILE[4];
                break;
            case ItemList.MOSAICTILE6:
                sprite.color = sInstance.MOSAICTILE[5];
                break;
            case ItemList.MOSAICTILE7:
                sprite.color = sInstance.MOSAICTILE[6];
                break;

            case ItemList.TIRERED:
                // TIRECOLOR is indexed red 1, yellow 2, blue 3 and pink 0, so pink, the base
                // sprite, is the first entry.
                sprite.color = sInstance.TIRECOLOR[1];
                break;
            case ItemList.TIREYELLOW:
                sprite.color = sInstance.TIRECOLOR[2];
                break;
            case ItemList.TIREBLUE:
                sprite.color = sInstance.TIRECOLOR[3];
                break;
            case ItemList.TIREPINK:
                sprite.color = sInstance.TIRECOLOR[0];
                break;

            case ItemList.JAPANESETILE:
                // JAPANESETILE needs four entries, and the plain JAPANESETILE takes the last one,
                // index 3.
                sprite.color = sInstance.JAPANESETILE[3];
                break;
            case ItemList.JAPANESETILEBEIGE:
                sprite.color = sInstance.JAPANESETILE[0];
                break;
            case ItemList.JAPANESETILEGREEN:
                sprite.color = sInstance.JAPANESETILE[1];
                break;
            case ItemList.JAPANESETILEGRAY:
                sprite.color = sInstance.JAPANESETILE[2];
                break;

            case ItemList.WHITETILE2://白
                sprite.color = sInstance.WHITETILE;
                break;
            case ItemList.BLACKTILE://黒
                sprite.color = sInstance.BLACK;
                break;
        }
    }

    /// <summary>
    /// 通常のタッチかどうか
    /// </summary>
    public bool IsTouchFree() {
        // True only when no touch is in progress, touches are enabled, and no dialog panel is in
        // front.
        return TouchController.GetTouchingFlag() == false
                && TouchController.m_TouchableFlag == true
                && DialogManager.I.ForefrontPanel == null;
    }
    /// <summary>
    /// ゲームシーンに
    /// </summary>
    public static bool IsInGameScene() {
        // The static helpers in this class dereference sInstance, so a false result means they
        // cannot be called.
        if (sInstance != null) return true; else return false;
    }

    /// <summary>
    /// コインでの購入時の値段
    /// </summary>
    public static int GetCoinPrice(ItemList item)
    {
        var tItemListResouce = sInstance.m_ItemList;
        // Indexes the table by the enum's int value with no bounds check; an item outside the
        // table throws here.
        ItemListParam.InnerClass tItemListParam = tItemListResouce.Param[(int)item];

        int price = tItemListParam.BuyMoney;

        // Until ForceDispositionManager.IsEnded becomes true, FIELD costs four times BuyMoney: 50
        // becomes 200. After that, FIELD matches none of the branches and keeps BuyMoney.
        if ((!ForceDispositionManager.IsEnded) && item == ItemList.FIELD) {
            price *= 4;
        }
        else if (item == ItemList.CHICKEN 
             ||  item == ItemList.BEE
             ||  item == ItemList.COW
             ||  item == ItemList.PIG)
        {
            // For these items the helper's result replaces BuyMoney entirely.
            price = GetAnimalCoinPrice(item);
        }
        else if (item == ItemList.CHICKENCOOP
              || item == ItemList.APIARY
              || item == ItemList.COWPASTURE
              || item == ItemList.PIGPEN)
        {
            price = GetAnimalShedCoinPrice(item);
       }
        else if (item == ItemList.NYANKO)
        {
            price = NyankoPrice();
        }
        else if (item == ItemList.EXTENDSHOP)
        {
            price = ShopPrice();
        }
        else if (item == ItemList.CRUISESHIP_EXTEND) {
            price = CruiseShipCoinPrice();
        }
        return price;
    }
    //アニマルズの値段確定後の値段
    public static int GetCoinPriceAfterFixed(ItemList item)
    {
        // Mirrors GetCoinPrice except that the animal and shed helpers get -1 as an extra
        // argument, where GetCoinPrice uses their defaults. Changes to one method's branches need
        // matching changes in the other.
        var tItemListResouce = sInstance.m_ItemList;
        ItemListParam.InnerClass tItemListParam = tItemListResouce.Param[(int)item];

        int price = tItemListParam.BuyMoney;

        if ((!ForceDispositionManager.IsEnded) && item == ItemList.FIELD) {
            price *= 4;
        } else if (item == ItemList.CHICKEN || item == ItemList.BEE || item == ItemList.COW || item == ItemList.PIG) {
            price = GetAnimalCoinPrice(item, -1);
        } else if (item == ItemList.CHICKENCOOP || item == ItemList.APIARY || item == ItemList.COWPASTURE || item == ItemList.PIGPEN) {
            price = GetAnimalShedCoinPrice(item, -1);
        }
        else if (item == ItemList.NYANKO)
        {
            price = NyankoPrice();
        }
        else if (item == ItemList.EXTENDSHOP)
        {
            price = ShopPrice();
        }
        else if (item == ItemList.CRUISESHIP_EXTEND) {
            price = CruiseShipCoinPrice();
        }
        return price;
    }



    /// <summary>
    /// ルビーでの購入時の値段
    /// </summary>
    public static int GetRubyPrice(ItemList item)
    {
        var tItemListResouce = sInstance.m_ItemList;
        ItemListParam.InnerClass tItemListParam = tItemListResouce.Param[(int)item];

        // Only animals and their sheds override the table's Ruby value. FIELD, NYANKO, EXTENDSHOP
        // and CRUISESHIP_EXTEND keep their Ruby value here, unlike the coin price.
        int price = tItemListParam.Ruby;

        if (item == ItemList.CHICKEN
         || item == ItemList.BEE
         || item == ItemList.COW
         || item == ItemList.PIG)
        {
            price = GetAnimalRubyPrice(item);
        }
        else if (item == ItemList.CHICKENCOOP
              || item == ItemList.APIARY
              || item == ItemList.COWPASTURE
              || item == ItemList.PIGPEN)
        {
            price = GetAnimalShedRubyPrice(item);
        }


        return price;

    }
}
