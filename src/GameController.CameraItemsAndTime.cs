/*
 * Moves the game camera toward a tapped object and holds the item lookup tables, game-clock
 * helpers and map spawn routines. SetCameraPositionDiff and SetCameraMoveOrder turn an object's
 * world position into a target camera position in m_ToCameraPos and raise a flag. CameraMove and
 * CameraSize then ease the camera toward m_ToCameraPos and m_ApproachCameraSize with Lerp on every
 * call, and TouchCameraMoveReset clears those flags and step values. The item helpers read
 * name2item and objectId2item, which _InitializeItemTable fills from m_ItemList, so that method
 * must run before any lookup. Times are DateTime ticks of 100 ns, which GetNowTime can shift by a
 * debug offset, and CreateStarRock uses them to work out how many rocks are due since the last
 * recorded spawn.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

// ゲーム中にデータの計算や保存を行う
public partial class GameController : MonoBehaviour
{
    /// <summary>
    /// Moves the camera the fraction m_CameraMoveDeltaTime of the remaining distance to
    /// m_ToCameraPos, so repeated calls slow down as the camera nears the target. With x at 0, a
    /// target of 10 and a step of 0.1, x goes to 1, then 1.9, then 2.71. Mathf-style Lerp clamps
    /// the step to 0..1, so 0 leaves the camera in place and 1 snaps it to the target.
    /// </summary>
    private void CameraMove()
    {
        sInstance.m_MainCamera.transform.position = Vector3.Lerp(sInstance.m_MainCamera.transform.position, sInstance.m_ToCameraPos, m_CameraMoveDeltaTime);
    }

    /// <summary>
    /// Eases both the main camera and the touch-assist camera toward m_ApproachCameraSize by the
    /// same fraction. The two zoom levels therefore stay equal if they start equal. Mathf.Lerp
    /// clamps m_CameraSizeDeltaTime to 0..1.
    /// </summary>
    private void CameraSize()
    {
        sInstance.m_MainCamera.orthographicSize =
            Mathf.Lerp(sInstance.m_MainCamera.orthographicSize, m_ApproachCameraSize, m_CameraSizeDeltaTime);
        sInstance.m_TouchController.m_TouchAssistCamera.orthographicSize =
            Mathf.Lerp(sInstance.m_TouchController.m_TouchAssistCamera.orthographicSize, m_ApproachCameraSize, m_CameraSizeDeltaTime);
    }

    /// <summary>
    /// Sets the camera target for a tapped object. It resolves the object, checks
    /// IsMoveCameraPermitted and reads the footprint value sideDiamond. It raises the aim point,
    /// converts it to viewport space and compares it with a box chosen by footprint and object
    /// name. Only an axis that falls outside the box gets a new camera coordinate.
    /// </summary>
    public static void SetCameraPositionDiff(UnityEngine.Vector3 position, UnityEngine.Transform hitObject)
    {
        AnimalManager animalManager = hitObject.GetComponent<AnimalManager>();
        if (animalManager != null)
        {
            // A hit on an animal is redirected to its parent. The permission check, the footprint
            // and the aim point below then all come from the parent object rather than from the
            // tap point.
            hitObject = animalManager.m_Parent;
            position = hitObject.position;
        }

        // A refused object returns before m_FocusObject or any camera field is written, so the
        // previous focus and target stay in place.
        if (!IsMoveCameraPermitted(hitObject))
        {
            return;
        }

        // The focus is stored before the footprint lookup. It still changes when the object then
        // has neither an ObjectManager nor an ExplorerManager and the method logs an error and
        // returns.
        sInstance.m_FocusObject = hitObject;

        ObjectManager objectManager = hitObject.GetComponent<ObjectManager>();
        // The switches below handle only the values 1, 4, 9 and 16. Any other value logs an error
        // and leaves the offset at 0 and all four view bounds at 0.
        int sideDiamond = 0;
        if (objectManager != null)
        {
            sideDiamond = objectManager.m_SideDiamond;
        }
        else
        {
            ExplorerManager explorerManager = hitObject.GetComponent<ExplorerManager>();
            if (explorerManager != null)
            {
                sideDiamond = explorerManager.GetSideDiamond();
            }
            else
            {
                Debug.LogError("Invalid object specified. " + hitObject.name);
                return;
            }
        }

        // This is a world-space lift added to the aim point, so the camera centres above the
        // object's base. Most footprint-1 objects get 2, TREE1 to TREE3 get 8, the named fruit
        // trees get 5 and TREEBIG5 gets 4. Footprints 4, 9 and 16 get 4, 6 and 8.
        float offset = 0;
        switch (sideDiamond)
        {
            case 1:
                offset = 2f;
                // Tree matching compares the GameObject name with the enum member's ToString. The
                // name must equal the enum member name exactly, with no clone suffix.
                if (hitObject.name == ItemList.TREE1.ToString() ||
                    hitObject.name == ItemList.TREE2.ToString() ||
                    hitObject.name == ItemList.TREE3.ToString())
                {
                    offset = 8f;
                }
                else
                if (hitObject.name == "APPLETREE"   ||
                    hitObject.name == "BANANATREE"  ||
                    hitObject.name == "CACAOTREE"   ||
                    hitObject.name == "COCONUTTREE" ||
                    hitObject.name == "PEARTREE"    ||
                    hitObject.name == "ALMONDTREE" )
                {
                    offset = 5f;
                }
                else
                if (hitObject.name == ItemList.TREEBIG5.ToString())
                {
                    offset = 4f;
                }
                break;
            case 4:
                offset = 4f;
                break;
            case 9:
                offset = 6f;
                break;
            case 16:
                offset = 8f;
                break;
            default:
                Debug.LogError("Invalid diamond side specified.");
                break;
        }

        // Vector3 is a value type, so this changes only the local copy of the position and does
        // not move the object.
        position.y = position.y + offset;

        Vector2 viewportPosition = Vector2.zero;
        // WorldToViewportPoint returns a Vector3, and assigning it to a Vector2 drops z. Viewport
        // x and y run from 0 at bottom-left to 1 at top-right and go outside that range when the
        // point is off screen.
        viewportPosition = sInstance.m_MainCamera.WorldToViewportPoint(position);

        sInstance.m_CameraMoveRate = 1.0f;
        sInstance.m_CameraMoveFlag = true;

        // These flags record which axes need to move. An axis left false keeps the camera's
        // current coordinate when the target is built below.
        bool diffX = false;
        bool diffY = false;
        float changeX = 0f;
        float changeY = 0f;
        // These bounds form the viewport rectangle inside which the aim point may sit without
        // moving that axis. When no case sets them they stay 0, and then the max comparisons below
        // are true for any coordinate above 0.
        float VIEW_X_MAX = 0f, VIEW_X_MIN = 0f;
        float VIEW_Y_MAX = 0f, VIEW_Y_MIN = 0f;

        switch (sideDiamond)
        {
            case 1:
                if (hitObject.name == "FIELD")
                {
                    // The box depends on the value HarvestActiveCount returns. A larger count
                    // narrows the box toward the lower right: x 0.3–0.9 with y 0.2–0.6 for 1–2, x
                    // 0.4–0.9 with y 0.2–0.4 for 3–5, and x 0.5–0.9 with y 0.2–0.3 for 6–13. Any
                    // other count only logs a message and leaves the bounds at 0.
                    switch (HarvestActiveCount())
                    {
                        case 1:
                        case 2:
                            VIEW_X_MAX = 0.9f;
                            VIEW_X_MIN = 0.3f;
                            VIEW_Y_MAX = 0.6f;
                            VIEW_Y_MIN = 0.2f;
                            break;
                        case 3:
                        case 4:
                        case 5:
                            VIEW_X_MAX = 0.9f;
                            VIEW_X_MIN = 0.4f;
                            VIEW_Y_MAX = 0.4f;
                            VIEW_Y_MIN = 0.2f;
                            break;
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                            VIEW_X_MAX = 0.9f;
                            VIEW_X_MIN = 0.5f;
                            VIEW_Y_MAX = 0.3f;
                            VIEW_Y_MIN = 0.2f;
                            break;
                        default:
                            Debug.Log("Invalid number specified.");
                            break;
                    }
                }
                else
                if (hitObject.name == "FLOWERBED")
                {
                    // This uses the same three boxes as fields, keyed on GetActiveFlowerBedCount.
                    // The last band ends at 11, so counts from 12 up take the default case and
                    // keep zero bounds.
                    switch (GetActiveFlowerBedCount())
                    {
                        case 1:
                        case 2:
                            VIEW_X_MAX = 0.9f;
                            VIEW_X_MIN = 0.3f;
                            VIEW_Y_MAX = 0.6f;
                            VIEW_Y_MIN = 0.2f;
                            break;
                        case 3:
                        case 4:
                        case 5:
                            VIEW_X_MAX = 0.9f;
                            VIEW_X_MIN = 0.4f;
                            VIEW_Y_MAX = 0.4f;
                            VIEW_Y_MIN = 0.2f;
                            break;
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                            VIEW_X_MAX = 0.9f;
                            VIEW_X_MIN = 0.5f;
                            VIEW_Y_MAX = 0.3f;
                            VIEW_Y_MIN = 0.2f;
                            break;
                        default:
                            Debug.Log("Invalid number specified.");
                            break;
                    }
                }
                else
                if (hitObject.name == ItemList.TREE1.ToString() ||
                    hitObject.name == ItemList.TREE2.ToString() ||
                    hitObject.name == ItemList.TREE3.ToString() ||
                    hitObject.name == "APPLETREE" ||
                    hitObject.name == "BANANATREE" ||
                    hitObject.name == "CACAOTREE" ||
                    hitObject.name == "COCONUTTREE" ||
                    hitObject.name == "PEARTREE" ||
                    hitObject.name == "ALMONDTREE")
                {
                    VIEW_X_MAX = 0.8f;
                    VIEW_X_MIN = 0.3f;
                    VIEW_Y_MAX = 0.7f;
                    VIEW_Y_MIN = 0.3f;
                }
                else
                if (hitObject.name == ItemList.TREEBIG5.ToString())
                {
                    VIEW_X_MAX = 0.9f;
                    VIEW_X_MIN = 0.1f;
                    VIEW_Y_MAX = 0.7f;
                    VIEW_Y_MIN = 0.3f;
                }
                else
                {
                    // Any other footprint-1 object uses x 0.3–0.9 and y 0.2–0.7.
                    VIEW_X_MAX = 0.9f;
                    VIEW_X_MIN = 0.3f;
                    VIEW_Y_MAX = 0.7f;
                    VIEW_Y_MIN = 0.2f;
                }
                break;
            case 4:
                VIEW_X_MAX = 0.9f;
                VIEW_X_MIN = 0.1f;
                VIEW_Y_MAX = 0.7f;
                VIEW_Y_MIN = 0.3f;
                break;
            case 9:
                VIEW_X_MAX = 0.8f;
                VIEW_X_MIN = 0.2f;
                VIEW_Y_MAX = 0.7f;
                VIEW_Y_MIN = 0.4f;
                break;
            case 16:
                VIEW_X_MAX = 0.7f;
                VIEW_X_MIN = 0.3f;
                VIEW_Y_MAX = 0.7f;
                VIEW_Y_MIN = 0.5f;
                break;
            default:
                Debug.LogError("Invalid diamond side specified.");
                break;
        }

        // A processing facility skips the box test and always moves on both axes. The chosen
        // viewport point becomes the camera's new x and y, so the object ends at viewport x 0.5 +
        // 0.2 = 0.7 and y 0.1 + ratio. At an orthographic size of 25, ratio is 0.2, so the object
        // sits at y 0.3. Zooming out raises it further.
        ProcessingFacilityManager processingFacilityManager = hitObject.GetComponent<ProcessingFacilityManager>();
        if (processingFacilityManager != null)
        {
            // カメラ位置補正加算値加算
            float ratio = sInstance.m_MainCamera.orthographicSize / 25f * 0.2f;
            diffX = true;
            diffY = true;
            changeX = viewportPosition.x - 0.7f + 0.5f;
            changeY = viewportPosition.y - 0.1f - ratio + 0.5f;
        }
        else
        {
            // 右はみだし
            if (viewportPosition.x < VIEW_X_MIN)
            {
                changeX = 0.5f - (VIEW_X_MIN - viewportPosition.x);
                diffX = true;
            }
            else
            // 左はみだし
            if (viewportPosition.x > VIEW_X_MAX)
            {
                // A point past the right edge shifts the centre right by the overshoot. With MAX
                // 0.9 and x 1.1, changeX is 0.7 and the object ends at 0.9.
                changeX = 0.5f + (viewportPosition.x - VIEW_X_MAX);
                diffX = true;
            }

            // 上はみだし
            if (viewportPosition.y > VIEW_Y_MAX)
            {
                // This is the same rule on y. With MAX 0.7 and y 0.9, changeY is 0.7 and the
                // object ends at 0.7.
                changeY = 0.5f + (viewportPosition.y - VIEW_Y_MAX);
                diffY = true;
            }
            else
            // 下はみだし
            if (viewportPosition.y < VIEW_Y_MIN)
            {
                // Below the bottom edge, MIN 0.2 and y 0.05 give changeY 0.35, and the object ends
                // at 0.2.
                changeY = 0.5f - (VIEW_Y_MIN - viewportPosition.y);
                diffY = true;
            }
        }

        // An axis that did not overflow still has 0 here and is converted too. Its world value is
        // discarded in favour of the camera's current coordinate when diffX or diffY is false.
        viewportPosition = new Vector2(changeX, changeY);
        // ターゲット取得
        sInstance.m_FromCameraPos = sInstance.m_MainCamera.transform.position;
        // ViewportToWorldPoint receives z 0 from the Vector2. Only x and y of the result are used
        // below, and z is taken from the camera.
        sInstance.m_ToCameraPos = sInstance.m_MainCamera.ViewportToWorldPoint(viewportPosition);

        if (diffX == true || diffY == true)
        {
            float posX = (diffX == true) ? sInstance.m_ToCameraPos.x : sInstance.m_MainCamera.transform.position.x;
            float posY = (diffY == true) ? sInstance.m_ToCameraPos.y : sInstance.m_MainCamera.transform.position.y;
            // The camera's own z is kept so it stays at its depth. Only the overflowing axes take
            // the computed coordinate.
            sInstance.m_ToCameraPos = new Vector3(posX, posY, sInstance.m_MainCamera.transform.position.z);
            sInstance.m_CameraMoveFlag = true;

            // m_DiffCameraPosition is read from this static method without sInstance, so it is a
            // static field. It holds the offset from the target to the camera at the moment the
            // move starts.
            m_DiffCameraPosition = sInstance.m_MainCamera.transform.position - sInstance.m_ToCameraPos;
        }
        else
        {
            // Nothing overflowed, so the move flag is lowered and the stored offset is zero.
            sInstance.m_CameraMoveFlag = false;
            m_DiffCameraPosition = Vector3.zero;
        }

        // カメラの時間
        sInstance.m_CameraMoveRate = 1.0f;
    }

    /// <summary>
    /// Decides whether tapping an object may move the camera. The first check that returns decides
    /// the result, so the order matters. Blocked names and blocking components come first. Next
    /// come per-type state checks, where mostly an idle state allows the move. A state that does
    /// not allow it falls through to the later checks rather than returning false, and anything
    /// that matches nothing ends at false.
    /// </summary>
    private static bool IsMoveCameraPermitted(Transform hitObj)
    {
        // These are exact, case-sensitive name matches that refuse the move before any component
        // is looked at.
        switch (hitObj.name)
        {
            case "OverBridgeFieldCollider":
            case "BushCollider":
            case "Bg_Wavegradetion":
            case "TutorialCover":
                return false;
        }

        // These components refuse the move even when the same object also carries one of the
        // managers that would allow it below.
        if( hitObj.GetComponent<ExtendFieldManager>() != null )
        {
            return false;
        }

        if( hitObj.GetComponent<FieldCautionSpawner>() != null )
        {
            return false;
        }

        if( hitObj.GetComponent<BalloonAnimationManager>() != null )
        {
            return false;
        }

        // 畑
        FieldManager fieldManager = hitObj.GetComponent<FieldManager>();
        // A field is allowed only in state NONE. In any other state the checks continue with the
        // later components.
        if (fieldManager != null )
        {
		    if( fieldManager.m_State == FieldManager.FieldState.NONE )
		    {
                return true;
		    }
        }

        // 花壇
        FlowerBedManager flowerBedManager = hitObj.GetComponent<FlowerBedManager>();
        if( flowerBedManager != null )
        {
            if (flowerBedManager.m_GrowState == FlowerBedManager.GrowState.NONE)
            {
                return true;
            }
        }

        // 探検エリア
        ExplorerManager explorerManager = hitObj.GetComponent<ExplorerManager>();
        if (explorerManager != null)
        {
            if (explorerManager.m_ExplorerState == ExplorerManager.ExplorerState.NONE)
            {
                return true;
            }
        }

        // 加工施設
        ProcessingFacilityManager processingFacilityManager = hitObj.GetComponent<ProcessingFacilityManager>();
        if( processingFacilityManager != null )
        {
            // A facility that is unfinished or holds no completed items is refused at once.
            // Otherwise nothing is returned here, and the answer comes from the later components,
            // ending in false if none of them match.
            if (!processingFacilityManager.GetBuildingCompletionFlag() || processingFacilityManager.GetCompletionItemCount() == 0)
            {
                return false;
            }
        }

        // 動物が発生して収穫物が無く、かつ成長中の独立動物がいない場合にカメラが移動できる。
        // 動物
        DomesticAnimalManager domesticAnimalManager = hitObj.GetComponent<DomesticAnimalManager>();
        if( domesticAnimalManager != null )
        {
            // Both conditions must hold: no completed items, and ActiveAnimalAllGrowing returning
            // false. Failing either one falls through to the later checks.
            if (domesticAnimalManager.GetCompletionItemCount() == 0)
            {
                if (!domesticAnimalManager.ActiveAnimalAllGrowing())
                {
                    return true;
                }
            }
        }

        AnimalManager animalManager = hitObj.GetComponent<AnimalManager>();
        if (animalManager != null)
        {
            // An AnimalManager decides the result on its own, since both branches return. No check
            // below it runs for such an object.
            if (animalManager.m_State != AnimalManager.AnimalState.NONE)
            {
                return false;
            }

            return true;
        }

        // 栽培果実
        FruitManager fruitManager = hitObj.GetComponent<FruitManager>();
        if( fruitManager != null )
        {
            // The tree state is read from the fruit's parent, so a FruitManager must have a parent
            // Transform. Without one, the GetComponent call throws a NullReferenceException.
            TreeManager tmpTreeManager = fruitManager.transform.parent.GetComponent<TreeManager>();

            if( tmpTreeManager != null )
            {
                // NONE and WAIT allow the move. Every other tree state falls through to the later
                // checks.
                if (tmpTreeManager.m_State == TreeManager.TreeState.NONE || tmpTreeManager.m_State == TreeManager.TreeState.WAIT)
                {
                    return true;
                }
            }
        }


        // 果樹
        TreeManager treeManager = hitObj.GetComponent<TreeManager>();
        if( treeManager != null )
        {
            if (treeManager.m_State == TreeManager.TreeState.NONE || treeManager.m_State == TreeManager.TreeState.WAIT)
            {
                return true;
            }
        }

        // 障害物
        ObstacleTreeManager obsManager = hitObj.GetComponent<ObstacleTreeManager>();
        // Obstacle trees and rocks are always allowed, whatever their state.
        if( obsManager != null )
        {
            return true;
		}

        // 岩
        RockManager rockManager = hitObj.GetComponent<RockManager>();
        if( rockManager != null )
        {
            return true;
        }

        // An object carrying none of the recognised components, or whose state did not allow it
        // above, is refused.
        return false;
    }


    // オーダー用
    // 通知品を収穫後のカメラ移動
    public static void SetCameraMoveOrder(UnityEngine.Vector3 position, UnityEngine.Transform hitObject)
    {
        // Sets the camera target after an order item is harvested. The new viewport centre is 2·x
        // − 0.8 and 2·y − 0.2, rounded to tenths. For an object at (0.6, 0.4), the centre becomes
        // (0.4, 0.6). Mathf.Round sends exact halves to the even neighbour. No permission check
        // runs, and m_DiffCameraPosition is not updated.
        sInstance.m_FocusObject = hitObject;

        Vector2 viewportPosition = Vector2.zero;
        viewportPosition = sInstance.m_MainCamera.WorldToViewportPoint(position);

        float x = viewportPosition.x - 0.8f;
        float y = viewportPosition.y - 0.2f;

        float resultX = viewportPosition.x + x;
        float resultY = viewportPosition.y + y;

        resultX = Mathf.Round(resultX * 10) / 10;
        resultY = Mathf.Round(resultY * 10) / 10;

        viewportPosition = new Vector2(resultX, resultY);

        sInstance.m_FromCameraPos = sInstance.m_MainCamera.transform.position;
        sInstance.m_ToCameraPos = sInstance.m_MainCamera.ViewportToWorldPoint(viewportPosition);
        // Only m_CameraSizeFlag is raised here. m_CameraMoveFlag is left as it was.
        sInstance.m_CameraSizeFlag = true;

    }

    /// <summary>
    /// This instance overload sets a world target directly. It skips the permission check, the
    /// viewport math, m_FromCameraPos and m_DiffCameraPosition.
    /// </summary>
    public void SetCameraPositionDiff( Vector3 toPosition )
    {
        m_CameraMoveFlag = true;
        m_ToCameraPos = toPosition;
    }

    /// <summary>
    /// Only the zoom target and its flag are set. The zoom step m_CameraSizeDeltaTime is left
    /// untouched.
    /// </summary>
    public void SetCameraSize( float toSize)
    {
        m_CameraSizeFlag = true;
        m_ApproachCameraSize = toSize;

    }

    // ドラッグ中リングが表示されている間の関数制限を開放する
    public static void TouchCameraMoveReset()
    {
        // Both flags are lowered and both steps are set to 0. If CameraMove or CameraSize still
        // run, a Lerp with a step of 0 leaves the camera where it is.
        sInstance.m_CameraSizeFlag = false;
        sInstance.m_CameraSizeDeltaTime = 0;
        sInstance.m_CameraMoveFlag = false;
        sInstance.m_CameraMoveDeltaTime = 0;
    }

    // デバック用レベルアップ
    public static void DeBugAddLevel( int level )
    {
        // レベル情報 
        LevelController LC = sInstance.m_LevelController;

        // アイテム情報
        ItemListParam IC = sInstance.m_ItemList;
        int unLockItemCount = 0;

        // レベル解放アイテムをここで作成し、解床を行う
        var levelUnLockItem = new List<ItemList>();

        // Both thresholds test the target level, current plus level. Reaching 2 enables the shop
        // button, and reaching 5 enables the order-line button.
        if( PlayerController.GetLevel() + level >= 2 )
        {
            // ショップアイテム解禁
            TutorialController.sInstance.ActiveShopButton();
        }

        // 索引ライン定義
        if( PlayerController.GetLevel() + level >= 5 )
        {
            TutorialController.sInstance.ActiveOrderLineButton();
        }

        // This walks LevelController rows from current + 1 up to, but not including, current +
        // level. From level 5 with level 3, it handles rows 6 and 7. GetLevel is read again in
        // each test of the loop condition.
        for (int i = PlayerController.GetLevel() + 1; i < PlayerController.GetLevel() + level; i++)
        {
            // LevelUnLockItem_0と同じようにショップ品を取得
            if (LC.Param[i].LevelUnLockItem_0 != ItemList.NONE)
            {
                // Each of the six slots is handled the same way. A NONE slot is skipped, and the
                // item must have its FunctionType unlocked. A qualifying item is recorded and
                // granted its LevelUnLockItemCount if that is above 0. If its ShopType is neither
                // NONE nor DUMMY, it is also added to the new-shop list, the shop line and the
                // colour variations. IC.Param is indexed by the enum value, so the array order
                // must follow ItemList.
                if (FunctionController.I.IsFunctionUnlocked(IC.Param[(int)LC.Param[i].LevelUnLockItem_0].FunctionType))
                {
                    levelUnLockItem.Add(LC.Param[i].LevelUnLockItem_0);

                    // 品数の追加
                    if (0 < LC.Param[i].LevelUnLockItemCount_0)
                    {
                        PlayerController.AddItemCount(LC.Param[i].LevelUnLockItem_0, LC.Param[i].LevelUnLockItemCount_0);
                    }

                    if (IC.Param[(int)LC.Param[i].LevelUnLockItem_0].ShopType != ShopType.NONE && IC.Param[(int)LC.Param[i].LevelUnLockItem_0].ShopType != ShopType.DUMMY)
                    {
                        unLockItemCount++;

                        PlayerController.AddNewShopItemList(LC.Param[i].LevelUnLockItem_0);
                        PlayerController.AddShopLineItemList(LC.Param[i].LevelUnLockItem_0);
                        PlayerController.ColorVariationDecoAdd(LC.Param[i].LevelUnLockItem_0);
                    }
                }
            }

            // LevelUnLockItem_1と同じようにショップ品を取得
            if (LC.Param[i].LevelUnLockItem_1 != ItemList.NONE)
            {
                if (FunctionController.I.IsFunctionUnlocked(IC.Param[(int)LC.Param[i].LevelUnLockItem_1].FunctionType))
                {
                    levelUnLockItem.Add(LC.Param[i].LevelUnLockItem_1);

                    // 品数の追加
                    if (0 < LC.Param[i].LevelUnLockItemCount_1)
                    {
                        PlayerController.AddItemCount(LC.Param[i].LevelUnLockItem_1, LC.Param[i].LevelUnLockItemCount_1);
                    }

                    if (IC.Param[(int)LC.Param[i].LevelUnLockItem_1].ShopType != ShopType.NONE && IC.Param[(int)LC.Param[i].LevelUnLockItem_1].ShopType != ShopType.DUMMY)
                    {
                        unLockItemCount++;

                        PlayerController.AddNewShopItemList(LC.Param[i].LevelUnLockItem_1);
                        PlayerController.AddShopLineItemList(LC.Param[i].LevelUnLockItem_1);
                        PlayerController.ColorVariationDecoAdd(LC.Param[i].LevelUnLockItem_1);
                    }
                }
            }

            // LevelUnLockItem_2と同じようにショップ品を取得
            if (LC.Param[i].LevelUnLockItem_2 != ItemList.NONE)
            {
                if (FunctionController.I.IsFunctionUnlocked(IC.Param[(int)LC.Param[i].LevelUnLockItem_2].FunctionType))
                {

                    levelUnLockItem.Add(LC.Param[i].LevelUnLockItem_2);

                    // 品数の追加
                    if (0 < LC.Param[i].LevelUnLockItemCount_2)
                    {
                        PlayerController.AddItemCount(LC.Param[i].LevelUnLockItem_2, LC.Param[i].LevelUnLockItemCount_2);
                    }

                    if (IC.Param[(int)LC.Param[i].LevelUnLockItem_2].ShopType != ShopType.NONE && IC.Param[(int)LC.Param[i].LevelUnLockItem_2].ShopType != ShopType.DUMMY)
                    {
                        unLockItemCount++;

                        PlayerController.AddNewShopItemList(LC.Param[i].LevelUnLockItem_2);
                        PlayerController.AddShopLineItemList(LC.Param[i].LevelUnLockItem_2);
                        PlayerController.ColorVariationDecoAdd(LC.Param[i].LevelUnLockItem_2);
                    }
                }
            }

            // LevelUnLockItem_3と同じようにショップ品を取得
            if (LC.Param[i].LevelUnLockItem_3 != ItemList.NONE)
            {
                if (FunctionController.I.IsFunctionUnlocked(IC.Param[(int)LC.Param[i].LevelUnLockItem_3].FunctionType))
                {
                    levelUnLockItem.Add(LC.Param[i].LevelUnLockItem_3);

                    // 品数の追加
                    if (0 < LC.Param[i].LevelUnLockItemCount_3)
                    {
                        PlayerController.AddItemCount(LC.Param[i].LevelUnLockItem_3, LC.Param[i].LevelUnLockItemCount_3);
                    }

                    if (IC.Param[(int)LC.Param[i].LevelUnLockItem_3].ShopType != ShopType.NONE && IC.Param[(int)LC.Param[i].LevelUnLockItem_3].ShopType != ShopType.DUMMY)
                    {
                        unLockItemCount++;

                        PlayerController.AddNewShopItemList(LC.Param[i].LevelUnLockItem_3);
                        PlayerController.AddShopLineItemList(LC.Param[i].LevelUnLockItem_3);
                        PlayerController.ColorVariationDecoAdd(LC.Param[i].LevelUnLockItem_3);
                    }
                }
            }

            // LevelUnLockItem_4と同じようにショップ品を取得
            if (LC.Param[i].LevelUnLockItem_4 != ItemList.NONE)
            {
                if (FunctionController.I.IsFunctionUnlocked(IC.Param[(int)LC.Param[i].LevelUnLockItem_4].FunctionType))
                {
                    levelUnLockItem.Add(LC.Param[i].LevelUnLockItem_4);

                    // 品数の追加
                    if (0 < LC.Param[i].LevelUnLockItemCount_4)
                    {
                        PlayerController.AddItemCount(LC.Param[i].LevelUnLockItem_4, LC.Param[i].LevelUnLockItemCount_4);
                    }

                    if (IC.Param[(int)LC.Param[i].LevelUnLockItem_4].ShopType != ShopType.NONE && IC.Param[(int)LC.Param[i].LevelUnLockItem_4].ShopType != ShopType.DUMMY)
                    {
                        unLockItemCount++;

                        PlayerController.AddNewShopItemList(LC.Param[i].LevelUnLockItem_4);
                        PlayerController.AddShopLineItemList(LC.Param[i].LevelUnLockItem_4);
                        PlayerController.ColorVariationDecoAdd(LC.Param[i].LevelUnLockItem_4);
                    }
                }
            }

            // LevelUnLockItem_5と同じようにショップ品を取得
            if( LC.Param[i].LevelUnLockItem_5 != ItemList.NONE )
            {
                if (FunctionController.I.IsFunctionUnlocked(IC.Param[(int)LC.Param[i].LevelUnLockItem_5].FunctionType))
                {
                    levelUnLockItem.Add(LC.Param[i].LevelUnLockItem_5);

                    // 品数の追加
                    if (0 < LC.Param[i].LevelUnLockItemCount_5)
                    {
                        PlayerController.AddItemCount(LC.Param[i].LevelUnLockItem_5, LC.Param[i].LevelUnLockItemCount_5);
                    }

                    if( IC.Param[ (int)LC.Param[i].LevelUnLockItem_5 ].ShopType != ShopType.NONE && IC.Param[ (int)LC.Param[i].LevelUnLockItem_5 ].ShopType != ShopType.DUMMY )
                    {
                        unLockItemCount++;

                        PlayerController.AddNewShopItemList(LC.Param[i].LevelUnLockItem_5);
                        PlayerController.AddShopLineItemList(LC.Param[i].LevelUnLockItem_5);
                        PlayerController.ColorVariationDecoAdd(LC.Param[i].LevelUnLockItem_5);
                    }
                }
            }

        }

        // デバック用レベルアップ
        PlayerController.sInstance.m_Level = PlayerController.GetLevel() + level - 1 ;
        PlayerController.sInstance.m_DummyLevel = PlayerController.GetDummyLevel() + level - 1 ;

        PlayerController.AddLevel();
        PlayerController.AddDummyLevel();

    }

    // 現在使われている畑の中のアイテムを数える
    public static int GetFieldItemCount( ItemList item )
    {
        // Counts an item across three independent sources: in-use fields, growing fruit trees and
        // active animals in their enclosures. The counts are added together, so an item that
        // matches more than one block is counted in each.
        ItemListParam IC = sInstance.m_ItemList;
        int itemCount = 0;

        // ElementAtOrDefault returns null instead of throwing when the enum value is past the end
        // of Param. That case logs the value and the array length and returns 0.
        ItemListParam.InnerClass param = IC.Param.ElementAtOrDefault( (int)item );
        if( param == null )
        {
            Debug.LogError( item + " int:" + (int)item + " length:" + IC.Param.Length );
            return 0;
        }

        // Only items whose ShopType is DUMMY are counted in fields. A field counts when its state
        // is not NONE and it is growing exactly this item.
        if( IC.Param[ (int)item ].ShopType == ShopType.DUMMY )
        {
            foreach( Transform fieldTransform in sInstance.m_FieldBox.transform )
            {
                // 畑が使われているかどうか
                FieldManager field = fieldTransform.GetComponent<FieldManager>();
                if( field != null )
                {
                    // 畑が使われていて、育てている果物と観光アイテムが一緒だたら数える
                    if( field.m_State != FieldManager.FieldState.NONE && field.m_GrowItem == item )
                    {
                        itemCount++;
                    }
                }
            }
        }

        // 果樹を数えるもの
        if (item == ItemList.BANANA ||
            item == ItemList.APPLE ||
            item == ItemList.CACAO ||
            item == ItemList.COCONUT ||
            item == ItemList.PEAR)
        {
            // Only BANANA, APPLE, CACAO, COCONUT and PEAR are looked up among trees. Trees in
            // state DIE or NONE are skipped, and a missing ValuableTreeBox adds nothing.
            Transform valuableTreeBox = sInstance.m_Game.transform.FindChild("ValuableTreeBox");

            if (valuableTreeBox != null)
            {
                foreach (Transform tmpGameObject in valuableTreeBox)
                {
                    TreeManager tm = tmpGameObject.GetComponent<TreeManager>();
                    // 栽培した果樹があるかどうか
                    if (tm != null)
                    {
                        // 枯れていない栽培中の果樹で、目的の果物ならカウント
                        if (tm.m_State != TreeManager.TreeState.DIE && tm.m_State != TreeManager.TreeState.NONE &&
                            (ItemList)tm.m_GrowItem == item )
                        {
                            itemCount++;
                        }
                    }
                }
            }
        }

        if( item == ItemList.CHICKEN ||
            item == ItemList.BEE ||
            item == ItemList.COW ||
            item == ItemList.PIG )
        {
            string boxName = string.Empty;
            string objectListName = string.Empty;
            // Each animal maps to an enclosure box name and a child path holding one child per
            // animal slot. Every top-level child with that box name is scanned, so two boxes with
            // the same name add both totals.
            switch( item )
            {
            case ItemList.CHICKEN:
                boxName = "ChickenCoopBox";
                objectListName = "CHICKENCOOP/GameObject";
                break;
            case ItemList.BEE:
                boxName = "ApiaryBox";
                objectListName = "APIARY/GameObject";
                break;
            case ItemList.COW:
                boxName = "CowPastureBox";
                objectListName = "COWPASTURE/GameObject";
                break;
            case ItemList.PIG:
                boxName = "PigPenBox";
                objectListName = "PIGPEN/GameObject";
                break;
            }

            foreach( Transform tmpGameObject in sInstance.m_Game.transform )
            {
                if( tmpGameObject.name == boxName )
                {
                    Transform DomesticAnimalObjectListTransform = tmpGameObject.FindChild( objectListName );

                    if( DomesticAnimalObjectListTransform != null )
                    {
                        foreach( Transform animalTransform in DomesticAnimalObjectListTransform )
                        {
                            // Only activeSelf is tested. A slot that is itself active is counted
                            // even if a parent of it is inactive.
                            if( animalTransform.gameObject.activeSelf == true )
                            {
                                itemCount++;
                            }

                        }
                    }
                }
            }
        }

        return itemCount;
    }

    /// <summary>
    /// NONE returns null before indexing. Any other value indexes the Param array directly, so a
    /// value past its end throws an IndexOutOfRangeException.
    /// </summary>
    public static ItemListParam.InnerClass GetItemParam( ItemList item ) 
    {
        if (item == ItemList.NONE)
        {
            return null;
        }

        return sInstance.m_ItemList.Param[ (int)item ];
    }

    public static ItemListParam.InnerClass GetItemParamByObjectId(int id)
    {
        return sInstance.objectId2item[id];
    }

    public static int GetEnumCountByObjectId(int id)
    {
        var item = sInstance.objectId2item[id];
        // Returns the numeric ItemList value of the entry's ObjectName, not the object id that was
        // passed in.
        return (int)item.ObjectName;
    }

    /// <summary>
    /// Fills both lookup tables from m_ItemList, keyed by the ObjectName text and by ObjectId.
    /// Every name- and id-based helper below depends on this having run.
    /// </summary>
    private void _InitializeItemTable()
    {
        foreach( var param in m_ItemList.Param )
        {
            name2item.Add(param.ObjectName.ToString(), param);
            objectId2item.Add(param.ObjectId, param);
        }
    }

    private void _InitializeOrderListIsland2()
    {
        // The static Initialize flag makes this run Init on each row only once. Later calls, or a
        // missing m_OrderListIsland2, do nothing.
        if( m_OrderListIsland2 != null && global::OrderListIsland2.Initialize == false )
        {
            for( int i = 0; i < m_OrderListIsland2.Param.Length; ++i )
            {
                m_OrderListIsland2.Param[ i ].Init( m_OrderListIsland2.CustomerIdList );
            }
            global::OrderListIsland2.Initialize = true;
        }
    }

    public static bool IsExistItem(string name)
    {
        return sInstance.name2item.ContainsKey(name);
    }

    public static bool TryGetItemByName(string name, out ItemListParam.InnerClass item)
    {
        return sInstance.name2item.TryGetValue(name, out item);
    }

    public static ItemList GetItemNameByName( string name )
    {
        // An unregistered name logs an error and returns NONE instead of failing.
        if (!sInstance.name2item.ContainsKey(name))
        {
            Debug.LogError("Not Registry Accessory " + name);
            return ItemList.NONE;
        }

        return sInstance.name2item[name].ObjectName;
    }

    public static List<ItemListParam.InnerClass> GetItemsByShopType(ShopType type)
    {
        // Scans every entry of name2item on each call. The result follows that collection's
        // enumeration order.
        return sInstance.name2item.Where(c => c.Value.ShopType == type).Select(c => c.Value).ToList();
    }

    // ゲーム用の時間の取得
    public static long GetNowTime()
    {
        // Ticks are 100 ns units of local time. With the debug menu on, m_DeltaTime ticks are
        // added so tests can shift the game clock forward.
        long nowTime = System.DateTime.Now.Ticks;

        // デバッグ用に時間の差をつける
        if (Property.debugMenu == true)
        {
            nowTime += sInstance.m_DeltaTime;
        }

        return nowTime;

    }

    // 時間の差
    public static long GetDiffTime(long time)
    {
        // Ticks become seconds at 10,000,000 per second, and long division truncates toward zero.
        // A gap of 25,000,000 ticks gives 2. A time in the future gives a negative result.
        long nowTime = GetNowTime();

        // 秒数に桁直し
        long diffTime = (nowTime - time) / (10000000);

        return diffTime;
    }

    // 秒数に桁直し
    public static long GetAfterTime(long time)
    {
        long nowTime = GetNowTime();

        // Converts seconds to ticks at 10,000,000 per second, so 60 adds 600,000,000 ticks to now.
        long afterTime = nowTime + (time * 1000 * 1000 * 10);

        return afterTime;
    }

    public static long GetAfterTime(float time)
    {
        long nowTime = GetNowTime();

        // The float is scaled before the cast, so 1.5 seconds adds 15,000,000 ticks. Fractions
        // below one tick are cut off by the cast.
        long afterTime = nowTime + (long)(time * (1000 * 1000 * 10));

        return afterTime;
    }

    // 時短用ルビーの数をもらう
    public static int getShortageRubyCount(long time)
    {
        // Up to Define.ONE_MINUTE_PER_SEC the cost is 1. Above it, with q = time /
        // Define.ONE_MINUTE_PER_SEC, the cost is round(sqrt(5q + 20) / 5). For q = 10, sqrt(70) /
        // 5 ≈ 1.67, which gives 2. For q = 100, sqrt(520) / 5 ≈ 4.56, which gives 5. Math.Round
        // sends exact halves to the even neighbour.
        return (time <= Define.ONE_MINUTE_PER_SEC) ? 1 : (int)Math.Round((Mathf.Sqrt(5 * (time / Define.ONE_MINUTE_PER_SEC) + 20) / 5f));
    }

    // 秒数から時間 分に変更
    public string ConvertTimer(int second)
    {
        // Pads values below 10 with a leading zero. Under 60 s the format is 00:SS, under an hour
        // it is MM:SS, and otherwise HH:MM:SS. 45 gives 00:45, 125 gives 02:05 and 3725 gives
        // 01:02:05. Hours are not capped, so they can exceed two digits.
        Converter<int,string> FORMAT = (num) => { return (num >= 10 ? num.ToString() : "0" + num.ToString()); };

        int minute = second / 60;
        int hour;

        // 秒のみ表記
        if (second < 60)
        {
            return "00:" + FORMAT(second);

        }
        else
        // 分まで表記
        if (second < 3600)
        {
            return FORMAT(minute) + ":" + FORMAT(second - (60 * minute));

        }
        else
        // 時間まで表記
        {
            hour = minute / 60;

            minute -= 60 * hour;
            return FORMAT(hour) + ":" + FORMAT(minute) + ":" + FORMAT(second - ((3600 * hour) + (60 * minute)));
        }
    }

    private void CreateCatFood()
    {
        List<Vector2Int> tmpLeftCoords = MapController.sInstance.GetEmptyCoords();

        // With no empty coordinate, nothing is created.
        if( 0 >= tmpLeftCoords.Count ) return;

        // Random.Range with int arguments excludes the upper bound, so the index is always inside
        // the list.
        Vector2Int position = tmpLeftCoords[ UnityEngine.Random.Range( 0, tmpLeftCoords.Count ) ];

        GameObject sp = Instantiate( m_CatFood );
        // The food is parented under m_StarRockBox. CreateStarRock counts that box's children, so
        // food placed here counts toward the rock limit.
        sp.transform.parent = m_StarRockBox.transform;

        // Instantiate appends "(Clone)" to the name. Removing it makes the name equal the prefab
        // name again.
        sp.transform.name = sp.transform.name.Replace( "(Clone)", string.Empty );

        var obj = sp.GetComponent<ObjectManager>();
        obj.SetOnMap(position, 234);

        MapController.sInstance.SetEmptyCoord();
    }

	private void CreateFlowerSeed( )
	{
		// Below the flower-bed unlock level of the player's own island, nothing happens.
		if( FriendIslandController.GetLevelFromMyIsland( ) < FlowerBedSettings.FLOWERBED_UNLOCK_LV ) { return; }

		MapController.GridEnumerable tmpGrids = MapController.sInstance.GetAllGrids();

		// Scans every grid and counts those whose m_ObjectType equals 1135. With none, no
		// butterfly is spawned.
		int tmpFlowerCount = tmpGrids.Where(c => c.m_ObjectType == 1135).Count();
		if(0 == tmpFlowerCount) { return; }

		ButterflyAnimationManager tmpAnimationManager = AnimalController.sInstance.AppearButterflyInFriendIsland();
	}

	public void CreateStarRock()
	{
        // Rocks spawn only outside a friend's island and only on the first map.
        if (FriendIslandController.In()) { return; }
        if (PlayerController.I.GetMapType() != MAP_TYPE.FIRST_MAP) { return; }
        // The spawn work runs inside the success callback of an asynchronous parameter request.
        // The failure callback is empty, so a failed request spawns nothing and leaves the stored
        // time unchanged.
        WebRequest.sInstance.GetRockstarParam((RockstarMasterModel result) =>
        {
            ROCKSTAR_MAX_COUNT = result.maxStarNum;
            ROCKSTAR_RESPAWN_TIME = result.interval;
            // childCount includes everything under m_StarRockBox, not only rocks. At or above the
            // server maximum, nothing spawns.
            int rockCount = m_StarRockBox.transform.childCount;
            if (rockCount >= ROCKSTAR_MAX_COUNT)
            {
                return;
            }
            List<Vector2Int> tmpLeftCoords = MapController.sInstance.GetEmptyCoordsForRockStar();
            if (tmpLeftCoords.Count == 0)
            {
                return;
            }
            long time = GetStarRockTime();
            // A stored time of 0 is treated as no record, and nothing spawns.
            if (time == 0)
            {
                return;
            }

            long diffTime = GameController.GetDiffTime(time);
            // Whole hours since the last spawn, truncated, so 7,199 seconds count as 1. Dividing
            // by result.interval makes this the number of due spawns. That interval must be
            // nonzero, since integer division by 0 throws a DivideByZeroException.
            int div = (int)(diffTime / 3600);

            int rockCreateCount = div / ROCKSTAR_RESPAWN_TIME;

            int rockDiffCount = ROCKSTAR_MAX_COUNT - rockCount;

            // The due count is capped by free slots. After 10 hours with an interval of 3, 3 are
            // due. With a maximum of 5 and 4 present, only 1 is created.
            rockCreateCount = (rockDiffCount <= rockCreateCount) ? rockDiffCount : rockCreateCount;

            if (rockCreateCount <= 0)
            {
                return;
            }

            Debug.Log("ROCKSTAR_RESPAWN_TIME:"+ROCKSTAR_RESPAWN_TIME);
            // The stored time is reset to now after spawning, so hours beyond whole intervals are
            // dropped. In the example, 10 hours with an interval of 3 spawns 3, and the remaining
            // hour does not carry over.
            SetUpStarRock(tmpLeftCoords, rockCreateCount, result);

            // スター岩の動く間隔を再度現時点にセットする
            SetStarRockTime(GameController.GetNowTime());
        }, () =>
        {
        });
	}
}
