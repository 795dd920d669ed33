/*
 * Holds one shared shop layout. The constructor builds built-in day and night shelf lists and
 * keeps them as the default, while the current layout starts as a parameterless ShopLayoutData.
 * Callers read I.ShopLayoutData. SetShopLayoutDefaultParameters replaces the current layout with
 * the defaults, and SetServerShopLayoutParameters first does the same and then swaps in whichever
 * server list is non-null. Until one of the two Set methods runs, readers see the parameterless
 * object rather than the defaults.
 */
using UnityEngine;
using System.Collections.Generic;
// ============================================================================
// レイアウトデータを構成する
// サーバデータを受信後に該当データに置き換える
// SetServerShopLayoutParametersをコールするとサーバーデータに置き換える
// サーバデータがnullだったとき、棚はデフォルト設定になる

public class ShopLayoutSettings {

    // シングルトン.
    private static ShopLayoutSettings sInstance;

    /// <summary>
    /// The layout readers see; every Set call replaces it with a new object, whose lists may then
    /// be overwritten with server data.
    /// </summary>
    private ShopLayoutData m_shopLayoutData;
    /// <summary>
    /// Built once in the constructor and only read after that.
    /// </summary>
    private ShopLayoutData m_shopLayoutDefaultData; // デフォルトとして利用するデータ

    public ShopLayoutSettings()
    {
        // デフォルトの棚データ
        m_shopLayoutData = new ShopLayoutData(); // init
        // Each entry carries six strings, a flag and the item ids for that shelf, and the list
        // keeps the order in which entries are added.
        List<ShopLayoutModel> layoutListDay = new List<ShopLayoutModel>();
        layoutListDay.Add(new ShopLayoutModel( "BUILDING" ,true ,"たてもの" ,"BUILDING" ,""              ,"NONE" ,"DEFAULT",new List<int>(){200,206,207,406,208,210,1361,209,213,824}));
        layoutListDay.Add(new ShopLayoutModel( "NYANKO"   ,true ,"にゃんこ" ,"NYANKO"   ,""              ,"NONE" ,"SHELF4", new List<int>(){402}));
        layoutListDay.Add(new ShopLayoutModel( "ANIMAL"   ,true ,"どうぶつ" ,"ANIMAL"   ,""              ,"NONE" ,"SHELF2", new List<int>(){202,301,201,300,203,302,204,303}));
        layoutListDay.Add(new ShopLayoutModel( "TREE"     ,true ,"じゅもく" ,"TREE"     ,""              ,"NONE" ,"SHELF2", new List<int>(){100,101,1906,102}));
        layoutListDay.Add(new ShopLayoutModel( "TOOL"     ,true ,"どうぐ"   ,"TOOL"     ,""              ,"NONE" ,"DEFAULT",new List<int>(){403,404,825,826}));
        layoutListDay.Add(new ShopLayoutModel( "FISHINGROD",true ,"つり"     ,"FISHING"  ,"つりざお"      ,"DEFAULT" ,"SHELF4",new List<int>(){900,901}));
        layoutListDay.Add(new ShopLayoutModel( "FISHERY"  ,true ,""         ,"NONE"     ,"つりぶね"      ,"DEFAULT" ,"SHELF4",new List<int>(){1975,1976,1977}));
        layoutListDay.Add(new ShopLayoutModel( "FIXTURE"   ,true ,"かざり"    ,"DECOPART"  ,"ていばん"      ,"DEFAULT" ,"SHELF3",new List<int>(){1824,1520,1355,1806,1036,1032,1031,972,700,711,713,749,732,733,846,1044,1113,701,1052,1053,874,721,730,724,727,734,728,735,737,736,940,1025,1054,905,943,722,806,845,729,715,784,864,1026,738,739,743,865,1051,975,974,1241,1028,1804,1037,1242,1208,1209,789,790,788,791,798,799,800,801,979,981,983,986,987,988,989,794,795,796,797,999,990,991,751,752,753,817,818,819,708,705,771,772,773,707,774,919,920,921,706,775,704,709,723,720,718,716,939,1795,935,936,937,938,703}));
        // Unlike every other default entry, this one has the flag false and an empty id list.
        layoutListDay.Add(new ShopLayoutModel( "BOXITEM"   ,false,""         ,"NONE"    ,"もちもの"      ,"DEFAULT" ,"SHELF3",new List<int>(){})); // 所持アイテム(倉庫)

        // デフォルトの棚データ2を作成
        List<ShopLayoutModel> layoutListNigth = new List<ShopLayoutModel>();
        // 夜ネコ
        layoutListNigth.Add(new ShopLayoutModel( "BUILDING_ISLAND2"   ,true ,"みなとまち_たてもの" ,"BUILDING_BLUE_GREEN" ,"BUILDING_ISLAND2"            ,"NONE" ,"SHELF3", new List<int>(){2975,2980,2985,2990}));
        layoutListNigth.Add(new ShopLayoutModel( "CRUISESHIP"   ,true ,"ていきせん" ,"CRUISESHIP" ,"CRUISESHIP"            ,"NONE" ,"SHELF4", new List<int>(){2965}));
        layoutListNigth.Add(new ShopLayoutModel( "CATSHOP"   ,true ,"もようがえ" ,"COLOR_CHANGE" ,""            ,"NONE" ,"SHELF2", new List<int>(){ 2961 ,2962 ,2963 ,2964}));
        // The night BUILDING ids match the day list except that 406 is absent, and the night TREE
        // list adds 2972 to the day ids.
        layoutListNigth.Add(new ShopLayoutModel( "BUILDING"   ,true ,"たてもの" ,"BUILDING" ,""              ,"NONE" ,"DEFAULT",new List<int>(){200,206,207,208,210,1361,209,213,824}));
        layoutListNigth.Add(new ShopLayoutModel( "ANIMAL"   ,true ,"どうぶつ" ,"ANIMAL"   ,""              ,"NONE" ,"SHELF2", new List<int>(){202,301,201,300,203,302,204,303}));
        layoutListNigth.Add(new ShopLayoutModel( "NYANKO"   ,true ,"にゃんこ" ,"NYANKO"   ,""              ,"NONE" ,"SHELF4", new List<int>(){402}));
        layoutListNigth.Add(new ShopLayoutModel( "TREE"     ,true ,"じゅもく" ,"TREE"     ,""              ,"NONE" ,"SHELF2", new List<int>(){ 100 ,101,1906,102,2972}));
        layoutListNigth.Add(new ShopLayoutModel( "TOOL"     ,true ,"どうぐ"   ,"TOOL"     ,""              ,"NONE" ,"DEFAULT",new List<int>(){403,404,825,826}));
        layoutListNigth.Add(new ShopLayoutModel( "FIXTURE"   ,true ,"かざり"    ,"DECOPART"  ,"ていばん"      ,"DEFAULT" ,"SHELF3",new List<int>(){1824,1520,1355,1806,1036,1032,1031,972,700,711,713,749,732,733,846,1044,1113,701,1052,1053,874,721,730,724,727,734,728,735,737,736,940,1025,1054,905,943,722,806,845,729,715,784,864,1026,738,739,743,865,1051,975,974,1241,1028,1804,1037,1242,1208,1209,789,790,788,791,798,799,800,801,979,981,983,986,987,988,989,794,795,796,797,999,990,991,751,752,753,817,818,819,708,705,771,772,773,707,774,919,920,921,706,775,704,709,723,720,718,716,939,1795,935,936,937,938,703}));
        layoutListNigth.Add(new ShopLayoutModel( "BOXITEM"   ,false,""         ,"NONE"    ,"もちもの"      ,"DEFAULT" ,"SHELF3",new List<int>(){})); // 所持アイテム(倉庫)

        // デフォルトの棚データ差し替え用
        m_shopLayoutDefaultData = new ShopLayoutData(layoutListDay, layoutListNigth);
    }


