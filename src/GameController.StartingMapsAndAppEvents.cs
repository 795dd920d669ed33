/*
 * Builds the starting objects of two island maps and handles the app's pause, resume, quit and
 * kill events. Each placed object is a prefab instance with "(Clone)" stripped from its name,
 * parented under a container, given sprites through ObjectManager.SpriteLoad and put on a grid
 * cell with an id through SetOnMap; most are also collected in m_FieldList. The first map uses
 * fixed coordinate tables, while the second asks SecondIslandTable which obstacle belongs on every
 * grid cell. Pause, resume and quit act only after SaveDataManager reports its load finished:
 * pausing saves, backs up, sends a background action log and schedules local notifications, and
 * resuming refreshes game features and cancels those notifications.
 */
using System;
using System.Collections.Generic;
using Ionic.Zlib;
using UnityEngine;

public partial class GameController : MonoBehaviour
{
    /// <summary>
    /// Walks every entry of GetItemPrefabList, fetches each prefab again by its transform name, and
    /// runs whichever name branch matches; entries whose lookup returns null are skipped, and names
    /// with no branch place nothing. If the list held the same name twice, that branch would run
    /// twice and place a second set of instances. The branches are independent ifs rather than
    /// else-ifs, but a prefab has one name, so at most one runs per entry.
    /// </summary>
    private void SetFirstMapObjects()
    {
        // Scratch values shared by all branches: each branch assigns num, and most assign zero,
        // before using them, so nothing carries over from one prefab to the next.
        Vector2Int zero = Vector2Int.zero;
        int num = 0;
        GetItemPrefab("FIELD");
        GetItemPrefab("CHICKENCOOP");
        GetItemPrefab("ROCK");
        GetItemPrefab("TREE1");
        GetItemPrefab("TREE2");
        GetItemPrefab("TREE3");
        GetItemPrefab("GODDESSSTATUES");
        GetItemPrefab("FLOWERPINK");
        GetItemPrefab("SLOPE");
        GetItemPrefab("ROCKSTAR");
        List<KeyValuePair<string, GameObject>> itemPrefabList = GetItemPrefabList();
        foreach (KeyValuePair<string, GameObject> item in itemPrefabList)
        {
            GameObject value = item.Value;
            value = GetItemPrefab(value.transform.name);
            if (value == null)
            {
                continue;
            }
            if (value.transform.name == "FIELD")
            {
                // Four plots form a 2x2 block covering x 12..13 and y 2..3, and the loop index
                // doubles as the field id; for example, i = 2 selects (12, 3) and sets m_FieldId
                // to 2.
                num = 13;
                for (int i = 0; i < 4; i++)
                {
                    GameObject gameObject = UnityEngine.Object.Instantiate(value);
                    switch (i)
                    {
                        case 0:
                            zero = new Vector2Int(12, 2);
                            break;
                        case 1:
                            zero = new Vector2Int(13, 2);
                            break;
                        case 2:
                            zero = new Vector2Int(12, 3);
                            break;
                        case 3:
                            zero = new Vector2Int(13, 3);
                            break;
                    }
                    gameObject.transform.parent = m_FieldBox.transform;
                    // Instantiate names the copy "<prefab>(Clone)"; removing the suffix leaves
                    // each instance named exactly like its prefab.
                    gameObject.transform.name = gameObject.transform.name.Replace("(Clone)", string.Empty);
                    ObjectManager component = gameObject.GetComponent<ObjectManager>();
                    if (component != null)
                    {
                        // First-map objects pass AREA.NONE and no callback, unlike the second map,
                        // which hands SpriteLoad a warp callback.
                        component.SpriteLoad(MapController.AREA.NONE, null);
                        component.SetOnMap(zero, num);
                        // m_FieldList gathers the ObjectManager of fields, the coop, rocks, trees,
                        // the statue, flowers and the star rock; the slope and objects placed
                        // through SetObject are not added.
                        if (!m_FieldList.Contains(component))
                        {
                            m_FieldList.Add(component);
                        }
                    }
                    FieldManager component2 = gameObject.GetComponent<FieldManager>();
                    if (component2 != null)
                    {
                        // The id is assigned before StartSet is called on the same component.
                        component2.m_FieldId = i;
                        component2.StartSet();
                    }
                }
            }
            // One coop at (12, 8) under m_ChickenCoopBox, registered like a field; its
            // DomesticAnimalManager then receives FirstStartSet.
            if (value.transform.name == "CHICKENCOOP")
            {
                num = 14;
                zero = new Vector2Int(12, 8);
                GameObject gameObject2 = UnityEngine.Object.Instantiate(value);
                gameObject2.transform.parent = m_ChickenCoopBox.transform;
                gameObject2.transform.name = gameObject2.transform.name.Replace("(Clone)", string.Empty);
                ObjectManager component3 = gameObject2.GetComponent<ObjectManager>();
                if (component3 != null)
                {
                    component3.SpriteLoad(MapController.AREA.NONE, null);
                    component3.SetOnMap(zero, num);
                    if (!m_FieldList.Contains(component3))
                    {
                        m_FieldList.Add(component3);
                    }
                }
                DomesticAnimalManager component4 = gameObject2.GetComponent<DomesticAnimalManager>();
                // Uses Unity's Object-to-bool conversion, which is false for a missing or
                // destroyed component, so the call is skipped in that case.
                if (component4)
                {
                    component4.FirstStartSet();
                }
            }
            if (value.transform.name == "ROCK")
            {
                // The table holds fixed cells plus Tutorial_Ax.RockCoord as its last entry, so the
                // tutorial rock is placed by the same loop as every other rock.
                num = 38;
                Vector2Int[] array = new Vector2Int[]
                {
                    new Vector2Int(26, 0),
                    new Vector2Int(28, 0),
                    new Vector2Int(2, 2),
                    new Vector2Int(4, 2),
                    new Vector2Int(0, 3),
                    new Vector2Int(3, 4),
                    new Vector2Int(25, 4),
                    new Vector2Int(6, 5),
                    new Vector2Int(23, 5),
                    new Vector2Int(27, 5),
                    new Vector2Int(1, 6),
                    new Vector2Int(2, 7),
                    new Vector2Int(5, 7),
                    new Vector2Int(7, 8),
                    new Vector2Int(26, 8),
                    new Vector2Int(28, 9),
                    new Vector2Int(24, 11),
                    new Vector2Int(0, 15),
                    new Vector2Int(5, 15),
                    new Vector2Int(24, 15),
                    new Vector2Int(27, 15),
                    new Vector2Int(3, 16),
                    new Vector2Int(12, 16),
                    new Vector2Int(18, 16),
                    new Vector2Int(7, 17),
                    new Vector2Int(25, 17),
                    new Vector2Int(1, 18),
                    new Vector2Int(10, 18),
                    new Vector2Int(13, 18),
                    new Vector2Int(19, 19),
                    new Vector2Int(5, 20),
                    new Vector2Int(17, 20),
                    new Vector2Int(21, 20),
                    new Vector2Int(8, 21),
                    new Vector2Int(22, 21),
                    new Vector2Int(25, 21),
                    new Vector2Int(5, 22),
                    new Vector2Int(18, 22),
                    new Vector2Int(20, 23),
                    new Vector2Int(26, 23),
                    new Vector2Int(2, 24),
                    new Vector2Int(10, 24),
                    new Vector2Int(12, 24),
                    new Vector2Int(16, 24),
                    new Vector2Int(27, 24),
                    new Vector2Int(6, 25),
                    new Vector2Int(23, 25),
                    new Vector2Int(0, 26),
                    new Vector2Int(18, 26),
                    new Vector2Int(7, 27),
                    new Vector2Int(12, 27),
                    new Vector2Int(28, 27),
                    new Vector2Int(4, 28),
                    new Vector2Int(9, 28),
                    new Vector2Int(16, 28),
                    new Vector2Int(22, 28),
                    new Vector2Int(3, 32),
                    new Vector2Int(9, 32),
                    new Vector2Int(1, 33),
                    new Vector2Int(4, 33),
                    new Vector2Int(5, 34),
                    new Vector2Int(8, 36),
                    new Vector2Int(6, 37),
                    new Vector2Int(1, 39),
                    new Vector2Int(9, 39),
                    new Vector2Int(6, 42),
                    new Vector2Int(9, 43),
                    new Vector2Int(3, 45),
                    new Vector2Int(0, 46),
                    new Vector2Int(4, 46),
                    new Vector2Int(7, 46),
                    new Vector2Int(1, 49),
                    new Vector2Int(3, 50),
                    new Vector2Int(6, 50),
                    new Vector2Int(0, 51),
                    new Vector2Int(4, 51),
                    new Vector2Int(2, 52),
                    new Vector2Int(9, 53),
                    new Vector2Int(5, 54),
                    new Vector2Int(1, 55),
                    new Vector2Int(8, 55),
                    new Vector2Int(19, 33),
                    new Vector2Int(12, 34),
                    new Vector2Int(14, 37),
                    new Vector2Int(17, 39),
                    new Vector2Int(20, 39),
                    new Vector2Int(11, 40),
                    new Vector2Int(11, 42),
                    new Vector2Int(19, 43),
                    new Vector2Int(12, 45),
                    new Vector2Int(15, 46),
                    new Vector2Int(19, 46),
                    new Vector2Int(11, 48),
                    new Vector2Int(18, 48),
                    new Vector2Int(13, 50),
                    new Vector2Int(15, 52),
                    new Vector2Int(12, 54),
                    new Vector2Int(17, 54),
                    new Vector2Int(20, 32),
                    new Vector2Int(26, 32),
                    new Vector2Int(24, 33),
                    new Vector2Int(28, 34),
                    new Vector2Int(22, 36),
                    new Vector2Int(25, 37),
                    new Vector2Int(28, 37),
                    new Vector2Int(24, 38),
                    new Vector2Int(27, 40),
                    new Vector2Int(21, 42),
                    new Vector2Int(24, 43),
                    new Vector2Int(28, 44),
                    new Vector2Int(26, 45),
                    new Vector2Int(22, 46),
                    new Vector2Int(24, 47),
                    new Vector2Int(28, 47),
                    new Vector2Int(26, 49),
                    new Vector2Int(22, 50),
                    new Vector2Int(27, 50),
                    new Vector2Int(24, 51),
                    new Vector2Int(25, 52),
                    new Vector2Int(28, 52),
                    new Vector2Int(21, 54),
                    new Vector2Int(24, 54),
                    new Vector2Int(27, 55),
                    Tutorial_Ax.RockCoord
                };
                // Done before the loop so the collider check below already sees the tutorial cell
                // as opened and leaves that rock tappable, whatever state the surrounding area is
                // in.
                MapController.sInstance.GetMapGrid(Tutorial_Ax.RockCoord).m_IsExtended = true;
                // Rocks use the grid's m_IsExtended flag for their collider, whereas the statue,
                // flowers and star rock check m_ObjectType instead.
                for (int j = 0; j < array.Length; j++)
                {
                    GameObject gameObject3 = UnityEngine.Object.Instantiate(value);
                    gameObject3.transform.parent = m_RockBox.transform;
                    gameObject3.transform.name = gameObject3.transform.name.Replace("(Clone)", string.Empty);
                    // A rock is tappable on opened land only, as when the island is loaded. The
                    // prefab must carry a MeshCollider, since a null result here throws.
                    gameObject3.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(array[j]).m_IsExtended;
                    ObjectManager component5 = gameObject3.GetComponent<ObjectManager>();
                    if (component5 != null)
                    {
                        component5.SpriteLoad(MapController.AREA.NONE, null);
                        component5.SetOnMap(array[j], num);
                        if (!m_FieldList.Contains(component5))
                        {
                            m_FieldList.Add(component5);
                        }
                    }
                }
            }
            if (value.transform.name == "TREE1" || value.transform.name == "TREE2" || value.transform.name == "TREE3")
            {
                // The id is the integer value of the ItemList member whose name equals the prefab
                // name; Enum.Parse throws ArgumentException for a name that is not a member, and
                // the check above admits only the three tree names.
                num = Convert.ToInt32(Enum.Parse(typeof(ItemList), value.transform.name));
                // Exactly one table fills the list, chosen by tree name; only the TREE1 table
                // includes Tutorial_Ax.TreeCoord, so the tutorial tree is always a TREE1.
                List<Vector2Int> list = new List<Vector2Int>();
                if (value.transform.name == "TREE1")
                {
                    list.AddRange(new Vector2Int[]
                    {
                        new Vector2Int(2, 0),
                        new Vector2Int(7, 1),
                        new Vector2Int(1, 3),
                        new Vector2Int(3, 7),
                        new Vector2Int(28, 8),
                        new Vector2Int(24, 10),
                        new Vector2Int(7, 11),
                        new Vector2Int(1, 15),
                        new Vector2Int(6, 15),
                        new Vector2Int(25, 15),
                        new Vector2Int(8, 16),
                        new Vector2Int(4, 17),
                        new Vector2Int(28, 17),
                        new Vector2Int(9, 18),
                        new Vector2Int(5, 19),
                        new Vector2Int(26, 19),
                        new Vector2Int(18, 20),
                        new Vector2Int(1, 23),
                        new Vector2Int(23, 23),
                        new Vector2Int(7, 25),
                        new Vector2Int(26, 25),
                        new Vector2Int(4, 26),
                        new Vector2Int(8, 27),
                        new Vector2Int(10, 28),
                        new Vector2Int(25, 28),
                        Tutorial_Ax.TreeCoord,
                        new Vector2Int(24, 32),
                        new Vector2Int(9, 33),
                        new Vector2Int(21, 33),
                        new Vector2Int(28, 33),
                        new Vector2Int(18, 34),
                        new Vector2Int(5, 35),
                        new Vector2Int(24, 36),
                        new Vector2Int(28, 36),
                        new Vector2Int(25, 38),
                        new Vector2Int(4, 40),
                        new Vector2Int(6, 40),
                        new Vector2Int(9, 46),
                        new Vector2Int(11, 46),
                        new Vector2Int(17, 46),
                        new Vector2Int(26, 47),
                        new Vector2Int(19, 48),
                        new Vector2Int(22, 48),
                        new Vector2Int(28, 50),
                        new Vector2Int(21, 51),
                        new Vector2Int(9, 52),
                        new Vector2Int(12, 52),
                        new Vector2Int(20, 53),
                        new Vector2Int(14, 54),
                        new Vector2Int(16, 54),
                        new Vector2Int(0, 55),
                        new Vector2Int(11, 55),
                        new Vector2Int(21, 55),
                        new Vector2Int(26, 55)
                    });
                }
                else if (value.transform.name == "TREE2")
                {
                    list.AddRange(new Vector2Int[]
                    {
                        new Vector2Int(5, 0),
                        new Vector2Int(25, 2),
                        new Vector2Int(25, 6),
                        new Vector2Int(6, 8),
                        new Vector2Int(0, 9),
                        new Vector2Int(1, 11),
                        new Vector2Int(22, 11),
                        new Vector2Int(17, 15),
                        new Vector2Int(28, 15),
                        new Vector2Int(10, 16),
                        new Vector2Int(12, 17),
                        new Vector2Int(0, 18),
                        new Vector2Int(21, 18),
                        new Vector2Int(12, 19),
                        new Vector2Int(13, 21),
                        new Vector2Int(7, 23),
                        new Vector2Int(27, 23),
                        new Vector2Int(13, 24),
                        new Vector2Int(17, 25),
                        new Vector2Int(28, 25),
                        new Vector2Int(19, 26),
                        new Vector2Int(27, 27),
                        new Vector2Int(19, 28),
                        new Vector2Int(1, 32),
                        new Vector2Int(12, 32),
                        new Vector2Int(3, 33),
                        new Vector2Int(5, 33),
                        new Vector2Int(26, 33),
                        new Vector2Int(7, 34),
                        new Vector2Int(11, 35),
                        new Vector2Int(0, 37),
                        new Vector2Int(3, 38),
                        new Vector2Int(16, 38),
                        new Vector2Int(20, 38),
                        new Vector2Int(22, 39),
                        new Vector2Int(27, 39),
                        new Vector2Int(19, 41),
                        new Vector2Int(20, 43),
                        new Vector2Int(28, 45),
                        new Vector2Int(2, 46),
                        new Vector2Int(5, 46),
                        new Vector2Int(24, 46),
                        new Vector2Int(14, 47),
                        new Vector2Int(7, 50),
                        new Vector2Int(24, 50),
                        new Vector2Int(5, 51),
                        new Vector2Int(18, 51),
                        new Vector2Int(26, 51),
                        new Vector2Int(27, 53),
                        new Vector2Int(2, 55)
                    });
                }
                else if (value.transform.name == "TREE3")
                {
                    list.AddRange(new Vector2Int[]
                    {
                        new Vector2Int(27, 0),
                        new Vector2Int(23, 1),
                        new Vector2Int(28, 2),
                        new Vector2Int(5, 3),
                        new Vector2Int(0, 7),
                        new Vector2Int(23, 8),
                        new Vector2Int(3, 10),
                        new Vector2Int(5, 11),
                        new Vector2Int(27, 11),
                        new Vector2Int(22, 15),
                        new Vector2Int(19, 16),
                        new Vector2Int(23, 17),
                        new Vector2Int(2, 18),
                        new Vector2Int(24, 19),
                        new Vector2Int(19, 22),
                        new Vector2Int(5, 23),
                        new Vector2Int(10, 23),
                        new Vector2Int(3, 24),
                        new Vector2Int(0, 25),
                        new Vector2Int(24, 25),
                        new Vector2Int(2, 26),
                        new Vector2Int(22, 26),
                        new Vector2Int(3, 28),
                        new Vector2Int(23, 28),
                        new Vector2Int(22, 35),
                        new Vector2Int(2, 36),
                        new Vector2Int(14, 36),
                        new Vector2Int(7, 37),
                        new Vector2Int(9, 38),
                        new Vector2Int(9, 40),
                        new Vector2Int(1, 41),
                        new Vector2Int(15, 41),
                        new Vector2Int(24, 41),
                        new Vector2Int(28, 41),
                        new Vector2Int(12, 42),
                        new Vector2Int(15, 44),
                        new Vector2Int(0, 45),
                        new Vector2Int(7, 45),
                        new Vector2Int(22, 45),
                        new Vector2Int(0, 49),
                        new Vector2Int(3, 49),
                        new Vector2Int(12, 49),
                        new Vector2Int(9, 50),
                        new Vector2Int(15, 50),
                        new Vector2Int(1, 52),
                        new Vector2Int(5, 53),
                        new Vector2Int(24, 53),
                        new Vector2Int(7, 55)
                    });
                }
                // The tutorial tree's cell counts as opened, as the tutorial rock's does.
                MapController.sInstance.GetMapGrid(Tutorial_Ax.TreeCoord).m_IsExtended = true;
                // Runs once per coordinate in the chosen table, with every tree of that type
                // sharing the same id in num.
                for (int k = 0; k < list.Count; k++)
                {
                    GameObject gameObject4 = UnityEngine.Object.Instantiate(value);
                    gameObject4.transform.parent = m_TreeBox.transform;
                    gameObject4.transform.name = gameObject4.transform.name.Replace("(Clone)", string.Empty);
                    // A tree is tappable on opened land only, as when the island is loaded.
                    gameObject4.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(list[k]).m_IsExtended;
                    ObjectManager component6 = gameObject4.GetComponent<ObjectManager>();
                    if (component6 != null)
                    {
                        component6.SpriteLoad(MapController.AREA.NONE, null);
                        component6.SetOnMap(list[k], num);
                        if (!m_FieldList.Contains(component6))
                        {
                            m_FieldList.Add(component6);
                        }
                    }
                }
            }
            // A single statue at GODDESSSTATUES_MAP_COORD, parented directly under m_Game rather
            // than under a container box.
            if (value.transform.name == "GODDESSSTATUES")
            {
                num = 377;
                zero = GODDESSSTATUES_MAP_COORD;
                GameObject gameObject5 = UnityEngine.Object.Instantiate(value);
                gameObject5.transform.parent = m_Game.transform;
                gameObject5.transform.name = gameObject5.name.Replace("(Clone)", string.Empty);
                // Both the RockStarGenerator and the collider are enabled only when the cell's
                // m_ObjectType reads -1. That value is read before SetOnMap below runs, so it
                // reflects the grid as it stood before this statue was placed. GetComponent
                // results here and below are used without a null check, so the prefab must carry
                // each of these components.
                gameObject5.GetComponent<RockStarGenerator>().enabled = MapController.sInstance.GetMapGrid(zero).m_ObjectType == -1;
                gameObject5.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(zero).m_ObjectType == -1;
                ObjectManager component7 = gameObject5.GetComponent<ObjectManager>();
                component7.SpriteLoad(MapController.AREA.NONE, null);
                component7.SetOnMap(zero, num);
                // ObjectTurn is applied after SetOnMap, the same order SetObject uses when its
                // turn flag is set.
                component7.ObjectTurn();
                if (!m_FieldList.Contains(component7))
                {
                    m_FieldList.Add(component7);
                }
            }
            if (value.transform.name == "FLOWERPINK")
            {
                num = 223;
                // Four flowers in a plus shape around (14, 34): above, left, right and below that
                // cell, with the centre cell itself left empty.
                Vector2Int[] array2 = new Vector2Int[4]
                {
                    new Vector2Int(14, 33),
                    new Vector2Int(13, 34),
                    new Vector2Int(15, 34),
                    new Vector2Int(14, 35)
                };
                for (int l = 0; l < array2.Length; l++)
                {
                    GameObject gameObject6 = UnityEngine.Object.Instantiate(value);
                    gameObject6.transform.parent = m_Game.transform;
                    gameObject6.transform.name = gameObject6.transform.name.Replace("(Clone)", string.Empty);
                    // The collider check reads the cell before this flower's own SetOnMap call, as
                    // for the statue.
                    gameObject6.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(array2[l]).m_ObjectType == -1;
                    gameObject6.GetComponent<ObjectManager>().SpriteLoad(MapController.AREA.NONE, null);
                    gameObject6.GetComponent<ObjectManager>().SetOnMap(array2[l], num);
                    if (!m_FieldList.Contains(gameObject6.GetComponent<ObjectManager>()))
                    {
                        m_FieldList.Add(gameObject6.GetComponent<ObjectManager>());
                    }
                }
            }
            // The slope at (15, 30) gets SetOnMap only: no SpriteLoad call and no m_FieldList
            // entry, and its Slope component starts disabled.
            if (value.transform.name == "SLOPE")
            {
                num = 411;
                zero = new Vector2Int(15, 30);
                GameObject gameObject7 = UnityEngine.Object.Instantiate(value);
                gameObject7.transform.parent = m_Game.transform;
                gameObject7.transform.name = gameObject7.name.Replace("(Clone)", string.Empty);
                gameObject7.GetComponent<Slope>().enabled = false;
                gameObject7.GetComponent<ObjectManager>().SetOnMap(zero, num);
            }
            if (value.transform.name == "ROCKSTAR")
            {
                // A single star rock at (14, 25) under m_StarRockBox; its collider follows the
                // same m_ObjectType == -1 rule as the statue.
                num = 43;
                zero = new Vector2Int(14, 25);
                GameObject gameObject8 = UnityEngine.Object.Instantiate(value);
                gameObject8.transform.parent = m_StarRockBox.transform;
                gameObject8.transform.name = gameObject8.transform.name.Replace("(Clone)", string.Empty);
                gameObject8.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(zero).m_ObjectType == -1;
                ObjectManager component8 = gameObject8.GetComponent<ObjectManager>();
                if (component8 != null)
                {
                    component8.SpriteLoad(MapController.AREA.NONE, null);
                    component8.SetOnMap(zero, num);
                    if (!m_FieldList.Contains(component8))
                    {
                        m_FieldList.Add(component8);
                    }
                }
                RockManager component9 = gameObject8.GetComponent<RockManager>();
                if (component9 != null)
                {
                    // The rock takes the current counter value and the counter then advances. For
                    // example, if m_RockStarUniqueId is 0, this rock gets id 0 and the counter
                    // becomes 1. The increment below runs even when no RockManager is found.
                    component9.m_RockStarId = m_RockStarUniqueId;
                }
                m_RockStarUniqueId++;
            }
        }
    }

