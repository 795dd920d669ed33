/*
 * Turns the grid data held by MapController into scene objects for the current map. MapSet first
 * normalises tile types on the grid and records them in a coordinate-to-id dictionary. It then
 * walks the grids again to drop duplicate single-instance buildings, move tile decoration parts
 * into that dictionary, and either instantiate objects at once or queue them in m_lateAction; a
 * last pass queues the tile decoration parts. CreateItemObject and CreateTileObject instantiate a
 * prefab, parent it under a container, and place it through its ObjectManager, which is then added
 * to m_FieldList. Queued items have their footprint written to MapController up front through
 * SetTempMapData, and MapSet calls SetEmptyCoord only after all those writes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
 
public partial class GameController : MonoBehaviour {

    /// <summary>
    /// Must run while the grid still holds its loaded tile and object types, because the first loop
    /// rewrites m_TileType and the second may set m_ObjectType to -1. m_lateAction, m_lateCoords
    /// and the release lists are appended to here and are not cleared by this method.
    /// </summary>
    public void MapSet() {
        // ボードの作成
        // リストの作成
        Dictionary<Vector2Int, int> tileDictionary = new Dictionary<Vector2Int, int> ();
        // Farm-type objects plus COMPANY. On a MICA_PANEL tile, an object whose absolute type is
        // in this list keeps its tile. Objects outside this list, other than the lamp and stairs
        // parts, get the tile cleared below.
        List<int> objectcList = new List<int> ();
        objectcList.Add ((int)ItemList.FIELD);
        objectcList.Add ((int)ItemList.FLOWERBED);
        objectcList.Add ((int)ItemList.CHICKENCOOP);
        objectcList.Add ((int)ItemList.APIARY);
        objectcList.Add ((int)ItemList.COWPASTURE);
        objectcList.Add ((int)ItemList.PIGPEN);
        objectcList.Add ((int)ItemList.BANANATREE);
        objectcList.Add ((int)ItemList.APPLETREE);
        objectcList.Add ((int)ItemList.CACAOTREE);
        objectcList.Add ((int)ItemList.COCONUTTREE);
        objectcList.Add ((int)ItemList.PEARTREE);
        objectcList.Add ((int)ItemList.COMPANY);
        // マップに読み込み
        MapGridController mapGrid;
        // First pass: fixes up tile types and records each grid's tile in tileDictionary. Grids
        // skipped by the continue below never get an entry.
        foreach (Vector2Int coord in MapController.sInstance.GetAllGridCoords()) {
            mapGrid = MapController.sInstance.GetMapGrid (coord);
            // ステップ面なら、マイカ面に変更
            if ( PlayerController.I.GetMapType() == MAP_TYPE.FIRST_MAP )
            {
                // On the first map, a NONE tile at this one fixed coordinate is always raised to
                // MICA_PANEL.
                if ( coord.x == 14 && coord.y == 25 && mapGrid.m_TileType == (int)ItemList.NONE )
                {
                    mapGrid.m_TileType = (int)ItemList.MICA_PANEL;
                }
                //階段開通
                if (PlayerController.sInstance.GetMapType() == MAP_TYPE.FIRST_MAP 
                    && MapController.I.GetFirstMapManager().GetBrokenStaircase().HasOpenedStaircase())
                {
                    // Staircase state toggles the same five coordinates, a centre plus its four
                    // neighbours. Once the staircase is opened, MICA_PANEL there becomes NONE;
                    // otherwise NONE becomes MICA_PANEL. Tiles of any other type at those
                    // coordinates are left alone in both branches.
                    if ((coord.x == 14 && coord.y == 33) ||
                        (coord.x == 13 && coord.y == 34) ||
                        (coord.x == 15 && coord.y == 34) ||
                        (coord.x == 14 && coord.y == 35) ||
                        (coord.x == 14 && coord.y == 34) )
                    {
                        if ( mapGrid.m_TileType == (int)ItemList.MICA_PANEL )
                        {
                            mapGrid.m_TileType = (int)ItemList.NONE;
                        }
                    }
                }
                //階段未開通
                else if ((coord.x == 14 && coord.y == 33) ||
                    (coord.x == 13 && coord.y == 34) ||
                    (coord.x == 15 && coord.y == 34) ||
                    (coord.x == 14 && coord.y == 35) ||
                    (coord.x == 14 && coord.y == 34) )
                {
                    if ( mapGrid.m_TileType == (int)ItemList.NONE )
                    {
                        mapGrid.m_TileType = (int)ItemList.MICA_PANEL;
                    }
                }
            }
            // タイルのみで、オブジェクトが登録されていない場所ならそのままタイルを設定
            if ( mapGrid.m_TileType == (int)ItemList.NONE )
            {
                // ターンアンデコの階段はタイルアンデコに書き換え
                if (mapGrid.m_ObjectType == (int)ItemList.MIJIN_LAMP_L00 ||
                    mapGrid.m_ObjectType == (int)ItemList.MIJIN_LAMP_L10 ||
                    mapGrid.m_ObjectType == (int)ItemList.MIJIN_LAMP_L01 ||
                    mapGrid.m_ObjectType == (int)ItemList.MIJIN_LAMP_L11 ||
                    mapGrid.m_ObjectType == (int)ItemList.MICA_STAIRS0 ||
                    mapGrid.m_ObjectType == (int)ItemList.MICA_STAIRS1 ||
                    mapGrid.m_ObjectType == (int)ItemList.MICA_STAIRS2 ||
                    mapGrid.m_ObjectType == (int)ItemList.COMPANY )
                {
                    // Gives these objects a MICA_PANEL tile on the grid. The continue skips both
                    // the tileDictionary entry and the clearing check below for this grid.
                    mapGrid.m_TileType = (int)ItemList.MICA_PANEL;
                    continue;
                }
            }
            
            // Recorded before the check below, so a MICA_PANEL that gets cleared to NONE on the
            // grid is still MICA_PANEL in the dictionary when the tile pass reads it.
            tileDictionary[mapGrid.m_Coord] = mapGrid.m_TileType;
            
            // 接続パーツはオブジェクトだけ追加
            if (!objectcList.Contains (Math.Abs (mapGrid.m_ObjectType)) && mapGrid.m_TileType == (int)ItemList.MICA_PANEL &&
                mapGrid.m_ObjectType != (int)ItemList.MIJIN_LAMP_L00 &&
                mapGrid.m_ObjectType != (int)ItemList.MIJIN_LAMP_L10 &&
                mapGrid.m_ObjectType != (int)ItemList.MIJIN_LAMP_L01 &&
                mapGrid.m_ObjectType != (int)ItemList.MIJIN_LAMP_L11 &&
                mapGrid.m_ObjectType != (int)ItemList.MICA_STAIRS0 &&
                mapGrid.m_ObjectType != (int)ItemList.MICA_STAIRS1 &&
                mapGrid.m_ObjectType != (int)ItemList.MICA_STAIRS2
                ) {
                  // Example: an object sitting on MICA_PANEL, whose absolute type is not in
                  // objectcList and which is not a lamp or stairs part, leaves the grid tile as
                  // NONE. Math.Abs makes a negative object type match the list by its magnitude.
                  mapGrid.m_TileType = (int)ItemList.NONE;
            }
        }

        // MapGridを走査する
        // プレハブを配置できる場所 -> プレハブ情報を作成, 一時データとして保持
        // プレハブを配置できない場所 -> タイル情報を作成, 一時データとして保持
        Dictionary<ItemList, bool> standAloneFlagSet = new Dictionary<ItemList, bool>();
        // Each listed building may appear once. Its flag flips to true at the first grid found
        // with that type, and later grids with the same type are cleared.
        standAloneFlagSet.Add(ItemList.BAKERY, false);
        standAloneFlagSet.Add(ItemList.DAIRY, false);
        standAloneFlagSet.Add(ItemList.FRYER, false);
        standAloneFlagSet.Add(ItemList.SMOKING, false);
        standAloneFlagSet.Add(ItemList.GRILL, false);
        standAloneFlagSet.Add(ItemList.BLENDER, false);
        standAloneFlagSet.Add(ItemList.POT, false);
        standAloneFlagSet.Add(ItemList.ICECREAMMAKER, false);
        standAloneFlagSet.Add(ItemList.KITCHEN, false);
        standAloneFlagSet.Add(ItemList.CAKEOVEN, false);
        standAloneFlagSet.Add(ItemList.TOFUFACTORY, false);
        standAloneFlagSet.Add(ItemList.STEAMER, false);
        standAloneFlagSet.Add(ItemList.HAMBURGERSHOP, false);
        standAloneFlagSet.Add(ItemList.PANCAKESHOP, false);
        standAloneFlagSet.Add(ItemList.SMOOTHIE, false);
        standAloneFlagSet.Add(ItemList.BREADFACTORY, false);
        standAloneFlagSet.Add(ItemList.BBQGRILL, false);
        standAloneFlagSet.Add(ItemList.SUSHISHOP, false);
        standAloneFlagSet.Add(ItemList.SANDWICHFACTORY, false);
        standAloneFlagSet.Add(ItemList.ODENSTAND, false);
        standAloneFlagSet.Add(ItemList.RYOTEI, false);
        standAloneFlagSet.Add(ItemList.FLOURSHOP, false);
        standAloneFlagSet.Add(ItemList.CANDYMAKER, false);
        standAloneFlagSet.Add(ItemList.DONUTSHOP, false);
        standAloneFlagSet.Add(ItemList.SOUPSHOP, false);
        standAloneFlagSet.Add(ItemList.CREPESHOP, false);
        standAloneFlagSet.Add(ItemList.RAMENSHOP, false);

        // Second pass, in GetAllGrids order, so that order decides which copy of a duplicate
        // building survives.
        foreach (MapGridController mapController in MapController.sInstance.GetAllGrids())
        {
            int objectType = mapController.m_ObjectType;
            // Skips out-of-range types, including the -1 written by this method, and the L01 and
            // L11 lamp parts; L00 and L10 still go through.
            if (objectType >= 0 && objectType < m_ItemList.Param.Length &&
                objectType != (int)ItemList.MIJIN_LAMP_L01 &&
                objectType != (int)ItemList.MIJIN_LAMP_L11)
            {
                // mapGridのエントリに建物があるか
                if (standAloneFlagSet.ContainsKey((ItemList)objectType))
                {
                    if (standAloneFlagSet[(ItemList)objectType])
                    {
                        // The grid loses its object, so only the first copy of the building is
                        // created.
                        mapController.m_ObjectType = -1;    // 既に同じ建物があるのなら、登録しない
                        continue;
                    }
                    standAloneFlagSet[(ItemList)objectType] = true;
                }
                
                string objectName = m_ItemList.Param[objectType].ObjectName.ToString();
                // itemObj is null when no prefab matches the name. In that case neither branch
                // below runs and nothing is created for this grid, though the single-instance flag
                // above is already set.
                GameObject itemObj = GetItemPrefab(objectName);
                
                bool isTileDecoPart = m_ItemList.Param[objectType].TileDecoPartsFlag;
                var coord = mapController.m_Coord;
                // Tile decoration parts move from object to tile. The grid's object is cleared,
                // and the id overwrites whatever tile the first pass stored at this coordinate, so
                // the tile pass creates the part.
                if (isTileDecoPart && itemObj != null) // TileDecoPart
                {
                    mapController.m_ObjectType = -1;            // ObjectTypeを消し
                    tileDictionary[coord] = objectType;         // tileDictionaryにtileTypeを移動
                }
                
                if (!isTileDecoPart && itemObj != null) // Plfab
                {
                    // Decoration and seasonal shop types are deferred. Their creation closure is
                    // queued with the coordinate as its argument, while their footprint goes into
                    // MapController now via SetTempMapData and the coordinate into m_lateCoords.
                    if (m_ItemList.Param[objectType].ShopType == ShopType.DECORATION ||
                        m_ItemList.Param[objectType].ShopType == ShopType.SEASON ||
                        m_ItemList.Param[objectType].ShopType == ShopType.NONSEASON)
                    {
                        // itemObj, objectType and objectName are declared inside the loop body, so
                        // each queued closure captures its own values rather than the last grid's.
                        m_lateAction.Add(new LateAction
                        {
                            argv = coord,
                            func = o => {
                                var c = (Vector2Int)o;
                                CreateItemObject(itemObj, objectType, c, objectName);
                            }
                        });
                        SetTempMapData(objectType, coord, objectName);
                        m_lateCoords.Add(coord);
                    }
                    else
                    {
                        // Other objects are created immediately. CreateItemObject returns null
                        // when the instance has no ObjectManager, and those objects are not added
                        // to ObjectList.
                        ObjectManager objMngr = CreateItemObject(itemObj, objectType, coord, objectName);
                        if (objMngr != null)
                        {
                            ObjectList.Add(objMngr);
                        }
                    }
                }
            }
        }

        // 床とタイルデコパーツ
        foreach (KeyValuePair<Vector2Int, int> kvp in tileDictionary)
        {
            // Third pass, over the tile ids left from the first pass plus the tile decoration
            // parts moved in by the second.
            int itemId = kvp.Value;
            // Guards the Param index; negative ids are skipped here.
            if (itemId < 0 || itemId >= m_ItemList.Param.Length) // チェック
            {
                continue;
            }
            string objectName = m_ItemList.Param[itemId].ObjectName.ToString();
            GameObject itemPrefab = GetItemPrefab(objectName);
            bool isTileDecoPart = m_ItemList.Param[itemId].TileDecoPartsFlag;
            var coord = kvp.Key;
            
            // Only tile decoration parts that have a prefab produce anything; other ids create no
            // object in this pass. itemId is declared in the loop body, so each closure keeps its
            // own.
            if (isTileDecoPart && itemPrefab != null) // Tile
            {
                m_lateAction.Add(new LateAction {
                    argv = coord,
                    func = o => {
                        var c = (Vector2Int)o;
                        CreateTileObject(itemPrefab, itemId, c);
                    }
                });
                // isTile set to true marks this footprint as a tile when it is written into
                // MapController.
                SetTempMapData(itemId, coord, objectName, true);
                m_lateCoords.Add(coord);
            }
        }
        
        // 希に重すぎて固まることがあったので、低スペがどうか厳し目に見つつ弾く
        if(IsReleaseDevice())
        {
           // On low-end devices, records every hundredth index of m_lateAction, each paired with a
           // 10.0f value. With 250 queued actions this adds the indexes 0, 100 and 200.
           for (int i = 0; i < m_lateAction.Count; i += 100)
           {
               m_releaseCntList.Add(i);
               m_releaseTimeList.Add(10.0f);
           }
       }

        // Called last, after the grid edits and every SetTempMapData write above.
        MapController.sInstance.SetEmptyCoord();
    }
    
    /// <summary>
    /// Returns exactly what Native.IsLowDevice reports; MapSet uses it to decide whether to fill
    /// the release lists.
    /// </summary>
    private bool IsReleaseDevice()
    {
        return Native.IsLowDevice();
    }
    
    /// <summary>
    /// Order matters here. The switch picks a container first, then the facility, CATSHOP and
    /// DecoPartConnect checks may each reassign the parent, and the last assignment wins.
    /// FLORISTFLOWERBOOK and ACCESSORYSHOP return early when their component is present, which
    /// skips those later checks.
    /// </summary>
    private ObjectManager CreateItemObject(GameObject itemObj, int itemId, Vector2Int coord, string itemName) {
        GameObject obj = GameObject.Instantiate(itemObj);
        // Strips the "(Clone)" suffix Unity adds to instantiated copies, so the instance name
        // matches the prefab's.
        obj.transform.name = obj.transform.name.Replace("(Clone)", string.Empty);
        DecoType dt = m_ItemList.Param[itemId].DecoType;
        switch (itemName)
        {
            case "FIELD":
                FieldManager fieldMngr = obj.GetComponent<FieldManager>();
                if (fieldMngr != null) {
                    // Ids follow creation order because the child count is read before
                    // reparenting. With three fields already in the box, the new one gets id 3.
                    fieldMngr.m_FieldId = m_FieldBox.transform.childCount;
                    fieldMngr.transform.parent = m_FieldBox.transform;
                }
                break;
            case "FLOWERBED":
                FlowerBedManager flowerManager = obj.GetComponent<FlowerBedManager>();
                if (flowerManager != null) {
                    flowerManager.m_FieldId = m_FlowerBedBox.transform.childCount;
                    flowerManager.transform.parent = m_FlowerBedBox.transform;
                }
                break;
            case "CHICKENCOOP":
                DomesticAnimalManager chicken = obj.GetComponent<DomesticAnimalManager>();
                if (chicken != null) {
                    chicken.transform.parent = m_ChickenCoopBox.transform;
                }
                break;
            case "APIARY":
                DomesticAnimalManager bee = obj.GetComponent<DomesticAnimalManager>();
                if (bee != null) {
                    bee.transform.parent = m_ApiaryBox.transform;
                }
                break;
            case "COWPASTURE":
                DomesticAnimalManager cow = obj.GetComponent<DomesticAnimalManager>();
                if (cow != null) {
                    cow.transform.parent = m_CowPastureBox.transform;
                }
                break;
            case "PIGPEN":
                DomesticAnimalManager pig = obj.GetComponent<DomesticAnimalManager>();
                if (pig != null) {
                    pig.transform.parent = m_PigPenBox.transform;
                }
                break;
            case "BANANATREE":
            case "APPLETREE":
            case "CACAOTREE":
            case "COCONUTTREE":
            case "PEARTREE":
            case "ALMONDTREE":
                TreeManager tree = obj.GetComponent<TreeManager>();
                if (tree != null) {
                    tree.transform.parent = m_ValuableTreeBox.transform;
                }
                break;
            case "ROCKSTAR":
                obj.transform.parent = m_StarRockBox.transform;
                // Collision is enabled only when the grid is marked m_IsExtended.
                obj.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(coord).m_IsExtended;
                break;
            case "GODDESSSTATUES":
            case "FLOWERPINK":
                obj.transform.parent = m_Game.transform;
                obj.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(coord).m_IsExtended;
                break;
            case "ROCK":
            case "ROCKBIG5":
                obj.transform.parent = m_RockBox.transform;
                obj.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(coord).m_IsExtended;
                // Off the first map, sprite visibility also follows m_IsExtended. On the first map
                // this code leaves the sprite's enabled state unchanged.
                if(PlayerController.I != null && PlayerController.I.GetMapType() != MAP_TYPE.FIRST_MAP)
                {
                    obj.GetComponent<exSprite>().enabled = MapController.sInstance.GetMapGrid(coord).m_IsExtended;
                }
                break;
            case "TREE1":
            case "TREE2":
            case "TREE3":
            case "TREEBIG5":
                obj.transform.parent = m_TreeBox.transform;
                obj.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(coord).m_IsExtended;
                if(PlayerController.I != null && PlayerController.I.GetMapType() != MAP_TYPE.FIRST_MAP)
                {
                    foreach( exSprite ex in obj.GetComponentsInChildren<exSprite>())
                    {
                        ex.enabled = MapController.sInstance.GetMapGrid(coord).m_IsExtended;
                    }
                }
                break;
            case "SLOPE":
                obj.transform.parent = m_Game.transform;
                obj.GetComponent<Slope>().enabled = MapController.sInstance.GetMapGrid(coord).m_IsExtended;
                break;
            case "FLORISTFLOWERBOOK":
                FlowerDictionary flowerDictionary = obj.GetComponent<FlowerDictionary>();
                if (flowerDictionary != null) {
                    flowerDictionary.transform.parent = FlowerDictionaryBox.transform;
                    // Placed here because the return skips the shared SetObjectManager call at the
                    // end.
                    SetObjectManager (obj, itemId, coord);
                    return obj.GetComponent<ObjectManager> ();
                }
                break;
            case "ACCESSORYSHOP":
                AmuseBuildingManager amuseBuilding = obj.GetComponent<AmuseBuildingManager>();
                if (amuseBuilding != null) {
                    amuseBuilding.transform.parent = AmuseBox.transform;
                    SetObjectManager (obj, itemId, coord);
                    return obj.GetComponent<ObjectManager> ();
                }
                break;
            default:
                obj.transform.parent = m_Game.transform;
                break;	
        }
        
        // A facility is moved under m_FacilityBox only when it has a ProcessingFacilityManager,
        // which overrides the container chosen by the switch.
        if(TouchController.IsFacility(itemName))
        {
            ProcessingFacilityManager procMngr = obj.GetComponent<ProcessingFacilityManager>();
            if(procMngr != null)
            {
                procMngr.transform.parent = m_FacilityBox.transform;
            }
        }
        
        if(dt == DecoType.CATSHOP) {
            obj.transform.parent = m_CatShopBox.transform;
        }
        
        // Connectable deco parts go under m_ConnectDecoPart, and any road objects among them go
        // under m_UnderConnectDecoPart instead.
        DecoPartConnect conn = obj.GetComponent<DecoPartConnect>();
        if (conn != null) {
            obj.transform.parent = m_ConnectDecoPart.transform;
            if (MapController.sInstance.IsRoadObject((ItemList)itemId)) {
                obj.transform.parent = m_UnderConnectDecoPart.transform;
            }
        }
        
        SetObjectManager (obj, itemId, coord);
        return obj.GetComponent<ObjectManager> ();
    }
    
    /// <summary>
    /// Does nothing when the object has no ObjectManager.
    /// </summary>
    private void SetObjectManager (GameObject obj, int itemId, Vector2Int coord) {
        ObjectManager objMngr = obj.GetComponent<ObjectManager> ();
        
        if (objMngr != null) {
            objMngr.SpriteLoad(MapController.AREA.NONE, null);
            // Placement comes first: the turn check below reads m_Coord only after SetOnMap has
            // run with coord.
            objMngr.m_OldCoord = Vector2Int.minValue;
            objMngr.SetOnMap (coord, itemId);
            
            // Objects at coordinates listed by GetTurnObjectMapId are turned; tiles use a separate
            // list in CreateTileObject.
            if (PlayerController.GetTurnObjectMapId().Contains(objMngr.m_Coord)) {
                objMngr.ObjectTurn();
            }
            
            // FieldListにリストアップする
            if (!m_FieldList.Contains(objMngr)) {
                // The Contains check keeps an object from being listed twice if it is set up
                // again.
                m_FieldList.Add(objMngr);
            }
        }
    }
    
    /// <summary>
    /// Counterpart of CreateItemObject for tile decoration parts. Only instances with a
    /// DecoPartTile are renamed, parented under m_TileBox and placed. Their turns are looked up in
    /// GetTurnTileCoord rather than in the object list.
    /// </summary>
    private void CreateTileObject(GameObject itemPrefab, int itemId, Vector2Int coord) {
        GameObject obj = GameObject.Instantiate(itemPrefab);
        DecoPartTile decoPartTile = obj.GetComponent<DecoPartTile>();
        //DecoPartの確認
        if (decoPartTile != null) {
            obj.transform.name = obj.transform.name.Replace("(Clone)", string.Empty);
            obj.transform.parent = m_TileBox.transform;
            ObjectManager objectManager = obj.GetComponent<ObjectManager>();
            if (objectManager != null) {
                objectManager.SpriteLoad(MapController.AREA.NONE, null);
                objectManager.m_OldCoord = Vector2Int.minValue;
                objectManager.SetOnMap(coord, itemId);
                
                if (PlayerController.GetTurnTileCoord().Contains(objectManager.m_Coord)) {
                    objectManager.ObjectTurn();
                }
                
                // FieldListにリストアップする
                if (!m_FieldList.Contains(objectManager)) {
                    m_FieldList.Add(objectManager);
                }
            }
        }
    }
    
    /// <summary>
    /// Writes an item's footprint into MapController. EdgeLength turns the size from GetDiamondSide
    /// into a side length before SetObjectType is called.
    /// </summary>
    private void SetTempMapData(int objType, Vector2Int coord, string objName, bool isTile = false)
    {
        ItemList item = (ItemList)objType;
        int diamondSize = GetDiamondSide(item);
        int edgeLength = EdgeLength(diamondSize);
        
        MapController.sInstance.SetObjectType(coord, edgeLength, objType, null, objName, item, isTile);
    }
    
    //一辺の長さを計算する
    private int EdgeLength(int diamondSize){
        // Returns the smallest side whose square reaches the size, with a minimum of 1. For
        // example, 4 gives 2, 5 gives 3, 9 gives 3, and 0 or 1 gives 1.
        int s  = diamondSize;
        int el = 1;
        while(el*el < s){
          ++el;
        }
        return el;
    }

    /// <summary>
    /// 必要な猫数だけ作成する
    /// </summary>
    private void CreateFreeCat() {
        // ReductionCharaId runs before the count is taken. Free cats are all cats minus
        // non-workers, so with 10 cats and 3 non-workers, 7 are created.
        CatController.ReductionCharaId();
        int freeCatNum = PlayerController.GetAllCatCount() - CatController.sInstance.GetNonWorker();
        CatController.CreateFreeCats(freeCatNum);
    }

    /// <summary>
    /// 必要なお客数だけ作成する
    /// </summary>
    private void CreateCustomer()
    {
        // Without a CustomerManager nothing runs. Only the second map loads customer save data; on
        // other maps this method creates nothing.
        if (CustomerManager.sInstance == null)
        {
            return;
        }

        if (PlayerController.sInstance != null && PlayerController.sInstance.GetMapType() == MAP_TYPE.SECOND_MAP) {
        	CustomerManager.sInstance.SaveDataLoad ();
        }
    }

    /// <summary>
    /// Places the initial objects for the current map, then recomputes empty coordinates and
    /// initialises shop levels. SaveAll runs last, after both of those steps.
    /// </summary>
    public void FirstObjectSet() {
        if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP) {
            SetSecondMapObjects();
        } else {
            SetFirstMapObjects();
        }
        MapController.sInstance.SetEmptyCoord();
        ShopLevelController.Initialize();
        SaveAll();
    }
}
