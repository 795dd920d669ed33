/*
 * Keeps per-customer progress for the customer book: counts of welcome and cleared orders, a point
 * total fpoint that is capped at the last threshold, and a four-slot achievement state list. All
 * of it lives in one save model, keyed by the customer id's integer value as a string.
 * AddWelcomeOrderCount and AddClearOrderCount raise the counts and re-check the achievements
 * against the per-customer thresholds in m_BookSettings. UpdateAcceptAchieveRecord moves a slot to
 * received once its reward is accepted. The query methods derive rank, pending rewards, progress
 * ratios and remaining counts from that same record. Awake publishes the instance through
 * sInstance, and save code exchanges the model through CreateSaveData and LoadSaveData.
 */
using UnityEngine;

public class CustomerBookManager : MonoBehaviour
{
    /// <summary>
    /// Values stored in each slot of IsAchieveClearedList: UpdateAchieveRecord only turns 0 into 1,
    /// while UpdateAcceptAchieveRecord sets 2 whatever the slot held before.
    /// </summary>
    public enum AchieveState
    {
        NOT_CLEAR = 0,              //未クリア            
        CLEARED_NOT_RECEIVE = 1,    //クリア（未受取り）  
        CLEARED_RECEIVED = 2,       //クリア（受取り済み）
    }

    /// <summary>
    /// Set by whichever Awake runs last; other code reaches the manager through it, and so does
    /// GetCountRemaining here.
    /// </summary>
    public static CustomerBookManager sInstance;
    [SerializeField] CustomerCatBookSetting m_BookSettings;
    [SerializeField] ParticleEmitter m_StarParticle;

    /// <summary>
    /// Progress for every customer, starting as an empty model until LoadSaveData replaces it.
    /// </summary>
    CustomerBookModel m_SaveData = new CustomerBookModel();

    public CustomerCatBookSetting BookSettings { get { return this.m_BookSettings; } }

    void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// Hands back the model held in m_SaveData without building anything new.
    /// </summary>
    public CustomerBookModel CreateSaveData()
    {
        return m_SaveData;
    }

    /// <summary>
    /// Replaces the whole model, so every later query reads the loaded records; the model must not
    /// be null, because every other method dereferences m_SaveData.
    /// </summary>
    public void LoadSaveData(CustomerBookModel model)
    {
        m_SaveData = model;
    }

    void TapBook()
    {
        UIController.OpenCustomerBookDialog();
    }

    /// <summary>
    /// Shows the book by restoring full scale and records it as unlocked in the save model; the
    /// particle object is activated but left with emission off.
    /// </summary>
    public void ApperCustomerBook()
    {
        m_SaveData.isUnlocked = true;
        this.transform.localScale = Vector3.one;
        m_StarParticle.gameObject.SetActive(true);
        m_StarParticle.emit = false;
    }

    /// <summary>
    /// Scale zero hides the book without deactivating its GameObject, so this component and
    /// sInstance stay usable while it is hidden.
    /// </summary>
    public void HideCustomerBook()
    {
        m_SaveData.isUnlocked = false;
        this.transform.localScale = Vector3.zero;
        m_StarParticle.gameObject.SetActive(false);
        m_StarParticle.emit = false;
    }

    /// <summary>
    /// Creates a record the first time a customer is seen, e.g. id value 3 uses key "3". The
    /// welcome count does not change fpoint, so the re-check only marks slots whose threshold the
    /// existing fpoint already meets. Returns the new welcome count, which is 1 on the first call.
    /// </summary>
    public int AddWelcomeOrderCount(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        if (!m_SaveData.achievement.ContainsKey(key))
        {
            m_SaveData.achievement.Add(key, new CustomerBookModel.Info());
        }
        m_SaveData.achievement[key].wcount++;

        var cparam = m_BookSettings.GetParam(customerId);
        UpdateAchieveRecord(m_SaveData.achievement[key], cparam);

        return m_SaveData.achievement[key].wcount;
    }