    /// <summary>
    /// Places the cat shop at (14, 13) and the accessory shop at (17, 13), both turned, through
    /// SetObject. It then visits every grid coordinate and instantiates whichever of TREE1, ROCK,
    /// TREEBIG5 or ROCKBIG5 SecondIslandTable reports for that cell; any other result places
    /// nothing there.
    /// </summary>
    private void SetSecondMapObjects()
    {
        // SetObject below fetches these prefabs again by name through ItemNameCache, so these
        // calls' return values are not kept.
        GetItemPrefab("CATSHOP2_RED");
        GetItemPrefab("ACCESSORYSHOP");
        SetObject(ItemList.CATSHOP2_RED, new Vector2Int(14, 13), m_CatShopBox.transform, true);
        SetObject(ItemList.ACCESSORYSHOP, new Vector2Int(17, 13), AmuseBox.transform, true);
        foreach (Vector2Int allGridCoord in MapController.I.GetAllGridCoords())
        {
            // Rows 0..16 count as the first area; for example, y = 16 gives true and y = 17 gives
            // false.
            bool isFirstArea = allGridCoord.y < 17;
            // obstacle and isFirstArea are declared inside the loop body, so each delegate created
            // below captures the values for its own cell rather than those of the last cell
            // visited.
            ItemList obstacle = SecondIslandTable.GetObstacle(allGridCoord);
            switch (obstacle)
            {
                case ItemList.TREE1:
                    {
                        GameObject gameObj = UnityEngine.Object.Instantiate(GetItemPrefab("TREE1"));
                        gameObj.transform.parent = m_TreeBox.transform;
                        gameObj.transform.name = gameObj.transform.name.Replace("(Clone)", string.Empty);
                        // The collider is enabled only when the cell's m_ObjectType reads -1
                        // before this object's own SetOnMap call.
                        gameObj.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(allGridCoord).m_ObjectType == -1;
                        ObjectManager objManager = gameObj.GetComponent<ObjectManager>();
                        if (objManager != null)
                        {
                            // Unlike the first map, SpriteLoad receives a callback that calls
                            // UIArea2.I.Warp with this cell's obstacle type and area flag.
                            objManager.SpriteLoad(MapController.AREA.NONE, delegate
                            {
                                UIArea2.I.Warp(obstacle, isFirstArea);
                            });
                            // The id passed here is the ItemList value itself, cast to int.
                            objManager.SetOnMap(allGridCoord, (int)obstacle);
                            if (!m_FieldList.Contains(objManager))
                            {
                                m_FieldList.Add(objManager);
                            }
                        }
                        break;
                    }
                case ItemList.ROCK:
                    {
                        GameObject gameObj = UnityEngine.Object.Instantiate(GetItemPrefab("ROCK"));
                        gameObj.transform.parent = m_RockBox.transform;
                        gameObj.transform.name = gameObj.transform.name.Replace("(Clone)", string.Empty);
                        gameObj.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(allGridCoord).m_ObjectType == -1;
                        ObjectManager objManager = gameObj.GetComponent<ObjectManager>();
                        if (objManager != null)
                        {
                            objManager.SpriteLoad(MapController.AREA.NONE, delegate
                            {
                                UIArea2.I.Warp(obstacle, isFirstArea);
                            });
                            objManager.SetOnMap(allGridCoord, (int)obstacle);
                            if (!m_FieldList.Contains(objManager))
                            {
                                m_FieldList.Add(objManager);
                            }
                        }
                        break;
                    }
                // Same steps as the TREE1 case, but using the TREEBIG5 prefab under m_TreeBox.
                case ItemList.TREEBIG5:
                    {
                        GameObject gameObj = UnityEngine.Object.Instantiate(GetItemPrefab("TREEBIG5"));
                        gameObj.transform.parent = m_TreeBox.transform;
                        gameObj.transform.name = gameObj.transform.name.Replace("(Clone)", string.Empty);
                        gameObj.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(allGridCoord).m_ObjectType == -1;
                        ObjectManager objManager = gameObj.GetComponent<ObjectManager>();
                        if (objManager != null)
                        {
                            objManager.SpriteLoad(MapController.AREA.NONE, delegate
                            {
                                UIArea2.I.Warp(obstacle, isFirstArea);
                            });
                            objManager.SetOnMap(allGridCoord, (int)obstacle);
                            if (!m_FieldList.Contains(objManager))
                            {
                                m_FieldList.Add(objManager);
                            }
                        }
                        break;
                    }
                // Same steps as the ROCK case, but using the ROCKBIG5 prefab under m_RockBox.
                case ItemList.ROCKBIG5:
                    {
                        GameObject gameObj = UnityEngine.Object.Instantiate(GetItemPrefab("ROCKBIG5"));
                        gameObj.transform.parent = m_RockBox.transform;
                        gameObj.transform.name = gameObj.transform.name.Replace("(Clone)", string.Empty);
                        gameObj.GetComponent<MeshCollider>().enabled = MapController.sInstance.GetMapGrid(allGridCoord).m_ObjectType == -1;
                        ObjectManager objManager = gameObj.GetComponent<ObjectManager>();
                        if (objManager != null)
                        {
                            objManager.SpriteLoad(MapController.AREA.NONE, delegate
                            {
                                UIArea2.I.Warp(obstacle, isFirstArea);
                            });
                            objManager.SetOnMap(allGridCoord, (int)obstacle);
                            if (!m_FieldList.Contains(objManager))
                            {
                                m_FieldList.Add(objManager);
                            }
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Instantiates the prefab named by ItemNameCache for _itemID, places it at _coord with the
    /// item's integer value as its id, and optionally turns it. Objects placed this way are not
    /// added to m_FieldList.
    /// </summary>
    private void SetObject(ItemList _itemID, Vector2Int _coord, Transform _parent, bool _isTurn = false)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(GetItemPrefab(ItemNameCache.ToStringCache(_itemID)));
        // With a null _parent, the instance stays at the scene root, where Instantiate put it.
        if (_parent != null)
        {
            gameObject.transform.parent = _parent;
        }
        gameObject.transform.name = gameObject.transform.name.Replace("(Clone)", string.Empty);
        ObjectManager component = gameObject.GetComponent<ObjectManager>();
        if (component != null)
        {
            component.SpriteLoad(MapController.AREA.NONE, null);
            component.SetOnMap(_coord, (int)_itemID);
            if (_isTurn)
            {
                component.ObjectTurn();
            }
        }
    }

    /// <summary>
    /// Runs the destroy steps (a save and a background action log) before asking Native to end the
    /// process. It does not check the load flag the event handlers use, and it needs sInstance to
    /// be set.
    /// </summary>
    public static void ApplicationTerminate()
    {
        sInstance.NativeOnDestroy();
        Native.ProcessKillCommit();
    }

    public static void AllLocalNotificationSend()
    {
        // Unity's == null also treats a destroyed object as null, so calls made while the
        // controller or its notification component is absent or destroyed do nothing.
        if (!(sInstance == null) && !(sInstance.m_LocalNotification == null))
        {
            sInstance.m_LocalNotification.AllLocalNotificationSend();
        }
    }

    private void OnApplicationQuit()
    {
        // A quit that comes while loading is still running neither saves nor sends the background
        // log.
        if (SaveDataManager.GetLoadFinishFlag())
        {
            NativeOnDestroy();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // Until loading finishes, pause and resume are both ignored, including the notification
        // handling.
        if (!SaveDataManager.GetLoadFinishFlag())
        {
            return;
        }
        if (pause)
        {
            // The log lines appear only in builds where Property.release is false.
            if (!Property.release)
            {
                Debug.Log("UnityPause");
            }
            NativeOnPause();
            // Notifications are scheduled after the save and backup steps in NativeOnPause have
            // run.
            AllLocalNotificationSend();
        }
        else
        {
            if (!Property.release)
            {
                Debug.Log("UnityResume");
            }
            NativeOnResume();
            // Resuming cancels every pending local notification, so ones scheduled at the last
            // pause do not fire while the app is open.
            LocalNotificationPlugin.CancelAll();
        }
    }

    private void NativeOnStart()
    {
    }

    /// <summary>
    /// Recreates star rocks, opens the login bonus, refreshes the server status and starts the
    /// CheckLineMatching coroutine. The present box is checked only while no fishing point is
    /// active and no fishing popup is showing.
    /// </summary>
    private void NativeOnResume()
    {
        CreateStarRock();
        OpenLogInBonus(true);
        if (!FishingPoint.IsActive && !FishingController.sInstance.m_FishingPoint.IsFishingPopup)
        {
            CheckPresentBox();
        }
        SetServerStatus();
        StartCoroutine(CheckLineMatching());
        // m_ResumeTime is recorded last; NativeOnPause and NativeOnDestroy pass it to GetDiffTime
        // for their background action log.
        m_ResumeTime = GetNowTime();
    }

    private void NativeOnPause()
    {
        // The flag is cleared before saving and sending the log.
        WebRequest.m_CheckingRubyFlag = false;
        SaveAll();
        // The backup is taken from the data SaveAll has just written, so the backup matches the
        // saved state.
        SaveDataManager.Backup(SaveDataManager.GetAllSaveData(), null, true);
        long diffTime = GetDiffTime(m_ResumeTime);
        // The long difference is narrowed with an unchecked cast, so only values within int range
        // arrive unchanged.
        WebRequest.sInstance.sendGoBackgroundActionLog((int)diffTime);
    }

    /// <summary>
    /// Matches the pause path except that it neither clears the flag nor makes a backup.
    /// </summary>
    private void NativeOnDestroy()
    {
        SaveAll();
        long diffTime = GetDiffTime(m_ResumeTime);
        WebRequest.sInstance.sendGoBackgroundActionLog((int)diffTime);
    }

    /// <summary>
    /// Runs SavePrepare first, then SaveDataManager.Save, and finally PlayerPrefs.Save, which
    /// writes any PlayerPrefs changes to disk.
    /// </summary>
    public static void SaveAll()
    {
        SavePrepare();
        SaveDataManager.Save();
        PlayerPrefs.Save();
    }

    public static void CameraFarOff()
    {
        // Puts the far plane just 0.01 past the near plane, so almost no depth lies inside the
        // view; for example, a near plane of 0.3 gives a far plane of 0.31.
        sInstance.m_MainCamera.farClipPlane = sInstance.m_MainCamera.nearClipPlane + 0.01f;
    }

    public static void CameraFarOn()
    {
        // Always restores a fixed 2000, not whatever far plane value was set before CameraFarOff
        // was called.
        sInstance.m_MainCamera.farClipPlane = 2000f;
    }
}
