/*
 * Places items into the game world after a purchase or a re-placement, and runs the timed
 * celebration sequences that follow shop, cat shop and cruise ship extensions and event customers.
 * ItemPurchase and ItemReposit each instantiate a prefab found by the item's enum name, choose a
 * parent container from the item kind or its components, and give its ObjectManager a grid
 * coordinate (near the camera when none is passed). Each then registers the object in m_FieldList
 * and, in ItemPurchase always and in ItemReposit by default, hands it to TouchController for
 * placement. The extension methods set flags or disable touch, then start coroutines that move the
 * camera, play drumroll and particles over fixed waits, and clear the flags and re-enable touch at
 * the end. ActivateAnimal picks an animal building, moves the camera to it and activates it once
 * the camera move has finished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class GameController : MonoBehaviour
{
    //===================================================================================
    public List<KeyValuePair<string, GameObject>> GetItemPrefabList()
    {
        // Builds a new list from the pairs in m_ItemPrefabs, so callers can add or remove entries
        // without changing the controller's own collection; the GameObject references are shared.
        var prefabs = new List<KeyValuePair<string, GameObject>>();
        foreach (var prefab in m_ItemPrefabs)
        {
            prefabs.Add(prefab);
        }

        return prefabs;
    }

    public ObjectManager ItemPurchase(ItemList item, bool ruby = false, bool hasTurned = false)
    {
        // Vector2Int.minValue means that no coordinate was given, so the overload below picks the
        // grid point nearest the camera.
        return ItemPurchase(item, ruby, hasTurned, Vector2Int.minValue);
    }
    public ObjectManager ItemPurchase(ItemList item, bool ruby, bool hasTurned, Vector2Int initCoord)
    {
        var itemName = item.ToString();
        // Set once a prefab is found; nothing after it reads the value.
        bool flag = false;

        // Counts the extra FIELD copies made during forced placement; it stops the repeat below
        // after three.
        int interCount = 0;

        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.FIELD));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.FLOWERBED));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.CHICKENCOOP));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.APIARY));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.COWPASTURE));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.PIGPEN));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.BANANATREE));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.APPLETREE));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.CACAOTREE));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.COCONUTTREE));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.ALMONDTREE));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.FIELD));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.PEARTREE));
        GetItemPrefab(ItemNameCache.ToStringCache(ItemList.ALMONDTREE));

        var tem = GetItemPrefabList();

        // The prefab lookup does not depend on j, so the list only bounds the number of tries; if
        // the item has no prefab, every pass fails and the error below is logged.
        for (var j = 0; j < tem.Count; j++)
        {
            var itemPrefab = GetItemPrefab(itemName);
            if (itemPrefab != null)
            {
                flag = true;

                Debug.Log("m_ItemPrefabs:" + itemPrefab);
                // Instantiate names the copy "<prefab>(Clone)"; removing the suffix keeps the name
                // equal to the enum name, which ItemReposit checks for "FIELD".
                var obj = Instantiate(itemPrefab);
                obj.transform.name = obj.transform.name.Replace("(Clone)", string.Empty);
                var connect = obj.GetComponent<DecoPartConnect>();
                var tile = obj.GetComponent<DecoPartTile>();

                // Param is indexed by the enum's integer value, so the item table rows must follow
                // the ItemList order.
                var shopType = m_ItemList.Param[(int)item].ShopType;
                var decoType = m_ItemList.Param[(int)item].DecoType;

                if (item == ItemList.FIELD)
                {
                    // 新しく生えた畑のフィールド情報の初期化
                    var field = obj.GetComponent<FieldManager>();
                    if (field != null)
                    {
                        field.m_State = FieldManager.FieldState.NONE;
                        // The id is read before the field is parented, so it equals the number of
                        // fields already present: with three fields in m_FieldBox, the new one
                        // gets id 3 and becomes the fourth child.
                        field.m_FieldId = m_FieldBox.transform.childCount;
                        field.m_GrowItem = ItemList.NONE;
                    }
                    obj.transform.parent = m_FieldBox.transform;
                }
                else if (item == ItemList.FLOWERBED)
                {
                    // 新しく生えた畑のフィールド情報の初期化
                    var field = obj.GetComponent<FlowerBedManager>();
                    if (field != null)
                    {
                        field.m_GrowState = FlowerBedManager.GrowState.NONE;
                        // Same rule as the fields: the id is the flower bed count before this one
                        // is added.
                        field.m_FieldId = m_FlowerBedBox.transform.childCount;
                        field.m_GrowItem = ItemList.NONE;
                    }
                    obj.transform.parent = m_FlowerBedBox.transform;
                }
                else if (item == ItemList.CHICKENCOOP)
                {
                    var field = obj.GetComponent<DomesticAnimalManager>();
                    if (field != null)
                    {
                        // The proper id is the number of coops already present; ActivateAnimal
                        // later compares it with the child count of this box.
                        field.m_DomesticAnimalProperId = m_ChickenCoopBox.transform.childCount;
                        field.transform.parent = m_ChickenCoopBox.transform;
                    }
                }
                else if (item == ItemList.APIARY)
                {
                    var field = obj.GetComponent<DomesticAnimalManager>();
                    if (field != null)
                    {
                        field.m_DomesticAnimalProperId = m_ApiaryBox.transform.childCount;
                        field.transform.parent = m_ApiaryBox.transform;
                    }
                }
                else if (item == ItemList.COWPASTURE)
                {
                    var field = obj.GetComponent<DomesticAnimalManager>();
                    if (field != null)
                    {
                        field.m_DomesticAnimalProperId = m_CowPastureBox.transform.childCount;
                        field.transform.parent = m_CowPastureBox.transform;
                    }
                }
                else if (item == ItemList.PIGPEN)
                {
                    var field = obj.GetComponent<DomesticAnimalManager>();
                    if (field != null)
                    {
                        field.m_DomesticAnimalProperId = m_PigPenBox.transform.childCount;
                        field.transform.parent = m_PigPenBox.transform;
                    }
                }
                else if (item == ItemList.BANANATREE ||
                     item == ItemList.APPLETREE || 
                       item == ItemList.CACAOTREE || 
                     item == ItemList.COCONUTTREE || 
                       item == ItemList.PEARTREE || 
                     item == ItemList.ALMONDTREE)
                {
                    // All six valuable tree kinds share one container, and FieldManager-style
                    // setup is not done for them.
                    obj.transform.parent = m_ValuableTreeBox.transform;
                }
                else if (connect != null)
                {
                    // Connecting parts go under m_ConnectDecoPart by default; road objects are
                    // moved under m_UnderConnectDecoPart, and parts that are also tiles go to
                    // m_TileBox.
                    obj.transform.parent = m_ConnectDecoPart.transform;
                    if (MapController.sInstance.IsRoadObject(item) == true)
                    {
                        obj.transform.parent = m_UnderConnectDecoPart.transform;
                    }
                    else if (tile != null)
                    {
                        obj.transform.parent = m_TileBox.transform;
                    }
                }
                else if (tile != null)
                {
                    // Plain tiles with no connect component share the tile box with connecting
                    // tiles.
                    obj.transform.parent = m_TileBox.transform;
                }
                else if (decoType == DecoType.CATSHOP)
                {
                    obj.transform.parent = m_CatShopBox.transform;
                }
                else if (shopType == ShopType.BUILDING)
                {
                    // A building is parented by the first component it has, in this order:
                    // processing facility, amusement building, flower dictionary; with none of
                    // them, no parent is set here.
                    ProcessingFacilityManager bld = obj.GetComponent<ProcessingFacilityManager>();
                    var amuse = obj.GetComponent<AmuseBuildingManager>();
                    var flower = obj.GetComponent<FlowerDictionary>();

                    if (bld != null)
                    {
                        // Purchase setup runs before the facility is moved into m_FacilityBox.
                        bld.PurchaseSet();
                        bld.transform.parent = m_FacilityBox.transform;
                    }
                    else if (amuse != null)
                    {
                        if (amuse != null)
                        {
                            amuse.PurchaseSet();
                            amuse.transform.parent = AmuseBox.transform;
                        }
                    }
                    else if (flower != null)
                    {
                        flower.transform.parent = FlowerDictionaryBox.transform;
                    }
                }
                else
                {
                    // Everything not matched above is placed directly under the game root.
                    obj.transform.parent = m_Game.transform;
                }

                Vector2Int initPoint = Vector2Int.minValue;
                Vector3 dispositionPos;
                if (initCoord == Vector2Int.minValue)
                {
                    // CheckNearPoint snaps the camera position to the map and returns the nearest
                    // grid coordinate through initPoint.
                    dispositionPos = m_TouchController.CheckNearPoint(m_MainCamera.transform.position, out initPoint);
                }
                else
                {
                    initPoint = initCoord;
                }

                var gridMan = obj.GetComponent<ObjectManager>();
                if (gridMan != null)
                {
                    // Sprites are loaded first, then the coordinate, item and type are set;
                    // m_OldCoord is set to minValue, the same no-coordinate value used for
                    // initCoord.
                    gridMan.SpriteLoad(MapController.AREA.NONE);
                    gridMan.m_Coord = initPoint;
                    gridMan.m_Item = item;
                    gridMan.m_ObjectType = (int)item;
                    gridMan.m_OldCoord = Vector2Int.minValue;
                    if (hasTurned == true)
                    {
                        // Turning happens before positioning, so the object is placed already
                        // flipped.
                        gridMan.ObjectTurn();
                    }

                    // Depth follows the map y: a grid point at (4, 2) gives the position (4, 1,
                    // -8).
                    obj.transform.localPosition = new Vector3(
                        MapController.sInstance.GetMapGrid(gridMan.m_Coord).m_MapPoint.x, 
                        MapController.sInstance.GetMapGrid(gridMan.m_Coord).m_MapPoint.y - 1,
                        MapController.sInstance.GetMapGrid(gridMan.m_Coord).m_MapPoint.y - 10
                    );
                    
                    // The check keeps one entry per ObjectManager in m_FieldList.
                    if (!m_FieldList.Contains(gridMan))
                    {
                        m_FieldList.Add(gridMan);
                    }
                }

                // 買った直後のものを直接動かせるようにする
                TouchController.sInstance.ItemDisposition(obj, true, ruby);

                // While forced placement is still running, a bought FIELD is copied up to three
                // more times: j is stepped back so the same pass repeats, interCount goes 1, 2, 3,
                // and on the fourth copy the else branch returns that last field.
                if (item == ItemList.FIELD && interCount < 3 && ForceDispositionManager.IsEnded == false)
                {
                    j--;
                    interCount++;
                }
                else
                {
                    // For every item but a repeated FIELD, the first successful pass returns, so
                    // only one object is made; gridMan may be null if the prefab has no
                    // ObjectManager.
                    return gridMan;
                }
            }
        }

        Debug.LogError("Not found " + itemName + " prefab in GameController's prefab list.");
        // Also reached when the prefab list is empty, because the loop then never runs.
        return null;
    }

    //===================================================================================
    public ObjectManager ItemReposit(ItemList item, bool hasTurned = false)
    {
        // Re-placement with no coordinate chooses a point near the camera and hands the object to
        // TouchController.
        return ItemReposit(item, hasTurned, Vector2Int.minValue, true);
    }

    public ObjectManager ItemReposit(ItemList item, bool hasTurned, Vector2Int initCoord, bool touch = true)
    {
        var itemName = item.ToString();
        // Unlike ItemPurchase, this looks the prefab up once; null means no prefab and the method
        // returns null.
        var itemPrefab = GetItemPrefab(itemName);
        var itemParam = GetItemParam(item);
        
        if (itemPrefab != null)
        {
            var obj = Instantiate(itemPrefab);
            obj.transform.name = obj.transform.name.Replace("(Clone)", string.Empty);
            var connect = obj.GetComponent<DecoPartConnect>();
            var tile = obj.GetComponent<DecoPartTile>();

            Vector2Int initPoint = Vector2Int.minValue;
            if (initCoord == Vector2Int.minValue)
            {
                m_TouchController.CheckNearPoint(m_MainCamera.transform.position, out initPoint);
            }
            else
            {
                initPoint = initCoord;
            }

            // The game root is the default parent; the checks below may replace it.
            obj.transform.parent = m_Game.transform;

            // 親オブジェクトの設定
            if (obj.name == "FIELD")
            {
                obj.transform.parent = m_FieldBox.transform;
            }
            else if (obj.name == "FLOWERBED")
            {
                obj.transform.parent = m_FlowerBedBox.transform;
            }
            else if (TouchController.IsFacility(item.ToString()))
            {
                obj.transform.parent = m_FacilityBox.transform;
            }
            else if (itemParam != null && itemParam.DecoType == DecoType.CATSHOP)
            {
                obj.transform.parent = m_CatShopBox.transform;
            }

            // Connect and tile checks run after the name-based ones and override any parent chosen
            // there, with the same rules as in ItemPurchase.
            if (connect != null)
            {
                obj.transform.parent = m_ConnectDecoPart.transform;
                if (MapController.sInstance.IsRoadObject(item) == true)
                {
                    obj.transform.parent = m_UnderConnectDecoPart.transform;
                }
                else if (tile != null)
                {
                    obj.transform.parent = m_TileBox.transform;
                }
            }
            else if (tile != null)
            {
                obj.transform.parent = m_TileBox.transform;
            }

            var bld = obj.GetComponent<ProcessingFacilityManager>();
            if (bld != null)
            {
                // Re-placed facilities get StartSet, where ItemPurchase calls PurchaseSet on new
                // ones.
                bld.StartSet();
            }

            var gridMan = obj.GetComponent<ObjectManager>();
            if (gridMan != null)
            {
                // The buy-select flag is set before the sprites load and before the coordinate is
                // assigned.
                gridMan.SetBuySelectFlag();
                gridMan.SpriteLoad(MapController.AREA.NONE);
                gridMan.m_Coord = initPoint;
                gridMan.m_Item = item;
                gridMan.m_ObjectType = (int)item;
                gridMan.m_OldCoord = Vector2Int.minValue;
                if (hasTurned == true)
                {
                    gridMan.ObjectTurn();
                }

                if (!m_FieldList.Contains(gridMan))
                {
                    m_FieldList.Add(gridMan);
                }
                obj.transform.localPosition = new Vector3(
                    MapController.sInstance.GetMapGrid(gridMan.m_Coord).m_MapPoint.x, 
                    MapController.sInstance.GetMapGrid(gridMan.m_Coord).m_MapPoint.y - 1,
                    MapController.sInstance.GetMapGrid(gridMan.m_Coord).m_MapPoint.y - 10
                );
            }

            // With touch false, the object stays where it was put and is not passed to
            // TouchController; the last two arguments are false here, where ItemPurchase passes
            // true and the ruby flag.
            if(touch == true){
                TouchController.sInstance.ItemDisposition(obj, false, false);
            }
            return gridMan;
        }
            
        return null;
    }

    public void AccessoryReposit(ItemList item, Vector3? setPos = null)
    {
        var itemName = item.ToString();
        // Searches by the prefab object's own name, not by the dictionary key; on no match
        // FirstOrDefault yields a default pair whose Value is null, and the method then does
        // nothing.
        var itemPrefab =
            m_ItemPrefabs
                .FirstOrDefault(c => c.Value.name == itemName)
                .Value;

        if (itemPrefab != null)
        {
            var obj = Instantiate(itemPrefab);
            obj.transform.name = obj.transform.name.Replace("(Clone)", string.Empty);

            var initPoint = Vector2Int.minValue;
            // Only the returned world position is used; initPoint is overwritten by nothing and
            // not stored.
            var dispositionPos = m_TouchController.CheckNearPoint(m_MainCamera.transform.position, out initPoint);

            obj.transform.parent = m_Game.transform;

            Vector2Int setPoint;
            // Without setPos, the camera-near point is shifted down one unit and its depth set
            // from its y, then snapped again, so the accessory lands on a grid point; setPoint
            // receives that point's coordinate.
            var pos = m_TouchController.CheckNearPoint(setPos != null ? setPos.Value : new Vector3(dispositionPos.x, dispositionPos.y - 1, dispositionPos.y - 5), out setPoint);
            obj.transform.localPosition = pos;

            // Accessories are not added to m_FieldList, not placed in a container box and not
            // handed to TouchController.
            var gridMan = obj.GetComponent<ObjectManager>();
            if (gridMan != null)
            {
                // The stored coord is the snapped point used for the position.
                gridMan.m_Coord = setPoint;
                gridMan.m_Item = item;
                gridMan.m_ObjectType = (int)item;
                gridMan.m_OldCoord = Vector2Int.minValue;
            }
        }
    }

    //===================================================================================
    public bool CheckPurchaseNyanko()
    {
        // Working cats are all cats minus those moving; with 10 cats, 2 moving and a maximum of 8
        // workers, 8 >= 8 and no cat can be bought.
        int worker = PlayerController.GetAllCatCount() - CatController.sInstance.GetMovingCatCount();
        if (worker >= PlayerController.sInstance.GetMaxWorker())
        {
            return false;
        }

        return true;
    }

    public void NyankoPurchase()
    {
        // The balloon cat is instantiated at the game root and started from a fixed grid
        // coordinate that depends on the current map.
        var obj = Instantiate(m_BalloonCat);
        obj.transform.parent = m_Game.transform;

        var state = obj.GetComponent<CatBalloonAnimationManager>();
        if (state != null)
        {
            if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
            {
                state.Initialize(new Vector2Int(12, 12));
            }
            else
            {
                state.Initialize(new Vector2Int(13, 5));
            }
        }
    }

    public void ShopExtendPurchase()
    {
        // Only the first map has this extension; the cat house is found by its hierarchy path, and
        // if it is missing nothing happens.
        if (PlayerController.sInstance.GetMapType() == MAP_TYPE.FIRST_MAP)
        {
            var shop = GameObject.Find("Game/CATHOUSE");
            if (shop != null)
            {
                StartCoroutine(ExtendShopAnimation(shop.transform));
            }
        }
    }

    public void Island2CatShopColorChangePurchase(ItemList item)
    {
        if (PlayerController.sInstance.GetMapType() == MAP_TYPE.SECOND_MAP)
        {
            ObjectManager diposition = null;

            // ２島目猫の家(ベース)
            foreach (var cat_shop in GetCatShopTransforms())
            {
                if (cat_shop == null)
                {
                    continue;
                }

                diposition = cat_shop.GetComponent<ObjectManager>();
                if (diposition != null)
                {
                    break;
                }
            }

            // 切り替え用のオブジェクトを作成
            if (diposition != null)
            {
                // The replacement object is prepared now, before the coroutine waits, and
                // SwapCatShop uses it two seconds later.
                var readySwapObject = ReadySwapCatShop(item);

                StartCoroutine(Island2CatShopColorChangeAnimation(diposition.transform.localPosition, item, readySwapObject));
            }
        }
    }

    public void CruiseShipExtendPurchase()
    {
        // CurrentCruiseShip is called again below, and the null check is repeated on that result.
        if (PlayerController.sInstance.GetMapType() == MAP_TYPE.SECOND_MAP && 
            CruiseShipManager.sInstance.CurrentCruiseShip() != null)
        {
            CruiseShip cs = CruiseShipManager.sInstance.CurrentCruiseShip();
            if (cs != null)
            {
                var shop = cs.gameObject;
                if (shop != null)
                {
                    // The flag, the boarding of waiting customers and the customer lock are set
                    // before the animation starts; ExtendCruiseShipAnimation clears the flag and
                    // the lock at its end.
                    m_ExtendCruiseShipFlag = true;
                    CustomerManager.sInstance.ApplyCruiseShipInWait();
                    CustomerManager.sInstance.SetLock(true);

                    StartCoroutine(ExtendCruiseShipAnimation(shop.transform));
                }
            }
        }
    }

    IEnumerator ExtendShopAnimation(Transform shop)
    {
        // Touch stays off for the whole sequence, 5 plus 2 seconds, and is turned back on at the
        // end.
        TouchController.m_TouchableFlag = false;

        TutorialController.sInstance.SetMoveCamera(shop.position + new Vector3(0, 6, 0), 8.0f);

        // クラッカーパーティクル
        UIController.sInstance.ShowClackerParticle();

        // The shop is moved 300 units along z while the drumroll plays, then moved back by the
        // same amount after the 5-second wait, so its depth is restored.
        shop.localPosition += new Vector3(0, 0, -300);
        var open = Instantiate(sInstance.m_OpenEffectsPrefab);
        // Parenting the opening effect to the shop makes it follow the shop's depth change; it is
        // destroyed at the end.
        open.transform.parent = shop;
        open.transform.position = shop.position + new Vector3(0, 3.0f, 3);
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.DRUMROLL, -1);
        yield return new WaitForSeconds(5.0f);
        // The shop order positions are updated after the drumroll and before the shop moves back.
        OrderShopPositionManager.sInstance.SetShop(false);
        shop.localPosition += new Vector3(0, 0, 300);
        
        // 拡張オープン演出
        UIController.InstantiateParticle(UIController.sInstance.m_ColorfulStarParticle, shop, new Vector3(0f, 0f, 5f), 1.5f);
        yield return new WaitForSeconds(2.0f);

        // クラッカーパーティクル削除
        UIController.sInstance.HideClackerParticle();

        // Clears the extension purchase flag only after the whole sequence.
        ShopDialog.m_BuyExtendShop = false;
        TouchController.m_TouchableFlag = true;
        Destroy(open);
    }

    IEnumerator Island2CatShopColorChangeAnimation(Vector3 shop, ItemList item, ObjectManager deco)
    {
        TouchController.m_TouchableFlag = false;

        TutorialController.sInstance.SetMoveCamera(shop + new Vector3(0, 6, 0), 8.0f);
        // Waits 1.5 seconds for the camera, shows smoke six units above the shop, waits another
        // 0.5 seconds, then swaps; the swap happens about two seconds in.
        yield return new WaitForSeconds(1.5f);

        if (SmokeParticlePrefab != null)
        {
            var open = Instantiate(SmokeParticlePrefab);
            if (open != null)
            {
                open.transform.position = shop + new Vector3(0.0f, 6.0f, 0.0f);
            }
        }
        yield return new WaitForSeconds(0.5f);

        // ２島目猫の家(ベース)。　ColorType切り替えの処理
        SwapCatShop(item, deco);

        yield return new WaitForSeconds(2.0f);

        // Touch comes back two seconds after the swap.
        ShopDialog.m_BuyExtendShop = false;
        TouchController.m_TouchableFlag = true;
    }

    public bool ExtendCruiseShipFlag
    {
        // True from the start of a cruise ship extension until its animation finishes.
        get { return m_ExtendCruiseShipFlag; }
    }

    IEnumerator ExtendCruiseShipAnimation(Transform shop)
    {
        TouchController.m_TouchableFlag = false;

        // Waits frame by frame until no customer is still jumping into the ship, so the old ship
        // is not replaced mid-boarding.
        while (CustomerManager.sInstance.CheckCruiseShipInJump())
        {
            yield return null;
        }

        // Waves are turned off before the camera move; this coroutine does not turn them back on.
        CruiseShipManager.sInstance.SetWaveAct(false);

        TutorialController.sInstance.SetMoveCamera(shop.position + new Vector3(0, 0, 0), 8.0f);

        // クラッカーパーティクル
        UIController.sInstance.ShowClackerParticle();

        shop.localPosition += new Vector3(0, 0, -300);
        var open = Instantiate(sInstance.m_OpenEffectsPrefab);
        open.transform.parent = shop;
        open.transform.position = shop.position + new Vector3(0, 0, 0);
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.DRUMROLL, -1);
        yield return new WaitForSeconds(5.0f);

        // 新しい船を作成
        CruiseShipManager.sInstance.CreateCruiseShip();
        // After CreateCruiseShip, CurrentCruiseShip returns the new ship; shop then refers to it,
        // it gets the same -300 offset, and the effect is moved onto it.
        CruiseShip ship = CruiseShipManager.sInstance.CurrentCruiseShip();
        if (ship != null)
        {
            shop = ship.transform;
            shop.localPosition += new Vector3(0, 0, -300);
            open.transform.parent = shop;
            open.transform.position = shop.position + new Vector3(0, 0, 0);
            // 拡張オープン演出
            UIController.InstantiateParticle(UIController.sInstance.m_ColorfulStarParticle, shop, new Vector3(0f, 0f, 5f), 1.5f);
        }

        yield return new WaitForSeconds(2.0f);
        // Adds back 300 to whichever ship shop refers to at this point.
        shop.localPosition += new Vector3(0, 0, 300);

        // クラッカーパーティクル削除
        UIController.sInstance.HideClackerParticle();

        ShopDialog.m_BuyExtendShop = false;
        TouchController.m_TouchableFlag = true;
        Destroy(open);

        // Unlocks customers and clears the flag last, after touch is back.
        CustomerManager.sInstance.SetLock(false);
        m_ExtendCruiseShipFlag = false;
    }

    public bool EventCustomerEffectFlag
    {
        get { return m_EventCustomerEffectFlag; }
    }

    public void EventCustomerEffect(Transform trans)
    {
        // The flag is set before the coroutine starts and cleared at its end, so
        // EventCustomerEffectFlag is true for the full seven seconds.
        m_EventCustomerEffectFlag = true;
        StartCoroutine(EventCustomerAnimation(trans));
    }

    IEnumerator EventCustomerAnimation(Transform customer)
    {
        // Unlike the extension sequences, this one leaves touch enabled.
        TutorialController.sInstance.SetMoveCamera(customer.position, 8.0f);

        // クラッカーパーティクル
        UIController.sInstance.ShowClackerParticle();

        customer.localPosition += new Vector3(0, 0, 0);
        var effect = Instantiate(sInstance.m_OpenEffectsPrefab);
        effect.transform.parent = customer;
        // The effect is parented to the customer four units along z from it.
        effect.transform.position = customer.position + new Vector3(0, 0, 4);
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.DRUMROLL, -1);
        yield return new WaitForSeconds(5.0f);

        // The customer may be destroyed during the five-second wait; the star particle and the
        // position reset are skipped then.
        if (customer != null)
        {
            // 拡張オープン演出
            UIController.InstantiateParticle(UIController.sInstance.m_ColorfulStarParticle, customer, new Vector3(0f, 0f, 5f), 1.5f);
        }

        yield return new WaitForSeconds(2.0f);

        // クラッカーパーティクル削除
        UIController.sInstance.HideClackerParticle();

        // Clears the same extension purchase flag as the other sequences.
        ShopDialog.m_BuyExtendShop = false;
        Destroy(effect);
        if (customer != null)
        {
            customer.localPosition -= new Vector3(0, 0, 0);
        }
        m_EventCustomerEffectFlag = false;
    }

    //===================================================================================
    void ShopLevelEffectOnStart()
    {
        // The level-up effect is hidden by scaling it to zero.
        m_ShopLevelUpEffect.transform.localScale = Vector3.zero;
    }

    void ShopLevelEffectOnCompleate()
    {
        // On completion the effect is deactivated as well as scaled back to zero.
        m_ShopLevelUpEffect.SetActive(false);
        m_ShopLevelUpEffect.transform.localScale = Vector3.zero;
    }

    //===================================================================================
    // 動物への餌付与
    public void ActivateAnimal(ItemList itemList)
    {
        Transform animalBox = null;
        // Only CHICKEN, BEE, COW and PIG select a box; the loop below needs one of them, because
        // animalBox stays null for any other item.
        switch (itemList)
        {
            case ItemList.CHICKEN:
                animalBox = m_ChickenCoopBox.transform;
                break;
            case ItemList.BEE:
                animalBox = m_ApiaryBox.transform;
                break;
            case ItemList.COW:
                animalBox = m_CowPastureBox.transform;
                break;
            case ItemList.PIG:
                animalBox = m_PigPenBox.transform;
                break;
        }

        Debug.Log("animalBox:" + animalBox);
        // Cleared first so that when no building qualifies, no camera move or activation starts.
        m_TargetAnimal = null;
        foreach (Transform child in animalBox)
        {
            var business = child.GetComponent<DomesticAnimalManager>();
            if (business != null)
            {
                // The inner loop is true exactly when the proper id lies in 0 to childCount - 1
                // and the building is not full; break leaves only this loop, so the last
                // qualifying child wins: with ids 0, 1, 2 where 1 and 2 are not full, the target
                // is 2.
                for (int i = 0; i < animalBox.childCount; i++)
                {
                    if (business.m_DomesticAnimalProperId == i && business.IsActiveAnimalFull() == false)
                    {
                        m_TargetAnimal = business.transform;
                        Debug.Log("properId:" + i);
                        break;
                    }
                }
            }
        }

        if (m_TargetAnimal != null)
        {
            // The camera is aimed three units above the chosen building.
            _SetCameraMove(m_TargetAnimal.transform.position + new Vector3(0.0f, 3.0f, 0.0f));
            StartCoroutine(AnimalPurchaseWait());
        }
    }


    void _SetCameraMove(Vector3 to, float moveRate = 5f)
    {
        // Only the x and y of the target are used; z stays at the camera's current depth.
        m_CameraMoveRate = moveRate;
        m_CameraMoveFlag = true;
        m_FromCameraPos = m_MainCamera.transform.position;
        m_ToCameraPos = new Vector3(to.x, to.y, m_FromCameraPos.z);
    }

    IEnumerator AnimalPurchaseWait()
    {
        // Waits frame by frame until m_CameraMoveFlag goes false, the flag _SetCameraMove set to
        // true.
        while (m_CameraMoveFlag == true)
        {
            yield return null;
        }

        var domesticAnimal = m_TargetAnimal.GetComponent<DomesticAnimalManager>();
        if (domesticAnimal != null)
        {
            domesticAnimal.ActivateAnimal();
            // The activation is saved on the next frame.
            AutoSave.SaveWhenNextFrame(true);
        }
    }


    /// <summary>
    /// Map objects, saved object state and field cats are restored in this order.
    /// </summary>
    void CreateSceneObjects()
    {
        // Objects that FirstObjectSet has just placed are not made again from the map.
        if (m_FieldList.Count == 0)
            MapSet();
        // The saved state goes back into the objects before the cats and tutorials look at them.
        SaveDataManager.ApplyPendingObjects();
        // The cats tending the fields still growing go back to them before the free cats are made.
        FieldManager.ReloadFieldList();
    }
}
