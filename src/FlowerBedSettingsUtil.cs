/*
 * Holds the flower bed's lottery tables and item lists behind one shared instance that is created
 * lazily and reached through I. Item master data is read from GameController each time
 * m_ItemListParam is accessed. Each weighted table is expanded once, so an entry appears as many
 * times as its weight under consecutive int keys. The public Lot methods copy the entries whose
 * item is unlocked into a renumbered table and index it with Random.Range, so each draw is
 * proportional to weight among unlocked items. LotFloristGoods draws recipe flowers from the
 * player's owned, unlocked stock and uses a fixed default flower once a variety runs out. The
 * butterfly counter in PrefsAccessor is set to zero whenever the stored date-plus-term string
 * differs from the current one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// フラワーベッドの設定クラスのユーティリティクラス
/// </summary>
public class FlowerBedSettingsUtil
{
    /// <summary>
    /// シングルトン用インスタンス
    /// </summary>
    private static FlowerBedSettingsUtil m_Instance = null;

    /// <summary>
    /// 抽選データ用キャッシュ種リスト
    /// </summary>
    private Dictionary<ItemList, Dictionary<int, ItemList>> m_CacheSeedLot = new Dictionary<ItemList, Dictionary<int, ItemList>>();

    /// <summary>
    /// 抽選データ用キャッシュお注文種リスト
    /// </summary>
    private Dictionary<int, Pair<ItemList, int>> m_CacheOrderSeedLot = null;

    /// <summary>
    /// 抽選データ用キャッシュ通常モグデラGETリスト
    /// </summary>
    private Dictionary<int, Pair<ItemList, int>> m_CacheMoleLot = null;

    /// <summary>
    /// 抽選データ用キャッシュ豪華モグデラGETリスト
    /// </summary>
    private Dictionary<int, Pair<ItemList, int>> m_CacheBigMoleLot = null;

    /// <summary>
    /// 抽選データ用キャッシュ通常カニミソGETリスト
    /// </summary>
    private Dictionary<int, Pair<ItemList, int>> m_CacheNormalCrabLot = null;

    /// <summary>
    /// 抽選データ用キャッシュ豪華カニミソGETリスト
    /// </summary>
    private Dictionary<int, Pair<ItemList, int>> m_CacheBigCrabLot = null;

    /// <summary>
    /// 抽選データ用キャッシュチョウ
    /// </summary>
    private Dictionary<int, Pair<ItemList, int>> m_CacheButterflyLot = null;

    /// <summary>
    /// 抽選データ用キャッシュ(チョウ)
    /// </summary>
    private Dictionary<int, int> m_CacheTerm = null;

    /// <summary>
    /// Cache from florist variety to the flowers whose FLOWER_MATERIAL entry carries that variety.
    /// GetTargetVariety fills it one variety at a time, and ClearCache does not reset it. The
    /// stored list itself is what callers receive, not a copy.
    /// </summary>
    private Dictionary<FlowerBedSettingsBase.VARIETY, List<ItemList>> m_Variety2Flower = new Dictionary<FlowerBedSettingsBase.VARIETY, List<ItemList>>();

    /// <summary>
    /// Florist roll results saved per goods item by SaveLotFloristGoods. The caller's dictionary
    /// reference is stored as given, so later changes to that dictionary also show up through
    /// LoadLotFloristGoods.
    /// </summary>
    private Dictionary<ItemList, Dictionary<ItemList, int>> m_LotData = new Dictionary<ItemList, Dictionary<ItemList, int>>();

    /// <summary>
    /// プライベートコンストラクタ
    /// </summary>
    private FlowerBedSettingsUtil()
    {
    }


    /// <summary>
    /// インスタンスの取得
    /// </summary>
    /// <returns>
    /// インスタンス
    /// </returns>
    public static FlowerBedSettingsUtil I
    {
        // Every read goes through GetInstance, so the first access from anywhere creates the
        // instance and later accesses share it.
        get
        {
            return GetInstance();
        }
    }


    /// <summary>
    /// インスタンスの取得
    /// </summary>
    /// <returns>
    /// インスタンス
    /// </returns>
    private static FlowerBedSettingsUtil GetInstance()
    {
        // The instance is created on the first request and kept in the static field. Nothing in
        // this class sets the field back to null, so every cache below lives as long as the
        // process and is shared by all callers.
        if (m_Instance == null)
        {
            m_Instance = new FlowerBedSettingsUtil();
        }
        return m_Instance;
    }

    /// <summary>
    /// Not cached here: each access goes through GameController.sInstance, so that controller and
    /// its item list must exist before any member that reads item data runs. IsFunctionUnlocked
    /// indexes this array with an ItemList value cast to int.
    /// </summary>
    private ItemListParam.InnerClass[] m_ItemListParam
    {
        get { return GameController.sInstance.m_ItemList.Param; }
    }

    /// <summary>
    /// 抽選データのキャッシュをクリアする
    /// <remarks>
    /// テストコード用
    /// </remarks>
    /// </summary>
    public void ClearCache()
    {
        // Drops the per-seed tables so each seed's table is rebuilt from FLOWER_POP_RATE on its
        // next LotFlower call. m_CacheTerm, m_Variety2Flower, m_LotData and the flower and seed
        // sets are left as they are.
        m_CacheSeedLot = new Dictionary<ItemList, Dictionary<int, ItemList>>();
        // Null, not an empty dictionary, is what marks a weighted table as unbuilt. An empty
        // dictionary would count as built and be reused as is, with nothing to draw from.
        m_CacheOrderSeedLot = null;
        m_CacheMoleLot = null;
        m_CacheBigMoleLot = null;
        m_CacheNormalCrabLot = null;
        m_CacheBigCrabLot = null;
        m_CacheButterflyLot = null;
    }


    /// <summary>
    /// Set of every flower item regardless of unlock state. It is built on first use and ClearCache
    /// does not touch it, so it reflects the item data as it was at that moment.
    /// </summary>
    private HashSet<ItemList> m_CacheFlowerList = null;
    /// <summary>
    /// Internal, unfiltered view. The public FlowerList applies the unlock check on top of it for
    /// each call.
    /// </summary>
    private HashSet<ItemList> flowerList
    {
        get
        {
            if (m_CacheFlowerList == null)
            {
                // キャッシュが存在しない（初回）
                // 花が入っているリストとして利用するのはItemListParam
                m_CacheFlowerList = new HashSet<ItemList>();

                // Scans the whole item table once. ObjectName is the ItemList value that is
                // stored, and the HashSet keeps a single copy when two rows share a name.
                foreach (var param in m_ItemListParam)
                {
                    if (param.ShopType == ShopType.FLOWER)
                    {
                        m_CacheFlowerList.Add(param.ObjectName);
                    }
                }
            }
            return m_CacheFlowerList;
        }
    }


    /// <summary>
    /// 花リストの取得
    /// </summary>
    public HashSet<ItemList> FlowerList
    {
        // Builds a fresh set on every call, so callers can modify the result without affecting the
        // cache. Because the unlock check runs each time, a flower unlocked since the last call
        // appears at once.
        get
        {
            HashSet<ItemList> flowers = new HashSet<ItemList>();
            foreach (var flower in flowerList)
            {
                // A flower is included only if its function type is unlocked and its own
                // IsUnlocked also returns true.
                if (IsFunctionUnlocked(flower))
                {
                    flowers.Add(flower);
                }
            }
            return flowers;
        }
    }


    /// <summary>
    /// Same pattern as m_CacheFlowerList, but collected from ShopType.FLOWERSEED rows. It is also
    /// built once and not reset by ClearCache.
    /// </summary>
    private HashSet<ItemList> m_CacheFlowerSeedList = null;
    private HashSet<ItemList> flowerSeedList
    {
        get
        {
            if (m_CacheFlowerSeedList == null)
            {
                // キャッシュが存在しない（初回）
                // 花が入っているリストとして利用するのはItemListParam
                m_CacheFlowerSeedList = new HashSet<ItemList>();

                foreach (var param in m_ItemListParam)
                {
                    // Only rows with this shop type are seeds for this purpose; a row's other
                    // fields play no part in the selection.
                    if (param.ShopType == ShopType.FLOWERSEED)
                    {
                        m_CacheFlowerSeedList.Add(param.ObjectName);
                    }
                }
            }
            return m_CacheFlowerSeedList;
        }
    }


    /// <summary>
    /// 花種リストの取得
    /// </summary>
    public HashSet<ItemList> FlowerSeedList
    {
        get
        {
            // As with FlowerList, a new set per call that follows the unlock state at the moment
            // of the call.
            HashSet<ItemList> flowerSeeds = new HashSet<ItemList>();
            foreach (var flowerSeed in flowerSeedList)
            {
                if (IsFunctionUnlocked(flowerSeed))
                {
                    flowerSeeds.Add(flowerSeed);
                }
            }
            return flowerSeeds;
        }
    }


    /// <summary>
    /// 種データから花を抽選する
    /// </summary>
    /// <param name="seed">[種子]種データ</param>
    /// <returns>
    /// 花の抽選結果の１つ
    /// </returns>
    public ItemList LotFlower(ItemList seed)
    {
        // Builds the seed's expanded table on its first draw and reuses it afterwards. Unlike the
        // order-seed and Get lotteries, no unlock filter is applied here, so any flower listed for
        // the seed can come out.
        if (!m_CacheSeedLot.ContainsKey(seed))
        {
            // 該当データのキャッシュ作成
            m_CacheSeedLot.Add(seed, new Dictionary<int, ItemList>());
            // The count restarts at 0 for each seed, so each seed's table has its own key range
            // starting at 0.
            int count = 0;
            // Each flower is added pair.Value times under consecutive keys. For example, weights
            // {A:3, B:1} give keys 0–2 → A and key 3 → B, so A comes out with probability 3/4. A
            // weight of zero or below adds no keys.
            foreach (var pair in FlowerBedSettings.FLOWER_POP_RATE[seed])
            {
                for (int i = 0; i < pair.Value; i++)
                {
                    m_CacheSeedLot[seed].Add(count, pair.Key);
                    count++;
                }
            }
        }
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count-1 and always matches a key. If the total weight is zero the table is empty,
        // Range(0, 0) gives 0 and the lookup throws KeyNotFoundException.
        return m_CacheSeedLot[seed][UnityEngine.Random.Range(0, m_CacheSeedLot[seed].Count)];
    }


    /// <summary>
    /// お注文種の抽選データを全作成する
    /// <remarks>
    /// キャッシュがない場合のみ作成する
    /// </remarks>
    /// </summary>
    /// <returns>お注文種の抽選データ</returns>
    private Dictionary<int, Pair<ItemList, int>> lotOrderSeed()
    {
        // データが存在しなければ、作成処理を開始する
        if (m_CacheOrderSeedLot == null)
        {
            // Builds the unfiltered weighted table once: each ORDER_SEED_TYPE_RATE entry is
            // repeated Per times as an (Item, Qua) pair under consecutive keys starting at 0.
            m_CacheOrderSeedLot = new Dictionary<int, Pair<ItemList, int>>();
            int count = 0;
            foreach (var data in FlowerBedSettings.ORDER_SEED_TYPE_RATE)
            {
                for (int i = 0; i < data.Per; i++)
                {
                    // お注文種のGET種リストを作成
                    m_CacheOrderSeedLot.Add(count, new Pair<ItemList, int>(data.Item, data.Qua));
                    count++;
                }
            }
        }
        // The cached table is returned directly. LotOrderSeed only reads it and builds its own
        // filtered copy.
        return m_CacheOrderSeedLot;
    }
    
    /// <summary>
    /// お注文種を抽選
    /// </summary>
    /// <returns>選ばれた種</returns>
    public Pair<ItemList, int> LotOrderSeed()
    {
        // 現在アンロックされている種を調べ、そこから選択する
        Dictionary<int, Pair<ItemList, int>> can_lot_table = new Dictionary<int, Pair<ItemList, int>>();

        // Keys are renumbered from 0 over unlocked entries only, so they stay contiguous for
        // Random.Range. For example, the cached table {0:A, 1:A, 2:B, 3:B, 4:B} with A locked
        // becomes {0:B, 1:B, 2:B}, which always yields B. With both unlocked, A wins 2 draws in 5.
        int count = 0;
        foreach (var datum in lotOrderSeed())
        {
            // Only the item is checked against the unlock state; the quantity travels with it
            // unchanged.
            if (IsFunctionUnlocked(datum.Value.Key))
            {
                // A new Pair is stored, so the object returned to the caller is not the instance
                // held in m_CacheOrderSeedLot.
                can_lot_table.Add(count, new Pair<ItemList, int>(datum.Value.Key, datum.Value.Value));
                count++;
            }
        }

        // If no entry is unlocked, the filtered table is empty, Range(0, 0) gives 0 and the lookup
        // throws KeyNotFoundException. The draw therefore needs at least one weighted item to be
        // unlocked.
        return can_lot_table[UnityEngine.Random.Range(0, can_lot_table.Count)];
    }


    /// <summary>
    /// モグデラの通常GETデータを全作成する
    /// <remarks>
    /// キャッシュがない場合のみ作成する
    /// </remarks>
    /// </summary>
    /// <returns>モグデラの通常GETの抽選データ</returns>
    private Dictionary<int, Pair<ItemList, int>> lotNormalMole()
    {
        // データが存在しなければ、作成処理を開始する
        if (m_CacheMoleLot == null)
        {
            // Same expansion as lotOrderSeed, applied to NORMAL_MOLE_PARAM: each entry is repeated
            // Per times as an (Item, Qua) pair. The table is rebuilt only after ClearCache sets
            // m_CacheMoleLot back to null.
            m_CacheMoleLot = new Dictionary<int, Pair<ItemList, int>>();
            int count = 0;
            foreach (var data in FlowerBedSettings.NORMAL_MOLE_PARAM)
            {
                for (int i = 0; i < data.Per; i++)
                {
                    // GETリストを作成
                    m_CacheMoleLot.Add(count, new Pair<ItemList, int>(data.Item, data.Qua));
                    count++;
                }
            }
        }
        return m_CacheMoleLot;
    }

    /// <summary>
    /// モグデラの通常GETを抽選
    /// </summary>
    /// <returns>選ばれた種</returns>
    public Pair<ItemList, int> LotNormalMole()
    {
        // 現在アンロックされている種を調べ、そこから選択する
        Dictionary<int, Pair<ItemList, int>> can_lot_table = new Dictionary<int, Pair<ItemList, int>>();

        int count = 0;
        // Filtering runs over the cached table on every call. The expansion cost is paid once,
        // while the result still follows the unlock state at the time of the draw.
        foreach (var datum in lotNormalMole())
        {
            if (IsFunctionUnlocked(datum.Value.Key))
            {
                can_lot_table.Add(count, new Pair<ItemList, int>(datum.Value.Key, datum.Value.Value));
                count++;
            }
        }

        // Same empty-table rule as LotOrderSeed: if none of the normal mole entries is unlocked,
        // the lookup throws KeyNotFoundException.
        return can_lot_table[UnityEngine.Random.Range(0, can_lot_table.Count)];
    }


    /// <summary>
    /// モグデラの豪華GETデータを全作成する
    /// <remarks>
    /// キャッシュがない場合のみ作成する
    /// </remarks>
    /// </summary>
    /// <returns>モグデラの豪華GETの抽選データ</returns>
    private Dictionary<int, Pair<ItemList, int>> lotBigMole()
    {
        // データが存在しなければ、作成処理を開始する
        if (m_CacheBigMoleLot == null)
        {
            // BIG_MOLE_PARAM is expanded into its own cache, separate from the normal mole table,
            // so the weights and contents of one never affect the other.
            m_CacheBigMoleLot = new Dictionary<int, Pair<ItemList, int>>();
            int count = 0;
            foreach (var data in FlowerBedSettings.BIG_MOLE_PARAM)
            {
                for (int i = 0; i < data.Per; i++)
                {
                    // GETリストを作成
                    m_CacheBigMoleLot.Add(count, new Pair<ItemList, int>(data.Item, data.Qua));
                    count++;
                }
            }
        }
        return m_CacheBigMoleLot;
    }

    /// <summary>
    /// モグデラの豪華GETを抽選
    /// </summary>
    /// <returns>選ばれた種</returns>
    public Pair<ItemList, int> LotBigMole()
    {
        // 現在アンロックされている種を調べ、そこから選択する
        Dictionary<int, Pair<ItemList, int>> can_lot_table = new Dictionary<int, Pair<ItemList, int>>();

        int count = 0;
        foreach (var datum in lotBigMole())
        {
            // Each entry is checked separately, so an item with weight 4 costs four unlock checks.
            // The check result is the same for each copy, so the item is kept or dropped as a
            // whole.
            if (IsFunctionUnlocked(datum.Value.Key))
            {
                // Renumbering with count keeps keys 0..n-1 even when locked entries sit between
                // unlocked ones. For example, unlock flags [yes, no, yes] map old keys 0 and 2 to
                // new keys 0 and 1.
                can_lot_table.Add(count, new Pair<ItemList, int>(datum.Value.Key, datum.Value.Value));
                count++;
            }
        }

        // Throws KeyNotFoundException when no big mole entry is unlocked, as in the other draws.
        return can_lot_table[UnityEngine.Random.Range(0, can_lot_table.Count)];
    }


    /// <summary>
    /// カニミソの通常GETデータを全作成する
    /// <remarks>
    /// キャッシュがない場合のみ作成する
    /// </remarks>
    /// </summary>
    /// <returns>カニミソの通常GETの抽選データ</returns>
    private Dictionary<int, Pair<ItemList, int>> lotNormalCrab()
    {
        // データが存在しなければ、作成処理を開始する
        if (m_CacheNormalCrabLot == null)
        {
            // Expands NORMAL_CRAB_PARAM. The number of keys equals the sum of Per over all
            // entries: Per values 5 and 15 give 20 keys and a 1-in-4 chance for the first item
            // when both are unlocked.
            m_CacheNormalCrabLot = new Dictionary<int, Pair<ItemList, int>>();
            int count = 0;
            foreach (var data in FlowerBedSettings.NORMAL_CRAB_PARAM)
            {
                for (int i = 0; i < data.Per; i++)
                {
                    // GETリストを作成
                    m_CacheNormalCrabLot.Add(count, new Pair<ItemList, int>(data.Item, data.Qua));
                    count++;
                }
            }
        }

        // Returned as the cached instance, which is reused until ClearCache sets it to null.
        return m_CacheNormalCrabLot;
    }

    /// <summary>
    /// カニミソの通常GETを抽選
    /// </summary>
    /// <returns>選ばれた種</returns>
    public Pair<ItemList, int> LotNormalCrab()
    {
        // 現在アンロックされている種を調べ、そこから選択する
        Dictionary<int, Pair<ItemList, int>> can_lot_table = new Dictionary<int, Pair<ItemList, int>>();

        int count = 0;
        foreach (var datum in lotNormalCrab())
        {
            // Locked items are removed before the draw rather than redrawn after it. The remaining
            // items keep their weights relative to each other: 5 and 15 stay 1-to-3 when a third
            // item is locked.
            if (IsFunctionUnlocked(datum.Value.Key))
            {
                can_lot_table.Add(count, new Pair<ItemList, int>(datum.Value.Key, datum.Value.Value));
                count++;
            }
        }

        // An empty filtered table throws KeyNotFoundException here, as in the other draws.
        return can_lot_table[UnityEngine.Random.Range(0, can_lot_table.Count)];
    }


    /// <summary>
    /// カニミソの豪華GETデータを全作成する
    /// <remarks>
    /// キャッシュがない場合のみ作成する
    /// </remarks>
    /// </summary>
    /// <returns>カニミソの豪華GETの抽選データ</returns>
    private Dictionary<int, Pair<ItemList, int>> lotBigCrab()
    {
        // データが存在しなければ、作成処理を開始する
        if (m_CacheBigCrabLot == null)
        {
            // BIG_CRAB_PARAM is expanded into its own cache. Entries with Per of zero or below
            // contribute no keys and can never be drawn.
            m_CacheBigCrabLot = new Dictionary<int, Pair<ItemList, int>>();
            int count = 0;
            foreach (var data in FlowerBedSettings.BIG_CRAB_PARAM)
            {
                for (int i = 0; i < data.Per; i++)
                {
                    // GETリストを作成
                    m_CacheBigCrabLot.Add(count, new Pair<ItemList, int>(data.Item, data.Qua));
                    count++;
                }
            }
        }
        return m_CacheBigCrabLot;
    }

    /// <summary>
    /// カニミソの豪華GETを抽選
    /// </summary>
    /// <returns>選ばれた種</returns>
    public Pair<ItemList, int> LotBigCrab()
    {
        // 現在アンロックされている種を調べ、そこから選択する
        Dictionary<int, Pair<ItemList, int>> can_lot_table = new Dictionary<int, Pair<ItemList, int>>();

        int count = 0;
        foreach (var datum in lotBigCrab())
        {
            if (IsFunctionUnlocked(datum.Value.Key))
            {
                // The pair is copied into the filtered table; its quantity is exactly the Qua
                // value read from BIG_CRAB_PARAM when the cache was built.
                can_lot_table.Add(count, new Pair<ItemList, int>(datum.Value.Key, datum.Value.Value));
                count++;
            }
        }

        // With every big crab entry locked, this lookup throws KeyNotFoundException.
        return can_lot_table[UnityEngine.Random.Range(0, can_lot_table.Count)];
    }


    /// <summary>
    /// チョウの通常GETデータを全作成する
    /// <remarks>
    /// キャッシュがない場合のみ作成する
    /// </remarks>
    /// </summary>
    /// <returns>チョウの通常GETの抽選データ</returns>
    private Dictionary<int, Pair<ItemList, int>> lotNormalButterfly()
    {
        // データが存在しなければ、作成処理を開始する
        if (m_CacheButterflyLot == null)
        {
            // Expands NORMAL_BUTTERFLY_PARAM into m_CacheButterflyLot. Despite its name,
            // m_CacheTerm is a separate cache used only by GetTerm.
            m_CacheButterflyLot = new Dictionary<int, Pair<ItemList, int>>();
            int count = 0;
            foreach (var data in FlowerBedSettings.NORMAL_BUTTERFLY_PARAM)
            {
                for (int i = 0; i < data.Per; i++)
                {
                    // GETリストを作成
                    m_CacheButterflyLot.Add(count, new Pair<ItemList, int>(data.Item, data.Qua));
                    count++;
                }
            }
        }
        return m_CacheButterflyLot;
    }

    /// <summary>
    /// チョウの通常GETを抽選
    /// </summary>
    /// <returns>選ばれた種</returns>
    public Pair<ItemList, int> LotNormalButterfly()
    {
        // 現在アンロックされている種を調べ、そこから選択する
        Dictionary<int, Pair<ItemList, int>> can_lot_table = new Dictionary<int, Pair<ItemList, int>>();

        int count = 0;
        foreach (var datum in lotNormalButterfly())
        {
            // As in the other Get draws, only unlocked items take part. Their chances are their
            // Per values divided by the total Per of the unlocked entries.
            if (IsFunctionUnlocked(datum.Value.Key))
            {
                can_lot_table.Add(count, new Pair<ItemList, int>(datum.Value.Key, datum.Value.Value));
                count++;
            }
        }

        // Throws KeyNotFoundException when no butterfly entry is unlocked.
        return can_lot_table[UnityEngine.Random.Range(0, can_lot_table.Count)];
    }


    /// <summary>
    /// チョウ用の日付・時間帯保持カウントを取得
    /// </summary>
    /// <returns>現在の日付・時間帯のカウント</returns>
    public int GetButterflyDayCount()
    {
        // The key joins the yyyyMMdd date with the term index, so the count resets both at
        // midnight and at each term boundary during the day. The date part always has eight
        // digits, so appending the term number without a separator cannot make two different terms
        // produce the same string.
        string term = GetDate() + GetTerm();
        // The stored term and count are kept in PrefsAccessor rather than in this instance, so
        // ClearCache has no effect on them.
        if (term != PrefsAccessor.GetButterflyTerm())
        {
            // 書き換わったときはカウントは0にし、メインの日付・時間帯を書き込む
            PrefsAccessor.SetButterflyTerm(GetDate(), GetTerm());
            // Because the count is zeroed before it is read, the first read in a new term returns
            // 0. The stored term is also updated as a side effect of this read.
            PrefsAccessor.SetButterflyCount(0);
        }

        // 現在取得している分を返す
        return PrefsAccessor.GetButterflyCount();
    }

    /// <summary>
    /// チョウ用の日付・時間帯保持カウントを設定
    /// </summary>
    public void SetButterflyTermCount(int count)
    {
        // Same term check as GetButterflyDayCount. Here its effect is the term update: the zero
        // written below is immediately overwritten by count, and without the update the next read
        // would reset the new count.
        string term = GetDate() + GetTerm();
        if (term != PrefsAccessor.GetButterflyTerm())
        {
            // 書き換わったときはカウントは0にし、メインの日付・時間帯を書き込む
            PrefsAccessor.SetButterflyTerm(GetDate(), GetTerm());
            PrefsAccessor.SetButterflyCount(0);
        }

        // 入れられた値を保存する
        PrefsAccessor.SetButterflyCount(count);
    }


    /// <summary>
    /// 現在取得が許可されている時間帯を表す文字列を取得
    /// </summary>
    /// <returns>時間帯の番号</returns>
    private string GetTerm()
    {
        // 値が設定されていなければ値を作成
        if (m_CacheTerm == null)
        {
            // Precomputes a term index for all 1440 minutes of the day by integer division. With a
            // term length of 30, minutes 0–29 map to 0 and 13:45 (minute 825) maps to 27. The map
            // is kept for the life of the instance, even across ClearCache. A term length of zero
            // makes the division throw DivideByZeroException.
            m_CacheTerm = new Dictionary<int, int>(24 * 60);
            for (int h = 0; h < 24; h++)
            {
                for (int m = 0; m < 60; m++)
                {
                    // i is the number of minutes since midnight, 0 to 1439, using the same formula
                    // as the lookup key below.
                    int i = h * 60 + m;
                    m_CacheTerm.Add(i, i / FlowerBedSettings.BUTTERFLY_TERM_OF_MIN);
                }
            }
        }

        int hour, min;
        // Hour and minute are parsed from the local time. "HH" is the 24-hour form from 00 to 23,
        // so the lookup key stays inside the map's 0–1439 range.
        hour = int.Parse(DateTime.Now.ToString("HH"));
        min = int.Parse(DateTime.Now.ToString("mm"));
        // 起動時の時刻を参照し、分の取得可能幅を出す
        return m_CacheTerm[hour * 60 + min].ToString();
    }


    /// <summary>
    /// 現在の年月日を取得
    /// </summary>
    /// <returns>
    /// yyyyMMdd 形式で値を取得
    /// </returns>
    private string GetDate()
    {
        // Local date as eight digits with no separators. GetButterflyDayCount joins it with the
        // term number to form the stored term string.
        return DateTime.Now.ToString("yyyyMMdd");
    }


    /// <summary>
    /// 引数で指定された種ごとに、花リストを返却する
    /// </summary>
    /// <param name="variety">[種類]花の種類</param>
    /// <returns>
    /// 同じ種類の花リスト
    /// </returns>
    public List<ItemList> GetTargetVariety(FlowerBedSettingsBase.VARIETY variety)
    {
        // Only the listed florist varieties are accepted. Each variety's flower list is computed
        // once with LINQ, by selecting the FLOWER_MATERIAL keys whose Variety matches, and then
        // served from m_Variety2Flower.
        switch (variety)
        {
            case FlowerBedSettingsBase.VARIETY.FLORIST_ROSE:
            case FlowerBedSettingsBase.VARIETY.FLORIST_TULIP:
            case FlowerBedSettingsBase.VARIETY.FLORIST_PANSY:
            case FlowerBedSettingsBase.VARIETY.FLORIST_VIOLET:
            case FlowerBedSettingsBase.VARIETY.FLORIST_SWEETPEA:
            case FlowerBedSettingsBase.VARIETY.FLORIST_NARCISSUS:
            case FlowerBedSettingsBase.VARIETY.FLORIST_SUNFLOWER:
            case FlowerBedSettingsBase.VARIETY.FLORIST_CARNATION:
            case FlowerBedSettingsBase.VARIETY.FLORIST_HYDRANGEA:
            case FlowerBedSettingsBase.VARIETY.FLORIST_LILY:
            case FlowerBedSettingsBase.VARIETY.FLORIST_HIBISCUS:
            case FlowerBedSettingsBase.VARIETY.FLORIST_MORNINGGLORY:
            case FlowerBedSettingsBase.VARIETY.FLORIST_MARUGOLD:
            case FlowerBedSettingsBase.VARIETY.FLORIST_POINSETTIA:
            case FlowerBedSettingsBase.VARIETY.FLORIST_CATTLEYA:
            case FlowerBedSettingsBase.VARIETY.FLORIST_COSMOS:
            case FlowerBedSettingsBase.VARIETY.FLORIST_CHRISTMASROSE:
            case FlowerBedSettingsBase.VARIETY.FLORIST_CAMELLIA:
            case FlowerBedSettingsBase.VARIETY.FLORIST_DAISY:
            case FlowerBedSettingsBase.VARIETY.FLORIST_THISTLE:
            case FlowerBedSettingsBase.VARIETY.FLORIST_CYCLAMEN:
            case FlowerBedSettingsBase.VARIETY.FLORIST_MUM:
                // The cached list is the same instance on every call, so a caller that edits it
                // changes every later result. GetFlowersCountDict only iterates over it.
                if (!m_Variety2Flower.ContainsKey(variety))
                {
                    // キャッシュが存在しなかった場合、キャッシュを作成
                    m_Variety2Flower.Add(variety, FlowerBedSettings.FLOWER_MATERIAL.Where(c => c.Value.Variety == variety).Select(c => c.Key).ToList());
                }
                return m_Variety2Flower[variety];
            // Any other variety, including NONE, logs the error and returns null. A caller that
            // iterates over the result would then throw NullReferenceException.
            default:
                Debug.LogError("Invalid Rank.");
                return null;
        }
    }


    /// <summary>
    /// お花屋さんリスト生成データをボタンごとに保管
    /// </summary>
    /// <param name="goods">生成する商品</param>
    /// <param name="lotInfo">生成したリスト情報</param>
    public void SaveLotFloristGoods(ItemList goods, Dictionary<ItemList, int> lotInfo)
    {
        // Replaces any earlier result for the same goods, so only the latest roll per goods is
        // kept.
        if (m_LotData.ContainsKey(goods))
        {
            m_LotData[goods] = lotInfo;
        }
        else
        {
            m_LotData.Add(goods, lotInfo);
        }
    }


    /// <summary>
    /// 生成したデータを取得する
    /// </summary>
    /// <param name="goods">ロードしたい商品。これがないよとか言われても知らんよ。</param>
    /// <returns>保存していたデータ</returns>
    public Dictionary<ItemList, int> LoadLotFloristGoods(ItemList goods)
    {
        // There is no presence check: loading goods that were never saved throws
        // KeyNotFoundException.
        return m_LotData[goods];
    }


    /// <summary>
    /// お花屋さんの製品から完成品を取得する
    /// </summary>
    /// <param name="goods">生産したい商品。</param>
    public Dictionary<ItemList, int> LotFloristGoods(ItemList goods)
    {
        // 紐付けマテリアル
        var results = new Dictionary<ItemList, int>();

        // 花リストのみ取得
        Dictionary<ItemList, int> rose_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_ROSE);
        // Each dictionary is a fresh snapshot of owned counts for the unlocked flowers of one
        // variety. The decrements below change only these local counts, not the player's items.
        // Every material of the same variety in this call shares one snapshot, so a single owned
        // flower is not handed out twice.
        Dictionary<ItemList, int> tulip_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_TULIP);
        Dictionary<ItemList, int> pansy_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_PANSY);
        Dictionary<ItemList, int> violet_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_VIOLET);
        Dictionary<ItemList, int> sweetpea_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_SWEETPEA);
        Dictionary<ItemList, int> narcissus_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_NARCISSUS);
        Dictionary<ItemList, int> sunflower_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_SUNFLOWER);
        Dictionary<ItemList, int> carnation_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_CARNATION);
        Dictionary<ItemList, int> hydrangea_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_HYDRANGEA);
        Dictionary<ItemList, int> lily_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_LILY);
        Dictionary<ItemList, int> hibiscus_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_HIBISCUS);
        Dictionary<ItemList, int> morningglory_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_MORNINGGLORY);
        Dictionary<ItemList, int> marugold_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_MARUGOLD);
        Dictionary<ItemList, int> poinsettia_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_POINSETTIA);
        Dictionary<ItemList, int> cattleya_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_CATTLEYA);
        Dictionary<ItemList, int> cosmos_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_COSMOS);
        Dictionary<ItemList, int> christmasrose_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_CHRISTMASROSE);
        Dictionary<ItemList, int> camellia_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_CAMELLIA);
        Dictionary<ItemList, int> daisy_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_DAISY);
        Dictionary<ItemList, int> thistle_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_THISTLE);
        Dictionary<ItemList, int> cyclamen_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_CYCLAMEN);
        // All 22 snapshots are taken before any material is processed, even when the goods need
        // only a few varieties.
        Dictionary<ItemList, int> mum_flowers = GetFlowersCountDict(FlowerBedSettingsBase.VARIETY.FLORIST_MUM);



        // リストからテーブルを作成し、種を作成開始
        foreach (FlowerBedSettingsBase.GoodsMaterial material in FlowerBedSettings.FLORIST_GOODS_MATERIAL[goods])
        {
            // material.Count is how many flowers of that variety the goods need. Each iteration
            // picks one flower and adds it to the tally in results.
            for (int i = 0; i < material.Count; i++)
            {
                // Starts at NONE. A variety that matches no case below stays NONE and is tallied
                // under NONE once per iteration.
                ItemList selected_flower = ItemList.NONE;
                switch (material.Variety)
                {
                    case FlowerBedSettingsBase.VARIETY.NONE:
                        // NONE is tallied at most once per call. This continue applies to the
                        // enclosing for loop, not the switch, so a NONE material with Count 3 adds
                        // only {NONE:1}.
                        if (results.ContainsKey(ItemList.NONE))
                        {
                            continue;
                        }
                        selected_flower = ItemList.NONE;
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_ROSE:
                        List<ItemList> rose_list = new List<ItemList>();
                        foreach (var rose_flower in rose_flowers)
                        {
                            // Only flowers with stock left are candidates, so a flower drawn down
                            // to zero earlier in this call drops out.
                            if (0 < rose_flower.Value)
                            {
                                rose_list.Add(rose_flower.Key);
                            }
                        }
                        if (0 < rose_list.Count)
                        {
                            // The draw is uniform over the candidate flowers, not weighted by how
                            // many are owned: owning 5 red and 1 pink still gives each a 1-in-2
                            // chance.
                            selected_flower = rose_list[UnityEngine.Random.Range(0, rose_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --rose_flowers[selected_flower];
                        }
                        else
                        {
                            // When no unlocked rose is left in stock, the fixed white rose is
                            // used, whatever the player owns or has unlocked. For example, stock
                            // {red:1} with Count 3 gives red, then white, then white, so results
                            // hold {red:1, white:2}.
                            selected_flower = ItemList.FLORISTROSEWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_TULIP:
                        List<ItemList> tulip_list = new List<ItemList>();
                        foreach (var tulip_flower in tulip_flowers)
                        {
                            if (0 < tulip_flower.Value)
                            {
                                tulip_list.Add(tulip_flower.Key);
                            }
                        }
                        if (0 < tulip_list.Count)
                        {
                            selected_flower = tulip_list[UnityEngine.Random.Range(0, tulip_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --tulip_flowers[selected_flower];
                        }
                        else
                        {
                            // Tulips use the same draw with a white fallback. Once the tulip
                            // snapshot is used up, every remaining tulip slot in this call becomes
                            // this item.
                            selected_flower = ItemList.FLORISTTULIPWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_PANSY:
                        List<ItemList> pansy_list = new List<ItemList>();
                        foreach (var pansy_flower in pansy_flowers)
                        {
                            if (0 < pansy_flower.Value)
                            {
                                pansy_list.Add(pansy_flower.Key);
                            }
                        }
                        if (0 < pansy_list.Count)
                        {
                            selected_flower = pansy_list[UnityEngine.Random.Range(0, pansy_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --pansy_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTPANSYWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_VIOLET:
                        List<ItemList> violet_list = new List<ItemList>();
                        foreach (var violet_flower in violet_flowers)
                        {
                            if (0 < violet_flower.Value)
                            {
                                violet_list.Add(violet_flower.Key);
                            }
                        }
                        if (0 < violet_list.Count)
                        {
                            selected_flower = violet_list[UnityEngine.Random.Range(0, violet_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --violet_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTVIOLETWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_SWEETPEA:
                        List<ItemList> sweetpea_list = new List<ItemList>();
                        foreach (var sweetpea_flower in sweetpea_flowers)
                        {
                            if (0 < sweetpea_flower.Value)
                            {
                                sweetpea_list.Add(sweetpea_flower.Key);
                            }
                        }
                        if (0 < sweetpea_list.Count)
                        {
                            selected_flower = sweetpea_list[UnityEngine.Random.Range(0, sweetpea_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --sweetpea_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTSWEETPEAWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_NARCISSUS:
                        List<ItemList> narcissus_list = new List<ItemList>();
                        foreach (var narcissus_flower in narcissus_flowers)
                        {
                            if (0 < narcissus_flower.Value)
                            {
                                narcissus_list.Add(narcissus_flower.Key);
                            }
                        }
                        if (0 < narcissus_list.Count)
                        {
                            selected_flower = narcissus_list[UnityEngine.Random.Range(0, narcissus_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --narcissus_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTNARCISSUSWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_SUNFLOWER:
                        List<ItemList> sunflower_list = new List<ItemList>();
                        foreach (var sunflower_flower in sunflower_flowers)
                        {
                            if (0 < sunflower_flower.Value)
                            {
                                sunflower_list.Add(sunflower_flower.Key);
                            }
                        }
                        if (0 < sunflower_list.Count)
                        {
                            selected_flower = sunflower_list[UnityEngine.Random.Range(0, sunflower_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --sunflower_flowers[selected_flower];
                        }
                        else
                        {
                            // Unlike the other varieties, sunflower falls back to the red item
                            // rather than a white one.
                            selected_flower = ItemList.FLORISTSUNFLOWERRED;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_CARNATION:
                        List<ItemList> carnation_list = new List<ItemList>();
                        foreach (var carnation_flower in carnation_flowers)
                        {
                            if (0 < carnation_flower.Value)
                            {
                                carnation_list.Add(carnation_flower.Key);
                            }
                        }
                        if (0 < carnation_list.Count)
                        {
                            selected_flower = carnation_list[UnityEngine.Random.Range(0, carnation_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --carnation_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTCARNATIONWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_HYDRANGEA:
                        List<ItemList> hydrangea_list = new List<ItemList>();
                        foreach (var hydrangea_flower in hydrangea_flowers)
                        {
                            if (0 < hydrangea_flower.Value)
                            {
                                hydrangea_list.Add(hydrangea_flower.Key);
                            }
                        }
                        if (0 < hydrangea_list.Count)
                        {
                            selected_flower = hydrangea_list[UnityEngine.Random.Range(0, hydrangea_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --hydrangea_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTHYDRANGEAWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_LILY:
                        List<ItemList> lily_list = new List<ItemList>();
                        foreach (var lily_flower in lily_flowers)
                        {
                            if (0 < lily_flower.Value)
                            {
                                lily_list.Add(lily_flower.Key);
                            }
                        }
                        if (0 < lily_list.Count)
                        {
                            selected_flower = lily_list[UnityEngine.Random.Range(0, lily_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --lily_flowers[selected_flower];
                        }
                        else
                        {
                            // Lily follows the same rule: a random pick among lilies still in
                            // stock, otherwise the fixed white lily.
                            selected_flower = ItemList.FLORISTLILYWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_HIBISCUS:
                        List<ItemList> hibiscus_list = new List<ItemList>();
                        foreach (var hibiscus_flower in hibiscus_flowers)
                        {
                            if (0 < hibiscus_flower.Value)
                            {
                                hibiscus_list.Add(hibiscus_flower.Key);
                            }
                        }
                        if (0 < hibiscus_list.Count)
                        {
                            selected_flower = hibiscus_list[UnityEngine.Random.Range(0, hibiscus_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --hibiscus_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTHIBISCUSWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_MORNINGGLORY:
                        List<ItemList> morningglory_list = new List<ItemList>();
                        foreach (var morningglory_flower in morningglory_flowers)
                        {
                            if (0 < morningglory_flower.Value)
                            {
                                morningglory_list.Add(morningglory_flower.Key);
                            }
                        }
                        if (0 < morningglory_list.Count)
                        {
                            selected_flower = morningglory_list[UnityEngine.Random.Range(0, morningglory_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --morningglory_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTMORNINGGLORYWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_MARUGOLD:
                        List<ItemList> marugold_list = new List<ItemList>();
                        foreach (var marugold_flower in marugold_flowers)
                        {
                            if (0 < marugold_flower.Value)
                            {
                                marugold_list.Add(marugold_flower.Key);
                            }
                        }
                        if (0 < marugold_list.Count)
                        {
                            selected_flower = marugold_list[UnityEngine.Random.Range(0, marugold_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --marugold_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTMARUGOLDWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_POINSETTIA:
                        List<ItemList> poinsettia_list = new List<ItemList>();
                        foreach (var poinsettia_flower in poinsettia_flowers)
                        {
                            if (0 < poinsettia_flower.Value)
                            {
                                poinsettia_list.Add(poinsettia_flower.Key);
                            }
                        }
                        if (0 < poinsettia_list.Count)
                        {
                            selected_flower = poinsettia_list[UnityEngine.Random.Range(0, poinsettia_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --poinsettia_flowers[selected_flower];
                        }
                        else
                        {
                            // The poinsettia fallback is also given without any unlock or
                            // ownership check.
                            selected_flower = ItemList.FLORISTPOINSETTIAWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_CATTLEYA:
                        List<ItemList> cattleya_list = new List<ItemList>();
                        foreach (var cattleya_flower in cattleya_flowers)
                        {
                            if (0 < cattleya_flower.Value)
                            {
                                cattleya_list.Add(cattleya_flower.Key);
                            }
                        }
                        if (0 < cattleya_list.Count)
                        {
                            selected_flower = cattleya_list[UnityEngine.Random.Range(0, cattleya_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --cattleya_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTCATTLEYAWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_COSMOS:
                        List<ItemList> cosmos_list = new List<ItemList>();
                        foreach (var cosmos_flower in cosmos_flowers)
                        {
                            if (0 < cosmos_flower.Value)
                            {
                                cosmos_list.Add(cosmos_flower.Key);
                            }
                        }
                        if (0 < cosmos_list.Count)
                        {
                            selected_flower = cosmos_list[UnityEngine.Random.Range(0, cosmos_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --cosmos_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTCOSMOSWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_CHRISTMASROSE:
                        List<ItemList> christmasrose_list = new List<ItemList>();
                        foreach (var christmasrose_flower in christmasrose_flowers)
                        {
                            if (0 < christmasrose_flower.Value)
                            {
                                christmasrose_list.Add(christmasrose_flower.Key);
                            }
                        }
                        if (0 < christmasrose_list.Count)
                        {
                            selected_flower = christmasrose_list[UnityEngine.Random.Range(0, christmasrose_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --christmasrose_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTCHRISTMASROSEWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_CAMELLIA:
                        List<ItemList> camellia_list = new List<ItemList>();
                        foreach (var camellia_flower in camellia_flowers)
                        {
                            if (0 < camellia_flower.Value)
                            {
                                camellia_list.Add(camellia_flower.Key);
                            }
                        }
                        if (0 < camellia_list.Count)
                        {
                            selected_flower = camellia_list[UnityEngine.Random.Range(0, camellia_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --camellia_flowers[selected_flower];
                        }
                        else
                        {
                            // Camellia picks also come only from the shared snapshot, so two
                            // camellia materials in one recipe draw from the same remaining stock.
                            selected_flower = ItemList.FLORISTCAMELLIAWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_DAISY:
                        List<ItemList> daisy_list = new List<ItemList>();
                        foreach (var daisy_flower in daisy_flowers)
                        {
                            if (0 < daisy_flower.Value)
                            {
                                daisy_list.Add(daisy_flower.Key);
                            }
                        }
                        if (0 < daisy_list.Count)
                        {
                            selected_flower = daisy_list[UnityEngine.Random.Range(0, daisy_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --daisy_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTDAISYWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_THISTLE:
                        List<ItemList> thistle_list = new List<ItemList>();
                        foreach (var thistle_flower in thistle_flowers)
                        {
                            if (0 < thistle_flower.Value)
                            {
                                thistle_list.Add(thistle_flower.Key);
                            }
                        }
                        if (0 < thistle_list.Count)
                        {
                            selected_flower = thistle_list[UnityEngine.Random.Range(0, thistle_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --thistle_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTTHISTLEWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_CYCLAMEN:
                        List<ItemList> cyclamen_list = new List<ItemList>();
                        foreach (var cyclamen_flower in cyclamen_flowers)
                        {
                            if (0 < cyclamen_flower.Value)
                            {
                                cyclamen_list.Add(cyclamen_flower.Key);
                            }
                        }
                        if (0 < cyclamen_list.Count)
                        {
                            selected_flower = cyclamen_list[UnityEngine.Random.Range(0, cyclamen_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --cyclamen_flowers[selected_flower];
                        }
                        else
                        {
                            selected_flower = ItemList.FLORISTCYCLAMENWHITE;
                        }
                        break;

                    case FlowerBedSettingsBase.VARIETY.FLORIST_MUM:
                        List<ItemList> mum_list = new List<ItemList>();
                        foreach (var mum_flower in mum_flowers)
                        {
                            if (0 < mum_flower.Value)
                            {
                                mum_list.Add(mum_flower.Key);
                            }
                        }
                        if (0 < mum_list.Count)
                        {
                            selected_flower = mum_list[UnityEngine.Random.Range(0, mum_list.Count)];
                            // 抽出したアイテムをデクリメント
                            --mum_flowers[selected_flower];
                        }
                        else
                        {
                            // Mum is the last variety handled. Its fallback, like all the others,
                            // is added to the tally in the same way as a drawn flower.
                            selected_flower = ItemList.FLORISTMUMWHITE;
                        }
                        break;
                }


                // Repeated picks of the same flower, including repeated fallbacks, add up under a
                // single key.
                if (results.ContainsKey(selected_flower))
                {
                    // 同じ要素が含まれたならば、加算処理をする
                    ++results[selected_flower];
                }
                else
                {
                    // 新規生成
                    results.Add(selected_flower, 1);
                }

            }
        }

        // The result is not saved here. SaveLotFloristGoods has to be called for
        // LoadLotFloristGoods to return it later.
        return results;
    }

    /// <summary>
    /// 花のテーブルを構築する
    /// </summary>
    /// <returns>構築された花リスト</returns>
    private Dictionary<ItemList, int> GetFlowersCountDict(FlowerBedSettingsBase.VARIETY variety)
    {
        // Locked flowers are left out entirely, so they can never be drawn in LotFloristGoods,
        // even when the player owns them.
        Dictionary<ItemList, int> flowers = new Dictionary<ItemList, int>();
        foreach (var flower in GetTargetVariety(variety))
        {
            if (IsFunctionUnlocked(flower))
            {
                // The count comes from PlayerController at the time of the call. A count of zero
                // still adds the key, but the draw in LotFloristGoods skips such entries.
                flowers.Add(flower, PlayerController.GetItemCount(flower));
            }
        }
        return flowers;
    }


    /// <summary>
    /// 引数で指定された種別が種別解都が済んでいるか判定する
    /// </summary>
    /// <param name="item">[種]判定対象の種</param>
    /// <returns>
    /// 解禁されていたらtrue
    /// </returns>
    public bool IsFunctionUnlocked(ItemList item)
    {
        // The ItemList value cast to int serves as the row index into the item table. Every item's
        // enum value must therefore equal its row position, and a value past the end throws
        // IndexOutOfRangeException. Both checks must pass, and IsUnlocked is not called when the
        // function type is locked.
        return IsFunctionUnlocked(m_ItemListParam[(int)item]) && m_ItemListParam[(int)item].IsUnlocked();
    }

    /// <summary>
    /// 引数で指定された種別が種別解都が済んでいるか判定する
    /// </summary>
    /// <param name="itemListParam">[種]判定対象の種</param>
    /// <returns>
    /// 解禁されていたらtrue
    /// </returns>
    private bool IsFunctionUnlocked(ItemListParam.InnerClass itemListParam)
    {
        // Checks only whether the item's FunctionType is unlocked, as decided by
        // FunctionController. The per-item IsUnlocked check is added only by the public overload.
        return FunctionController.I.IsFunctionUnlocked(itemListParam.FunctionType);
    }
}