    /// <summary>
    /// Creates the instance on the first read and returns that same instance on every later read.
    /// </summary>
    public static ShopLayoutSettings I
    {   get {
            ShopLayoutSettings instance = sInstance ?? new ShopLayoutSettings();
            sInstance = instance;
            return instance;
        }
    }

    // 現在設定されているレイアウトデータ 閲覧のためのプロパティ
    public ShopLayoutData ShopLayoutData
    {
        // Returns the stored reference itself, not a copy.
        get { return m_shopLayoutData; }
    }

    // サーバーから送信されたデータを設定する
    public void SetServerShopLayoutParameters(ShopLayoutData data = null)
    {
        // Resetting first means a list the server leaves null falls back to the default instead of
        // keeping data from an earlier server call, and calling with no argument amounts to a
        // plain reset.
        SetShopLayoutDefaultParameters();
        if (data != null)
        {
            // Each list is replaced on its own: data with ShopLayoutList set and secondLayout null
            // gives the server shelves for the first list and the default second list.
            if (data.ShopLayoutList != null)
                m_shopLayoutData.ShopLayoutList = data.ShopLayoutList;
            if (data.secondLayout != null)
                m_shopLayoutData.secondLayout = data.secondLayout;
        }
    }

    // デフォルトの棚データ設定
    public void SetShopLayoutDefaultParameters()
    {
        // Assigns a new object holding the stored default lists, so the stored default object is not changed later.
        m_shopLayoutData = new ShopLayoutData(m_shopLayoutDefaultData.ShopLayoutList, m_shopLayoutDefaultData.secondLayout);
    }

}