    /// <summary>
    /// Each cleared order raises ocount without limit but raises fpoint only up to the last
    /// threshold, Counts[TITLE_COUNT - 1]. With that threshold at 30 and fpoint already 30, the
    /// increment gives 31 and Mathf.Min brings it back to 30. Achievements are then re-checked, and
    /// CustomerBookGameObject.sInstance.Check is called, so that object must exist when this runs.
    /// </summary>
    public void AddClearOrderCount(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        if (!m_SaveData.achievement.ContainsKey(key))
        {
            m_SaveData.achievement.Add(key, new CustomerBookModel.Info());
        }

        var cparam = m_BookSettings.GetParam(customerId);

        m_SaveData.achievement[key].ocount++;
        m_SaveData.achievement[key].fpoint++;
        m_SaveData.achievement[key].fpoint =
            Mathf.Min(
                m_SaveData.achievement[key].fpoint,
                cparam.Counts[CustomerCatBookSetting.TITLE_COUNT - 1]);

        UpdateAchieveRecord(m_SaveData.achievement[key], cparam);

        CustomerBookGameObject.sInstance.Check();
    }

    /// <summary>
    /// Promotes each not-cleared slot to cleared-not-received once fpoint reaches its threshold,
    /// e.g. Counts[1] = 10 and fpoint = 10 set slot 1 to 1. Slots already at 1 or 2 are left alone,
    /// so a lower fpoint never takes an achievement back.
    /// </summary>
    void UpdateAchieveRecord(CustomerBookModel.Info record, CustomerCatBookSetting.InnerClass info)
    {
        if (record.IsAchieveClearedList[0] == 0)
            record.IsAchieveClearedList[0] = info.Counts[0] > record.fpoint ? 0 : 1;
        if (record.IsAchieveClearedList[1] == 0)
            record.IsAchieveClearedList[1] = info.Counts[1] > record.fpoint ? 0 : 1;
        if (record.IsAchieveClearedList[2] == 0)
            record.IsAchieveClearedList[2] = info.Counts[2] > record.fpoint ? 0 : 1;
        if (record.IsAchieveClearedList[3] == 0)
            record.IsAchieveClearedList[3] = info.Counts[3] > record.fpoint ? 0 : 1;
    }

    /// <summary>
    /// Marks the slot at rank's integer value as received whatever state it had, so that value must
    /// be a valid index into IsAchieveClearedList; customers without a record are ignored.
    /// </summary>
    public void UpdateAcceptAchieveRecord(
        Customer.CUSTOMER_ID customerId,
        CustomerCatBookSetting.RANK rank)
    {
        string key = ((int)customerId).ToString();
        if (m_SaveData.achievement.ContainsKey(key))
        {
            m_SaveData.achievement[key].IsAchieveClearedList[(int)rank] = 2;
        }
    }

