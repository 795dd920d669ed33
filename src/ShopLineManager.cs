/*
 * Runs the line of cats who bring orders to the shop, and settles an order when the player hands
 * over its items. Once a second it matches m_CatWaitTimeList, the pending arrival times, to the
 * free slots under MaxVisitorCount. When an entry's GetDiffTime turns positive, SetVisitor moves a
 * pooled or new cat from m_WaitCats into m_VisitCats with an order and, on the first map, a
 * walking path. AddItem tallies items per order slot for m_SelectOrderId; on completion it
 * consumes them, pays rewards and returns the cat to the pool. Departures may schedule refill
 * times, and UpformLine closes gaps on the first map.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Security.Cryptography;
using Ionic.Zlib;

public class ShopLineManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; static helpers such as MaxVisitorCount read through it, so they need
    /// this component to have woken first.
    /// </summary>
    public static ShopLineManager sInstance;
    /// <summary>
    /// Path anchors: entering cats start at m_ForSpawnPos and pass m_ForTurnPos; leaving cats walk
    /// via m_BackTurnPos to m_BackSpawnPos, which is also where new first-map characters are
    /// created.
    /// </summary>
    [SerializeField] Vector3 m_ForSpawnPos;
    [SerializeField] Vector3 m_ForTurnPos;
    [SerializeField] Vector3 m_BackSpawnPos;
    [SerializeField] Vector3 m_BackTurnPos;
    [SerializeField] OrderIsland1CatManager m_OrderCatPrefab;
    [SerializeField] OrderIsland1Character m_OrderCharacterPrefab;
    /// <summary>
    /// Slot i of the line: the final standing point and the approach point walked to just before
    /// it. _SetVisitor uses m_VisitCats.Count as the slot index, so these lists cap how many cats
    /// can stand in line.
    /// </summary>
    [SerializeField] List<Vector3> m_VisitorPosition = new List<Vector3>();
    [SerializeField] List<Vector3> m_VisitorPrePosition = new List<Vector3>();
    [SerializeField] GameObject m_OrderCharacterOptionPrefab;
    /// <summary>
    /// m_AllCats holds every cat ever instantiated; m_WaitCats is the idle pool and m_VisitCats the
    /// current line in slot order. A cat moves between the last two but stays in m_AllCats.
    /// </summary>
    public List<OrderIsland1CatManager> m_AllCats;
    public List<OrderIsland1CatManager> m_WaitCats;
    public List<OrderIsland1CatManager> m_VisitCats;
    /// <summary>
    /// Cat whose order is open; ClearCat and SetClearCat find it in m_AllCats by reference.
    /// </summary>
    public OrderIsland1CharaManager m_SelectCat;
    public GameObject m_ExpObj;
    public GameObject m_MoneyObj;
    /// <summary>
    /// Accumulated frame time for the once-per-second tick in Update.
    /// </summary>
    float m_DeltaTime;
    /// <summary>
    /// Arrival times for cats not yet in line; UpdateAfterOneSec keeps its length equal to the free
    /// slots and spawns a cat once GetDiffTime reports a positive value for an entry.
    /// </summary>
    public List<long> m_CatWaitTimeList = new List<long>();
    /// <summary>
    /// Order id remembered by SetClearCat and attached to the experience star built in CreateExp.
    /// </summary>
    int m_ClearOrderId;
    public int m_SelectOrderId;
    Transform m_CachedOptionList;

    /// <summary>
    /// Line capacity by shop level, indexed directly by ShopLevelController.GetShopLevel(), so the
    /// level must lie in 0..4.
    /// </summary>
    private int[] m_MaxNormalVisitorCount = new int[]{3, 5, 7, 9, 11};

    /// <summary>
    /// Items handed over so far for each of the four order slots of the selected order; cleared by
    /// ResetItemCount once the order completes.
    /// </summary>
    private int[] m_SetItemCount = new int[4];

    public Vector3 TutorialSpawnPos
    {
        get { return m_ForTurnPos; }
    }

    /// <summary>
    /// Order table shared through GameController, indexed by order id.
    /// </summary>
    private OrderList m_OrderList
    {
        get { return GameController.sInstance.m_OrderList; }
    }

    void Awake()
    {
        sInstance = this;
    }
    
	// Update is called once per frame
	void Update ()
	{
        m_DeltaTime += Time.deltaTime;

        // The counter is reset to zero rather than reduced by one, so the leftover fraction is
        // dropped: 1.02 s accumulated triggers one tick and counting restarts from 0.
        if (m_DeltaTime > 1.0f)
        {
            m_DeltaTime = 0.0f;
            UpdateAfterOneSec();
        }
	}

    /// <summary>
    /// Reconciles m_CatWaitTimeList with the free slots. Equal lengths: the first entry with a
    /// positive GetDiffTime spawns one cat and the earliest time is consumed. Fewer entries: new
    /// times are appended. More entries: the list is trimmed from the end. Nothing happens before
    /// visitors are unlocked or while the line is full.
    /// </summary>
    private void UpdateAfterOneSec()
    {
        if (_HasVisitorUnlocked() && m_VisitCats.Count < MaxVisitorCount())
        {
            // Example: capacity 7 with 4 cats in line gives 3 free slots, so the list is expected
            // to hold 3 times.
            int lastCatNum = MaxVisitorCount() - m_VisitCats.Count;
            if (lastCatNum == m_CatWaitTimeList.Count)
            {
                for(int i = 0; i<m_CatWaitTimeList.Count; i++)
                {
                    // At most one cat is spawned per tick because of the break below.
                    if (GameController.GetDiffTime(m_CatWaitTimeList[i]) > 0)
                    {
                        SetVisitor();
                        if (0 < m_CatWaitTimeList.Count)
                        {
                            // Drops the earliest time; every entry equal to the minimum is
                            // removed, so two identical times are consumed together.
                            m_CatWaitTimeList = m_CatWaitTimeList.Where(time => time != m_CatWaitTimeList.Min()).ToList();
                        }
                        // チュートリアル中は接客順番に追加しない
                        if (PlayerController.sInstance.IsFirstMap()) return;
                        UIController.UpdateOrderLineList();
                        break;
                    }
                }
            }
            else if (lastCatNum > m_CatWaitTimeList.Count)
            {
                // New entries are staggered by 3 per index, starting at the current count: with 1
                // entry and 3 free slots, times at +3 and +6 are added.
                for (int i = m_CatWaitTimeList.Count; i < lastCatNum; i++)
                {
                    m_CatWaitTimeList.Add(GameController.GetAfterTime(3 * i));
                }
            }
            else if(lastCatNum < m_CatWaitTimeList.Count)
            {
                // Removes entries from the end until the list matches the free slots, stopping
                // early once reduce exceeds the number of cats created so far.
                int reduce = 0;
                while(lastCatNum < m_CatWaitTimeList.Count)
                {
                    m_CatWaitTimeList.RemoveAt(m_CatWaitTimeList.Count - 1);
                    reduce++;
                    if(m_AllCats.Count <reduce)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Capacity is the base value for the shop level, plus FishingController.GetFishingOrderLimit()
    /// when fishing auto orders are on (first map: after the fishing order tutorial ends;
    /// elsewhere: when fish orders are unlocked) or the fishing level is at least 4. Example: shop
    /// level 1 gives 5, or 5 plus the limit.
    /// </summary>
    public static int MaxVisitorCount()
    {
        bool enableFishingAutoOrder = false;

        if (PlayerController.I.GetMapType() == MAP_TYPE.FIRST_MAP)
        {
            enableFishingAutoOrder = TutorialController.IsTutorialEnd("FishingOrderComplete");
        }
        else
        {
            if (FishingController.sInstance != null && FishingController.sInstance.IsUnlockFishOrder())
            {
                enableFishingAutoOrder = true;
            }
        }

        if (enableFishingAutoOrder || FishingController.GetLevel() >= 4)
        {
            return sInstance.m_MaxNormalVisitorCount[ShopLevelController.GetShopLevel()] + FishingController.GetFishingOrderLimit();
        }

        return sInstance.m_MaxNormalVisitorCount[ShopLevelController.GetShopLevel()];
    }

    private bool _HasVisitorUnlocked()
    {
        // Visitors start only from player level 5 and with a non-negative shop level.
        return PlayerController.GetLevel() >= 5 && ShopLevelController.GetShopLevel() >= 0;
    }

    /// <summary>
    /// Places one cat into the next free slot (index m_VisitCats.Count) and returns null with a
    /// warning when every slot position is taken. On the first map it picks the start position and
    /// path from the character's current spot; on the second map only m_StartPos is set. orderId -1
    /// lets Island1OrderUtil choose a fishing, flower bed or normal order, checked in that order.
    /// </summary>
    private OrderIsland1CatManager _SetVisitor(Vector3? startPos, int orderId, bool skipLineStart, CatLooks looks, List<OrderShopModel.SpecialPresent> specialPresents, bool isOnline)
    {
        if(m_VisitorPosition.Count <= m_VisitCats.Count)
        {
            Debug.LogWarning("Cat count is more than max count.");
            return null;
        }

        OrderIsland1CatManager catManager = GetWaitDefaultStateCat();
        List<Vector3> vectorLisit = new List<Vector3>();

        if (PlayerController.sInstance.IsFirstMap())
        {
            if (startPos.HasValue)
            {
                catManager.m_StartPos = startPos.Value;
                catManager.m_Character.transform.localPosition = startPos.Value;
            }

            // A character at the local origin is placed along the entry path in proportion to how
            // full the line is: with 2 cats in line and capacity 5, t = 0.4, so it starts 40% of
            // the way from m_ForSpawnPos to m_ForTurnPos, then walks turn point, approach point,
            // slot.
            if (catManager.m_Character.transform.localPosition == Vector3.zero)
            {
                Vector3 pos = Vector3.Lerp(m_ForSpawnPos, m_ForTurnPos, (float)m_VisitCats.Count / (float)(MaxVisitorCount()));

                catManager.m_StartPos = pos;
                catManager.m_Character.transform.localPosition = pos;

                vectorLisit.Add(m_ForTurnPos);
                vectorLisit.Add(m_VisitorPrePosition[m_VisitCats.Count]);
                vectorLisit.Add(m_VisitorPosition[m_VisitCats.Count]);
            }
            else if (catManager.m_Character.transform.localPosition == m_VisitorPosition[m_VisitCats.Count])
            {
                vectorLisit.Add(catManager.m_Character.transform.localPosition);
            }
            else if (catManager.m_Character.transform.localPosition == TutorialSpawnPos)
            {
                vectorLisit.Add(m_VisitorPrePosition[m_VisitCats.Count]);
                vectorLisit.Add(m_VisitorPosition[m_VisitCats.Count]);
            }
            else if (skipLineStart)
            {
                Vector3 pos = Vector3.Lerp(m_VisitorPrePosition[m_VisitCats.Count], m_ForTurnPos, (float)m_VisitCats.Count / (float)(MaxVisitorCount()));
                catManager.m_StartPos = pos;
                catManager.m_Character.transform.localPosition = pos;
                vectorLisit.Add(m_VisitorPrePosition[m_VisitCats.Count]);
                vectorLisit.Add(m_VisitorPosition[m_VisitCats.Count]);
            }
            else
            {
                // Default: start at m_ForSpawnPos and walk the full entry path.
                Vector3 pos = m_ForSpawnPos;
                catManager.m_StartPos = pos;
                catManager.m_Character.transform.localPosition = pos;

                vectorLisit.Add(m_ForTurnPos);
                vectorLisit.Add(m_VisitorPrePosition[m_VisitCats.Count]);
                vectorLisit.Add(m_VisitorPosition[m_VisitCats.Count]);
            }
        }
        else if (PlayerController.sInstance.IsSecondMap())
        {
            if (startPos.HasValue)
            {
                catManager.m_StartPos = startPos.Value;
            }
        }

        if (orderId == -1)
        {
            if (Island1OrderUtil.sInstance.IsFishingOrder())
            {
                catManager.SetCatParam(Island1OrderUtil.sInstance.GetFishOrderId(), vectorLisit, looks, specialPresents, isOnline);
            }
            else if (Island1OrderUtil.sInstance.IsFlowerBedOrder())
            {
                catManager.SetCatParam(Island1OrderUtil.sInstance.GetReceptionFlowerBedOrderId(), vectorLisit, looks, specialPresents, isOnline);
            }
            else
            {
                catManager.SetCatParam(Island1OrderUtil.sInstance.GetOrderId(), vectorLisit, looks, specialPresents, isOnline);
            }
        }
        else
        {
            catManager.SetCatParam(orderId, vectorLisit, looks, specialPresents, isOnline);
        }
        // The cat changes lists only after SetCatParam has given it its order and path.
        m_VisitCats.Add(catManager);
        m_WaitCats.Remove(catManager);

        // チュートリアル中は接客順番に追加しない
        if (PlayerController.sInstance.IsFirstMap()) return catManager;
        
        UIController.UpdateOrderLineList();
        
        return catManager;
    }

    /// <summary>
    /// On the first map, reuses a pooled cat whose character is in DEFAULT state; otherwise, or
    /// when none is found, creates a new one and registers it in both m_WaitCats and m_AllCats, so
    /// the caller can then remove it from m_WaitCats.
    /// </summary>
    private OrderIsland1CatManager GetWaitDefaultStateCat()
    {
        OrderIsland1CatManager catManager = null;

        // チュートリアル中のみ以下処理
        if (PlayerController.sInstance.IsFirstMap())
        {
            // 待機中のDefaultステートのキャラを選択
            foreach (OrderIsland1CatManager _catManager in m_WaitCats)
            {
                if (_catManager.m_Character.CharaState == OrderIsland1Character.State.DEFAULT)
                {
                    catManager = _catManager;
                    break;
                }
            }
        }
        // 待機中の使えるキャラがいない
        if (catManager == null)
        {
            // 新しいキャラ作る
            catManager = GenerateNewVisitor();
            m_WaitCats.Add(catManager);
            m_AllCats.Add(catManager);
        }
        
        return catManager;
    }

    /// <summary>
    /// Instantiates a cat under this transform, naming it with a suffix of m_AllCats.Count taken
    /// before the new cat is added, so the first becomes _0. Only on the first map does it also
    /// build a character with an attached option list, starting at m_BackSpawnPos and linked both
    /// ways to the cat.
    /// </summary>
    private OrderIsland1CatManager GenerateNewVisitor()
    {
        OrderIsland1CatManager catManager = Instantiate(m_OrderCatPrefab) as OrderIsland1CatManager;

        catManager.transform.parent = transform;
        catManager.transform.name = catManager.transform.name.Replace("(Clone)", "_" + m_AllCats.Count);
        catManager.transform.localScale = Vector3.one;
        catManager.transform.localPosition = Vector3.zero;

        if (PlayerController.sInstance.IsFirstMap())
        {
            OrderIsland1Character character = Instantiate(m_OrderCharacterPrefab) as OrderIsland1Character;
            GameObject optionList = Instantiate(m_OrderCharacterOptionPrefab) as GameObject;
            character.m_OptionList = optionList.transform;
            optionList.transform.parent = character.transform;
            optionList.transform.localPosition = Vector3.zero;
            character.transform.parent = catManager.transform;
            character.transform.name = character.transform.name.Replace("(Clone)", "_" + m_AllCats.Count);
            character.transform.localScale = Vector3.one;
            character.transform.localPosition = m_BackSpawnPos;
            catManager.m_Character = character;
            character.m_CatManager = catManager;
        }

        return catManager;
    }

    /// <summary>
    /// All overloads route to _SetVisitor; -1 asks for an automatically chosen order, and a null
    /// start position leaves placement to the position rules there.
    /// </summary>
    public OrderIsland1CatManager SetVisitor()
    {
        return _SetVisitor(null, -1, false, null, null, false);
    }

    public OrderIsland1CatManager SetVisitor(int orderId)
    {
        return _SetVisitor(null, orderId, false, null, null, false);
    }

    public OrderIsland1CatManager SetVisitor(Vector3 startPos, int orderId)
    {
        return SetVisitor(startPos, orderId, false, null, null, false);
    }

    public OrderIsland1CatManager SetVisitor(Vector3 startPos,
                                             int orderId,
                                             bool skipLineStart,
                                             CatLooks looks,
                                             List<OrderShopModel.SpecialPresent> specialPresents,
                                             bool isOnline = false)
    {
        return _SetVisitor(startPos, orderId, skipLineStart, looks, specialPresents, isOnline);
    }

    /// <summary>
    /// Sends the selected cat away after a cleared order and awards experience. On the first map
    /// the character steps off by (1, -1, -1), walks back through m_BackTurnPos to m_BackSpawnPos,
    /// an experience star flies to the gauge and the line closes up; elsewhere experience is added
    /// directly. Does nothing if m_SelectCat is not in m_AllCats.
    /// </summary>
    void SetClearCat(int exp, int orderId)
    {
        OrderIsland1CatManager manager = null;
        foreach(OrderIsland1CatManager man in m_AllCats)
        {
            if(man == m_SelectCat)
            {
                manager = man;
                break;
            }
        }

        if(manager == null)
        {
            return;
        }

        List<Vector3> vectorList;

        if (PlayerController.sInstance.IsFirstMap())
        {
            manager.m_Character.transform.localPosition = manager.m_Character.transform.localPosition + new Vector3(1.0f, -1.0f, -1.0f);
            vectorList = new List<Vector3>();
            vectorList.Add(manager.m_Character.transform.localPosition);
            vectorList.Add(m_BackTurnPos);
            vectorList.Add(m_BackSpawnPos);
            manager.m_Character.SetCharaParam(OrderIsland1Character.State.CLEARMOTION, vectorList);
        }

        m_ClearOrderId = orderId;

        if (PlayerController.sInstance.IsFirstMap())
        {
            CreateExp(exp, manager.transform);
        }
        else
        {
            PlayerController.AddDummyExperience(exp);
            UIController.UpdateDisplayExp();   
        }

        // チュートリアル中のみ以下処理
        if (PlayerController.sInstance.IsFirstMap())
        {
            UpformLine();
        }

        // Pending arrivals count toward capacity: with capacity 5, 3 cats in line and 2 pending,
        // nothing is added; a refill here is scheduled 3 units out.
        int cat_count = m_VisitCats.Count + m_CatWaitTimeList.Count;
        if (cat_count < MaxVisitorCount())
        {
            m_CatWaitTimeList.Add(GameController.GetAfterTime(3));
        }
    }

    /// <summary>
    /// Moves the selected cat from the line back to the idle pool; it stays in m_AllCats.
    /// </summary>
    public void ClearCat()
    {
        // 接客リストから削除して待機リストに追加
        foreach (OrderIsland1CatManager man in m_AllCats)
        {
            if (man == m_SelectCat)
            {
                m_WaitCats.Add(man);
                m_VisitCats.Remove(man);
                break;
            }
        }
    }

    /// <summary>
    /// Sends a cat away without a cleared order. The cat is found by GameObject name rather than by
    /// reference, and its refill is scheduled 300 units out, against 3 after a cleared order.
    /// </summary>
    public void ByeBye(OrderIsland1CharaManager manager)
    {
        OrderIsland1CatManager getManager = null;

        foreach (OrderIsland1CatManager man in m_AllCats)
        {
            if (man.name == manager.name)
            {
                getManager = man;
                break;
            }
        }

        if (getManager == null)
        {
            return;
        }

        if (PlayerController.sInstance.IsFirstMap())
        {
            getManager.m_Character.transform.localPosition = getManager.m_Character.transform.localPosition + new Vector3(1.0f, -1.0f, -1.0f);
            List<Vector3> vectorList = new List<Vector3>();
            vectorList.Add(getManager.m_Character.transform.localPosition);
            vectorList.Add(m_BackTurnPos);
            vectorList.Add(m_BackSpawnPos);
            manager.m_Character.SetCharaParam(OrderIsland1Character.State.BYEBYEMOTION, vectorList);
        }

        if (getManager != null)
        {
            m_WaitCats.Add(getManager);
            m_VisitCats.Remove(getManager);
            
            //希望があるならば、補充待ちに追加
            int cat_count = m_VisitCats.Count + m_CatWaitTimeList.Count;
            if (cat_count < MaxVisitorCount())
            {
                m_CatWaitTimeList.Add(GameController.GetAfterTime(300));
            }
        }

        // チュートリアル中のみ以下処理
        if (PlayerController.sInstance.IsFirstMap())
        {
            UpformLine();
        }
    }

    /// <summary>
    /// Relies on each ByeBye call removing the matched cat from m_VisitCats, which shrinks the list
    /// until it is empty.
    /// </summary>
    public void ByeByeAllCat()
    {
        while (m_VisitCats.Count > 0) 
        {
            ByeBye(m_VisitCats[0]);
        }
    }

    /// <summary>
    /// Moves each cat in line toward the slot matching its index, so after a cat leaves the rest
    /// step forward. Cats in WAITSHOP state get a new two-point MOVESTART path only if not already
    /// on the slot; other cats get the slot appended as a target.
    /// </summary>
    public void UpformLine()
    {
        for (int i = 0; i < m_VisitCats.Count; i++)
        {
            List<Vector3> vectorList = new List<Vector3>();
            OrderIsland1CatManager man = m_VisitCats[i];

            if (man.m_Character.CharaState == OrderIsland1Character.State.WAITSHOP)
            {
                if (man.m_Character.transform.localPosition != m_VisitorPosition[i])
                {
                    vectorList.Add(man.m_Character.transform.localPosition);
                    vectorList.Add(m_VisitorPosition[i]);
                    man.m_Character.SetCharaParam(OrderIsland1Character.State.MOVESTART, vectorList);
                }
            }
            else
            {
                man.m_Character.AddTargetPos(m_VisitorPosition[i], true);
            }
        }
    }

    /// <summary>
    /// Spawns the experience star on the UI: the cat's world position goes through the main camera
    /// to screen space and back through the UI camera, is parented to the experience gauge and gets
    /// local z of -6. The star carries the amount and m_ClearOrderId.
    /// </summary>
    void CreateExp(int num, Transform cat)
    {
        GameObject exp = GameObject.Instantiate(m_ExpObj) as GameObject;
        exp.transform.parent = UIController.sInstance.m_ExperienceGauge.transform;
        Vector3 pos = GameController.sInstance.m_MainCamera.WorldToScreenPoint(cat.position);
        exp.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.0f));
        exp.transform.localPosition = new Vector3(exp.transform.localPosition.x, exp.transform.localPosition.y, -6.0f);
        exp.GetComponent<UIExpStarAnimation>().m_AddExpPoint = num;
        exp.GetComponent<UIExpStarAnimation>().m_OrderFlag = true;
        exp.GetComponent<UIExpStarAnimation>().m_OrderId = m_ClearOrderId;
    }

    public void SelectOrder(int id)
    {
        m_SelectOrderId = id;
    }

    /// <summary>
    /// Adds count items to slot orderNum (0..3) of the selected order. Returns false without change
    /// when the slot already holds its required count. When every slot is satisfied it consumes the
    /// items, resets counters, pays presents, experience and money, logs, and returns the cat to
    /// the pool. The cap is checked before adding, so with 2 of 3 set and count 2 the slot reaches
    /// 4.
    /// </summary>
    public bool AddItem(int orderNum, ItemList item,int count = 1)
    {
        OrderList.InnerClass selectOrder = m_OrderList.Param[m_SelectOrderId];

        switch (orderNum)
        {
            case 0:
                if (selectOrder.OrderCount_0<=m_SetItemCount[orderNum]) return false;
                break;
            case 1:
                if (selectOrder.OrderCount_1<=m_SetItemCount[orderNum]) return false;
                break;
            case 2:
                if (selectOrder.OrderCount_2<=m_SetItemCount[orderNum]) return false;
                break;
            case 3:
                if (selectOrder.OrderCount_3<=m_SetItemCount[orderNum]) return false;
                break;
        }

        m_SetItemCount[orderNum] += count;

        UIController.sInstance.GetShopOrderDialog().AddItemCount(orderNum, m_SetItemCount[orderNum]);

        // 注文のあるアイテムがそろったら
        if (IsCompleate(selectOrder))
        {
            // 注文されたアイテムを消費
            if (selectOrder.Order_0 != ItemList.NONE)
            {
                PlayerController.AddItemCount(selectOrder.Order_0, -selectOrder.OrderCount_0);
                OrderCountEventController.I.AddOrderItemCount(selectOrder.Order_0, selectOrder.OrderCount_0);
            }
            if (selectOrder.Order_1 != ItemList.NONE)
            {
                PlayerController.AddItemCount(selectOrder.Order_1, -selectOrder.OrderCount_1);
                OrderCountEventController.I.AddOrderItemCount(selectOrder.Order_1, selectOrder.OrderCount_1);
            }
            if (selectOrder.Order_2 != ItemList.NONE)
            {
                PlayerController.AddItemCount(selectOrder.Order_2, -selectOrder.OrderCount_2);
                OrderCountEventController.I.AddOrderItemCount(selectOrder.Order_2, selectOrder.OrderCount_2);
            }
            if (selectOrder.Order_3 != ItemList.NONE)
            {
                PlayerController.AddItemCount(selectOrder.Order_3, -selectOrder.OrderCount_3);
                OrderCountEventController.I.AddOrderItemCount(selectOrder.Order_3, selectOrder.OrderCount_3);
            }
            // Counters are cleared before rewards, so the next order starts from zero.
            ResetItemCount();

            // 注文をクリアした時にお客さんから受け取ったおまけアイテム
            float present = AddPresent();
            UIController.sInstance.GetShopOrderDialog().SetClearAnimation(present, m_SelectOrderId);

            // トロフィー用にキャラに注文した回数をカウントする
            AchievementController.sInstance.CountUp("TOTAL_CLEAR_ORDER", 1);

            // Same bonus rule as ClearOrderFieldAction: the campaign value replaces the base when
            // the event is on, the player level is high enough, and it covers all orders or this
            // one.
            int originalExp = GetOrderExp();
            int exp = originalExp;
            if(EventController.IS_ORDER_REWARD_EXP_BONUS_ENABLE &&
               EventController.ORDER_REWARD_EXP_BONUS_ENABLE_LEVEL <= PlayerController.GetLevel())
            {
                if(EventController.IS_ORDER_REWARD_EXP_BONUS_ALL_ITEM ||
                   EventController.IsOrderRewardExpBonusEvent(m_SelectOrderId))
                {
                    exp = GetCampaignOrderExp();
                }
            }
            PlayerController.AddExperience(exp);

            // Money source in priority order: coin event for this order, then each special guest
            // character (with its own clear sound), then the base price.
            int growMoney;
            if (EventController.IsCoinEventEnable(m_SelectOrderId))
            {
                growMoney = GetCampaignOrderMoney();
            }
            else if (ShopOrderDialog.sInstance.IsOrderCharaFunassyi())
            {
                growMoney = GetSpecialGuestOrderMoney();
                EL_Singleton<SoundManager>
                    .GetInstance()
                    .Play(FunassyiSettings.I.GetSEClearOrder(), HarmonyLayer.SE);
            }
            else if (ShopOrderDialog.sInstance.IsOrderCharaGachapin())
            {
                growMoney = GetSpecialGuestOrderMoney();
                EL_Singleton<SoundManager>
                    .GetInstance()
                    .Play(GachapinSettings.I.GetSEClearOrder(), HarmonyLayer.SE);
            }
            else if (ShopOrderDialog.sInstance.IsOrderCharaMukku())
            {
                growMoney = GetSpecialGuestOrderMoney();
                EL_Singleton<SoundManager>
                    .GetInstance()
                    .Play(MukkuSettings.I.GetSEClearOrder(), HarmonyLayer.SE);
            }
            else
            {
                growMoney = GetOrderMoney();
            }
            PlayerController.AddMoney(growMoney, false);
            
            // The money log is sent only for orders with a non-zero base price.
            if (selectOrder.Money != 0)
            {
                if ((ShopOrderDialog.sInstance.IsOrderCharaFunassyi()))
                {
                    WebRequest.sInstance.sendGetMoneyActionLog(growMoney,"OrderId:" + m_SelectOrderId,FunassyiSettings.I.GetEventName());
                }
                else
                {
                    WebRequest.sInstance.sendGetMoneyActionLog(growMoney,"OrderId:" + m_SelectOrderId,"none");
                }
            }

            ClearCat();

            // Runs after ClearCat, so the cat is already back in the pool when the tutorial is
            // notified.
            TutorialController.OnClearOrder(m_SelectCat);  

            if( m_OrderList.IsFishingOrder(m_SelectOrderId) )
                Tutorial_FishingOrderComplete.OnFinishFishingOrder();

            //オーダー完了ログ送信
            WebRequest.sInstance.sendLogData ("[" + LogController.GenerateLogDataJson(4, m_SelectOrderId, 0, string.Empty, null) + "]");
        }
        return true;
    }

    /// <summary>
    /// Complete when every slot has at least its required count; slots requiring 0 are always
    /// satisfied.
    /// </summary>
    private bool IsCompleate(OrderList.InnerClass selectOrder)
    {
        if (selectOrder.OrderCount_0 > m_SetItemCount[0] ||
            selectOrder.OrderCount_1 > m_SetItemCount[1] ||
            selectOrder.OrderCount_2 > m_SetItemCount[2] ||
            selectOrder.OrderCount_3 > m_SetItemCount[3])
        {
            return false;
        }
        return true;
    }

    public void ResetItemCount()
    {
        for (int i = 0; i < m_SetItemCount.Length; i++)
        {
            m_SetItemCount[i] = 0;
        }
    }

    // お客さんから受け取った特別なアイテム
    float AddPresent()
    {
        int presentItemCount = 0;
        // 基本の演出時間　この時間にprintが4個足される感じ
        float animeTime = 4.0f;

        //データベースに残す用
        var oasValues = new List<Pair<ItemList, int>> ();

        // Returns the clear animation length: 4 with no presents, 8 once any present is granted.
        // If the static guaranteed-special flag is set, items 36 and 37 are given once each, the
        // flag is cleared and the loop stops; the loop only runs when m_SpecialItemList has at
        // least one entry.
        OrderIsland1CharaManager charaManager = m_SelectCat.GetComponent<OrderIsland1CharaManager>();

        foreach (var present in charaManager.m_SpecialItemList)
        {
            // 特別オーダーを受けた場合
            if (OrderIsland1CharaManager.m_CertainlyGetSpecialItem)
            {
                for (int i = 0; i < 2; ++i)
                {
                    ItemList itemId = (ItemList)(36 + i);

                    GameObject obj = GameObject.Instantiate(UIController.sInstance.GetShopOrderDialog().m_GetSpecialItemObj) as GameObject;
                    obj.transform.parent = UIController.sInstance.GetShopOrderDialog().transform;
                    obj.transform.localPosition = Vector3.zero;
                    obj.GetComponent<UISpecialItemManager>().SetItem(itemId, 1, i);
                    UIController.sInstance.GetShopOrderDialog().m_SpecialItems.Add(obj);

                    ItemUtility.AddItem(itemId, 1);
                }

                animeTime = 8.0f;
                OrderIsland1CharaManager.m_CertainlyGetSpecialItem = false;
                break;
            }
            else if (present != null && present.ItemId != -1)
            {
                // present.ItemId indexes the item table; null entries and id -1 are skipped. Items
                // ItemGetCountEventUtil marks as event items while that event is off are skipped
                // too, and neither granted nor logged.
                ItemList itemList = GameController.sInstance.m_ItemList.Param[present.ItemId].ObjectName;
                if (ItemGetCountEventUtil.IsHalloween2015Item (itemList) && !ItemGetCountEventUtil.IsHalloween2015EventEnable ()) {
                    Debug.Log ("@@@ Not adds " + itemList );
                    continue;
                }   
                int count = present.ItemCount;

                GameObject obj = GameObject.Instantiate(UIController.sInstance.GetShopOrderDialog().m_GetSpecialItemObj) as GameObject;
                obj.transform.parent = UIController.sInstance.GetShopOrderDialog().transform;
                obj.transform.localPosition = Vector3.zero;
                // presentItemCount is the display index and counts only granted items.
                obj.GetComponent<UISpecialItemManager>().SetItem(itemList, count, presentItemCount);
                UIController.sInstance.GetShopOrderDialog().m_SpecialItems.Add(obj);

                int eventId = GameController.GetEventId(itemList);
                // Event ids 2 and 3 add the item plus its running-total item and refresh the event
                // currency counter when one exists; any other id goes through ItemUtility.AddItem.
                switch (eventId)
                {
                    case 2:
                        PlayerController.AddItemCount(itemList, count);
                        PlayerController.AddItemCount(ItemList.PEARFUNASSYITOTAL, count);
                        if (EventCurrencyCounterManager.sInstance != null)
                        {
                            EventCurrencyCounterManager.sInstance.SetEventCurrencyText(PlayerController.GetItemCount(ItemList.PEARFUNASSYI).ToString());
                        }
                        break;
                    case 3:
                        PlayerController.AddItemCount(itemList, count);
                        PlayerController.AddItemCount(ItemList.PKIDSCOINTOTAL, count);
                        if (EventCurrencyCounterManager.sInstance != null)
                        {
                            EventCurrencyCounterManager.sInstance.SetEventCurrencyText(PlayerController.GetItemCount(ItemList.PKIDSCOIN).ToString());
                        }
                        break;
                    default:
                        ItemUtility.AddItem(itemList, count);
                        break;
                }

                oasValues.Add (new Pair<ItemList,int>(itemList, count));
                animeTime = 8.0f;
                presentItemCount++;
            }
        }

        // データベースに残す
        if (0 < oasValues.Count) {
            WebRequest.sInstance.sendGetItemByOrderActionLog (oasValues);
            foreach(var pair in oasValues) {
                ItemGetCountEventUtil.AddItemGetCount(pair.Key, pair.Value);
            }
            ItemGetCountEventUtil.SendItemGetCountDate();
        }

        return animeTime;
    }

    /// <summary>
    /// Field-side clearing: computes experience with the same bonus rule as AddItem and sends the
    /// selected cat away via SetClearCat.
    /// </summary>
    public void ClearOrderFieldAction()
    {
        int originalExp = GetOrderExp();
        int exp = originalExp;
        if(EventController.IS_ORDER_REWARD_EXP_BONUS_ENABLE &&
           EventController.ORDER_REWARD_EXP_BONUS_ENABLE_LEVEL <= PlayerController.GetLevel())
        {
            if(EventController.IS_ORDER_REWARD_EXP_BONUS_ALL_ITEM ||
               EventController.IsOrderRewardExpBonusEvent(m_SelectOrderId))
            {
                exp = GetCampaignOrderExp();
            }
        }
        SetClearCat(exp, m_SelectOrderId);
    }

    public int GetOrderExp()
    {
        return m_OrderList.Param[m_SelectOrderId].ExperiencePoint;
    }

    /// <summary>
    /// Seeds the global UnityEngine.Random with the order cat's m_RndSeed, so the same cat yields
    /// the same rate on each call; the reseeding also carries over to later Random calls. Result is
    /// base plus the bonus rounded up: base 10 with rate 0.25 gives 10 + ceil(2.5) = 13.
    /// </summary>
    public int GetCampaignOrderExp()
    {
        OrderList _orderList = m_OrderList;
        OrderIsland1CharaManager _orderCat = ShopOrderDialog.sInstance.GetOrderCat();
        UnityEngine.Random.seed = _orderCat.m_RndSeed;

        float _rate = UnityEngine.Random.Range(
            EventController.MIN_EXP_BONUS_RATE,
            EventController.MAX_EXP_BONUS_RATE);

        int _baseExp = this.GetOrderExp();
        return _baseExp + Mathf.CeilToInt(_baseExp * _rate);
    }

    public int GetOrderMoney()
    {
        return m_OrderList.Param[m_SelectOrderId].Money;
    }

    public int GetOrderMoney( int orderId )
    {
        return m_OrderList.Param[orderId].Money;
    }

    /// <summary>
    /// Same seeded scheme for money with the coin rate range: base 40 with rate 0.5 gives 40 + 20 =
    /// 60.
    /// </summary>
    public int GetCampaignOrderMoney()
    {
        OrderList _orderList = m_OrderList;
        OrderIsland1CharaManager _orderCat = ShopOrderDialog.sInstance.GetOrderCat();
        UnityEngine.Random.seed = _orderCat.m_RndSeed;

        float _rate = UnityEngine.Random.Range(
            EventController.COIN_INCREASE_MIN_RATE,
            EventController.COIN_INCREASE_MAX_RATE);

        int _baseMoney = this.GetOrderMoney();
        return _baseMoney + Mathf.CeilToInt(_baseMoney * _rate);
    }

    /// <summary>
    /// Each rate range has equal bounds, so the seed does not change the value; with rate 1.00,
    /// base 100 pays 100 + 100 = 200. If no special guest matches, the rate stays 0 and only the
    /// base is paid.
    /// </summary>
    public int GetSpecialGuestOrderMoney()
    {
        int _saveMoney = this.GetOrderMoney();
        float _rate = 0;

        OrderIsland1CharaManager _orderCat = ShopOrderDialog.sInstance.GetOrderCat();
        UnityEngine.Random.seed = _orderCat.m_RndSeed;

        if(UIController.sInstance.GetShopOrderDialog().IsOrderCharaFunassyi())
        {
            _rate = UnityEngine.Random.Range(1.74f, 1.74f);
        }
        else if(UIController.sInstance.GetShopOrderDialog().IsOrderCharaGachapin())
        {
            _rate = UnityEngine.Random.Range(1.00f, 1.00f);
        }
        else if(UIController.sInstance.GetShopOrderDialog().IsOrderCharaMukku())
        {
            _rate = UnityEngine.Random.Range(1.00f, 1.00f);
        }

        return _saveMoney + Mathf.CeilToInt(_saveMoney * _rate);
    }

    public int GetOrderDifficulty(int orderId)
    {
        return m_OrderList.Param[orderId].Difficulty;
    }

    public void ByeByeFieldAction()
    {
    }

    /// <summary>
    /// Lazily creates one shared option list under this manager, placed at x = -10000, and returns
    /// that same instance on later calls.
    /// </summary>
    public Transform GetOrderCharacterOption()
    {
        if(m_CachedOptionList == null)
        {
            m_CachedOptionList = (Instantiate(m_OrderCharacterOptionPrefab) as GameObject).transform;
            m_CachedOptionList.parent = this.transform;
            m_CachedOptionList.transform.position = new Vector3(-10000.0f, 0.0f, 0.0f);
        }
        return m_CachedOptionList;
    }
}