    //-- Common Logic
    //--------------------------------------------------------
    public bool HasAnyEvent()
    {
        // True as soon as any customer with nonzero fpoint has an unclaimed achievement or a
        // record not yet marked opened.
        foreach (var record in m_SaveData.achievement.Values)
        {
            // Records with zero fpoint, such as those created only by welcome counts, never raise
            // an event.
            if (record.fpoint == 0)
                continue;

            // 実績
            if (record.IsAchieveClearedList[0] == 1 ||
                record.IsAchieveClearedList[1] == 1 ||
                record.IsAchieveClearedList[2] == 1 ||
                record.IsAchieveClearedList[3] == 1)
                return true;

            if (!record.opened)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same test as HasAnyEvent applied to a single customer; a missing record means no event.
    /// </summary>
    public bool HasEvent(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        if (m_SaveData.achievement.ContainsKey(key))
        {
            var record = m_SaveData.achievement[key];
            if (record.fpoint == 0)
                return false;
            // 実績
            if (record.IsAchieveClearedList[0] == 1 ||
                record.IsAchieveClearedList[1] == 1 ||
                record.IsAchieveClearedList[2] == 1 ||
                record.IsAchieveClearedList[3] == 1)
                return true;
            if (!record.opened)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike HasEvent, this ignores fpoint and opened and only looks for a slot in the
    /// cleared-not-received state.
    /// </summary>
    public bool HasNotReceive(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        if (m_SaveData.achievement.ContainsKey(key))
        {
            var record = m_SaveData.achievement[key];
            // 実績
            if (record.IsAchieveClearedList[0] == 1 ||
                record.IsAchieveClearedList[1] == 1 ||
                record.IsAchieveClearedList[2] == 1 ||
                record.IsAchieveClearedList[3] == 1)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Marks the record as opened, so HasEvent and HasAnyEvent stop reporting it for that reason
    /// alone; without a record nothing happens, so a customer with no orders can't be marked in
    /// advance.
    /// </summary>
    public void UpdateOpened(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        if (m_SaveData.achievement.ContainsKey(key))
        {
            var record = m_SaveData.achievement[key];
            record.opened = true;
        }
    }

    /// <summary>
    /// False when the customer has no record yet.
    /// </summary>
    public bool HasWelcomeMessaged(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        return m_SaveData.achievement.ContainsKey(key) && m_SaveData.achievement[key].hasWelcomed;
    }

    /// <summary>
    /// Needs an existing record, so AddWelcomeOrderCount or AddClearOrderCount must already have
    /// run for this customer.
    /// </summary>
    public void UpdateWelcomeMessaged(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        if (m_SaveData.achievement.ContainsKey(key))
        {
            var record = m_SaveData.achievement[key];
            record.hasWelcomed = true;
        }
    }

    /// <summary>
    /// Within this class only AddClearOrderCount raises fpoint, so a customer counts as a friend
    /// from the first cleared order onward.
    /// </summary>
    public bool IsFriend(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        return m_SaveData.achievement.ContainsKey(key)
            && 0 < m_SaveData.achievement[key].fpoint;
    }
    /// <summary>
    /// Reads the record without a ContainsKey check, so a record for the customer must already
    /// exist.
    /// </summary>
    public int GetOrderCount(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        return m_SaveData.achievement[key].ocount;
    }

    /// <summary>
    /// Rank is one above the number of leading cleared slots, counting received and unreceived
    /// alike: states [2, 1, 0, 0] give RANK3, and all four cleared give RANK5. Zero fpoint or no
    /// record gives LOCK.
    /// </summary>
    public CustomerCatBookSetting.RANK GetRank(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        if (m_SaveData.achievement.ContainsKey(key))
        {
            var record = m_SaveData.achievement[key];
            if (record.fpoint == 0)
                return CustomerCatBookSetting.RANK.LOCK;
            else if (record.IsAchieveClearedList[0] == (int)AchieveState.NOT_CLEAR)
                return CustomerCatBookSetting.RANK.RANK1;
            else if (record.IsAchieveClearedList[1] == (int)AchieveState.NOT_CLEAR)
                return CustomerCatBookSetting.RANK.RANK2;
            else if (record.IsAchieveClearedList[2] == (int)AchieveState.NOT_CLEAR)
                return CustomerCatBookSetting.RANK.RANK3;
            else if (record.IsAchieveClearedList[3] == (int)AchieveState.NOT_CLEAR)
                return CustomerCatBookSetting.RANK.RANK4;
            return CustomerCatBookSetting.RANK.RANK5;
        }
        return CustomerCatBookSetting.RANK.LOCK;
    }

    /// <summary>
    /// Scans from the highest slot down, so it returns the highest unclaimed achievement: states
    /// [2, 1, 1, 0] give RANK3. LOCK means nothing is waiting.
    /// </summary>
    public CustomerCatBookSetting.RANK GetNotReceiveAchievement(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        if (m_SaveData.achievement.ContainsKey(key))
        {
            var record = m_SaveData.achievement[key];
            if (record.IsAchieveClearedList[3] == (int)AchieveState.CLEARED_NOT_RECEIVE)
                return CustomerCatBookSetting.RANK.RANK4;
            else if (record.IsAchieveClearedList[2] == (int)AchieveState.CLEARED_NOT_RECEIVE)
                return CustomerCatBookSetting.RANK.RANK3;
            else if (record.IsAchieveClearedList[1] == (int)AchieveState.CLEARED_NOT_RECEIVE)
                return CustomerCatBookSetting.RANK.RANK2;
            else if (record.IsAchieveClearedList[0] == (int)AchieveState.CLEARED_NOT_RECEIVE)
                return CustomerCatBookSetting.RANK.RANK1;
        }
        return CustomerCatBookSetting.RANK.LOCK;
    }

    /// <summary>
    /// Returns the highest slot already received, or LOCK if none; GetCountRemaining uses it to
    /// pick the next threshold.
    /// </summary>
    public CustomerCatBookSetting.RANK GetReceivedRank(Customer.CUSTOMER_ID customerId)
    {
        string key = ((int)customerId).ToString();
        if (m_SaveData.achievement.ContainsKey(key))
        {
            var record = m_SaveData.achievement[key];
            if (record.IsAchieveClearedList[3] == (int)AchieveState.CLEARED_RECEIVED)
                return CustomerCatBookSetting.RANK.RANK4;
            else if (record.IsAchieveClearedList[2] == (int)AchieveState.CLEARED_RECEIVED)
                return CustomerCatBookSetting.RANK.RANK3;
            else if (record.IsAchieveClearedList[1] == (int)AchieveState.CLEARED_RECEIVED)
                return CustomerCatBookSetting.RANK.RANK2;
            else if (record.IsAchieveClearedList[0] == (int)AchieveState.CLEARED_RECEIVED)
                return CustomerCatBookSetting.RANK.RANK1;
        }
        return CustomerCatBookSetting.RANK.LOCK;
    }

    /// <summary>
    /// Gives progress toward the threshold of the current rank from GetRank, capped at 1: at RANK2
    /// with Counts[1] = 10 and fpoint = 4 it returns 0.4. The record is looked up directly, so the
    /// customer must have one.
    /// </summary>
    public float GetCountPercent(Customer.CUSTOMER_ID customerId)
    {
        var cparam = m_BookSettings.GetParam(customerId);
        string key = ((int)customerId).ToString();
        var record = m_SaveData.achievement[key];
        var rank = GetRank(customerId);
        switch (rank)
        {
            case CustomerCatBookSetting.RANK.LOCK:
            case CustomerCatBookSetting.RANK.RANK1:
                return 0;
            case CustomerCatBookSetting.RANK.RANK2:
                float x = record.fpoint;
                return Mathf.Min(1, x / cparam.Counts[1]);
            case CustomerCatBookSetting.RANK.RANK3:
                float y = Mathf.Max(0, record.fpoint);
                return Mathf.Min(1, y / cparam.Counts[2]);
            case CustomerCatBookSetting.RANK.RANK4:
                float z = Mathf.Max(0, record.fpoint);
                return Mathf.Min(1, z / cparam.Counts[3]);
            case CustomerCatBookSetting.RANK.RANK5:
                return 1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Works from the received rank, not GetRank, so the count targets the threshold after the last
    /// claimed reward. With RANK2 received, Counts[2] = 20 and fpoint = 12, it returns 8; results
    /// never go below zero.
    /// </summary>
    public int GetCountRemaining(Customer.CUSTOMER_ID customerId)
    {
        var cparam = m_BookSettings.GetParam(customerId);
        string key = ((int)customerId).ToString();
        var record = m_SaveData.achievement[key];
        var rank = sInstance.GetReceivedRank(customerId);
        switch (rank)
        {
            case CustomerCatBookSetting.RANK.LOCK:
                return 0;
            case CustomerCatBookSetting.RANK.RANK1:
                return Mathf.Max(0, cparam.Counts[1] - record.fpoint);
            case CustomerCatBookSetting.RANK.RANK2:
                return Mathf.Max(0, cparam.Counts[2] - record.fpoint);
            case CustomerCatBookSetting.RANK.RANK3:
                return Mathf.Max(0, cparam.Counts[3] - record.fpoint);
            case CustomerCatBookSetting.RANK.RANK4:
            case CustomerCatBookSetting.RANK.RANK5:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Uses the same thresholds as GetCountRemaining but for a chosen rank and without clamping, so
    /// a passed threshold gives a negative value: Counts[1] = 10 with fpoint = 14 returns -4 for
    /// RANK2.
    /// </summary>
    public int GetTotalRemaining(Customer.CUSTOMER_ID customerId, CustomerCatBookSetting.RANK selectRank)
    {
        var cparam = m_BookSettings.GetParam(customerId);
        string key = ((int)customerId).ToString();
        var record = m_SaveData.achievement[key];
        switch (selectRank)
        {
            case CustomerCatBookSetting.RANK.RANK2:
                return cparam.Counts[1] - record.fpoint;
            case CustomerCatBookSetting.RANK.RANK3:
                return cparam.Counts[2] - record.fpoint;
            case CustomerCatBookSetting.RANK.RANK4:
                return cparam.Counts[3] - record.fpoint;
            case CustomerCatBookSetting.RANK.LOCK:
            case CustomerCatBookSetting.RANK.RANK5:
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns the chosen rank's threshold itself, whatever the progress, so RANK2 with Counts[1] =
    /// 10 gives 10 for any fpoint; the record must still exist.
    /// </summary>
    public int GetRemaining(Customer.CUSTOMER_ID customerId, CustomerCatBookSetting.RANK selectRank)
    {
        var cparam = m_BookSettings.GetParam(customerId);
        string key = ((int)customerId).ToString();
        var record = m_SaveData.achievement[key];
        switch (selectRank)
        {
            case CustomerCatBookSetting.RANK.RANK2:
                return cparam.Counts[1];
            case CustomerCatBookSetting.RANK.RANK3:
                return cparam.Counts[2];
            case CustomerCatBookSetting.RANK.RANK4:
                return cparam.Counts[3];
            case CustomerCatBookSetting.RANK.LOCK:
            case CustomerCatBookSetting.RANK.RANK5:
            default:
                return 0;
        }
    }

    //-- Debug Section
    //--------------------------------------------------------
    public void DebugLock()
    {
        m_SaveData.achievement.Clear();
    }

    /// <summary>
    /// Rebuilds progress from scratch with one cleared order per customer whose IsShowEnable is
    /// set, giving each fpoint 1 and marking any achievement whose threshold is at most 1.
    /// </summary>
    public void DebugUnlockRank1()
    {
        m_SaveData.achievement.Clear();
        foreach (var cparam in m_BookSettings.Param)
        {
            if (cparam.IsShowEnable == false)
                continue;

            AddClearOrderCount(cparam.CustomerId);
        }
    }

    /// <summary>
    /// Replays Counts[1] cleared orders per shown customer, so fpoint reaches that threshold unless
    /// the cap at the last threshold is lower; every replayed order also triggers the book refresh
    /// inside AddClearOrderCount.
    /// </summary>
    public void DebugUnlockRank2()
    {
        m_SaveData.achievement.Clear();
        foreach (var cparam in m_BookSettings.Param)
        {
            if (cparam.IsShowEnable == false)
                continue;

            for (int i = 0; i < cparam.Counts[1]; i++)
                AddClearOrderCount(cparam.CustomerId);
        }
    }

    /// <summary>
    /// Stops one order short of Counts[1], e.g. 9 of 10, leaving the customer just below that
    /// threshold.
    /// </summary>
    public void DebugUnlockRank2Before()
    {
        m_SaveData.achievement.Clear();
        foreach (var cparam in m_BookSettings.Param)
        {
            if (cparam.IsShowEnable == false)
                continue;

            for (int i = 0; i < (cparam.Counts[1] - 1); i++)
                AddClearOrderCount(cparam.CustomerId);
        }
    }

    /// <summary>
    /// Same replay, up to the Counts[2] threshold.
    /// </summary>
    public void DebugUnlockRank3()
    {
        m_SaveData.achievement.Clear();
        foreach (var cparam in m_BookSettings.Param)
        {
            if (cparam.IsShowEnable == false)
                continue;

            for (int i = 0; i < cparam.Counts[2]; i++)
                AddClearOrderCount(cparam.CustomerId);
        }
    }

    /// <summary>
    /// One order short of Counts[2].
    /// </summary>
    public void DebugUnlockRank3Before()
    {
        m_SaveData.achievement.Clear();
        foreach (var cparam in m_BookSettings.Param)
        {
            if (cparam.IsShowEnable == false)
                continue;

            for (int i = 0; i < (cparam.Counts[2] - 1); i++)
                AddClearOrderCount(cparam.CustomerId);
        }
    }

    /// <summary>
    /// Same replay, up to the Counts[3] threshold.
    /// </summary>
    public void DebugUnlockRank4()
    {
        m_SaveData.achievement.Clear();
        foreach (var cparam in m_BookSettings.Param)
        {
            if (cparam.IsShowEnable == false)
                continue;
            for (int i = 0; i < cparam.Counts[3]; i++)
                AddClearOrderCount(cparam.CustomerId);
        }
    }

    /// <summary>
    /// One order short of Counts[3].
    /// </summary>
    public void DebugUnlockRank4Before()
    {
        m_SaveData.achievement.Clear();
        foreach (var cparam in m_BookSettings.Param)
        {
            if (cparam.IsShowEnable == false)
                continue;

            for (int i = 0; i < (cparam.Counts[3] - 1); i++)
                AddClearOrderCount(cparam.CustomerId);
        }
    }
}
