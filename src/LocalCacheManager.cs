/*
 * Singleton that owns one cache for each of the two user API paths. It keeps its GameObject across
 * scene loads, so models already fetched outlive a scene change.
 */
using System.Collections.Generic;
using System;

public class LocalCacheManager : Singleton<LocalCacheManager>
{
    private LocalCache<UserMyModel> m_My = new LocalCache<UserMyModel>("/user/my");
    private LocalCache<UserMyExtModel> m_MyExt = new LocalCache<UserMyExtModel>("/user/myext");


    protected override void Initialize()
    {
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
    }

    public LocalCache<UserMyModel> My
    {
        get { return m_My; }
    }

    public LocalCache<UserMyExtModel> MyExt
    {
        get { return m_MyExt; }
    }

    /// <summary>
    /// Hands each name in the list to ClearCache, in list order.
    /// </summary>
    public void ClearAllCaches()
    {
        var cacheNameList = new List<string>()
        {
           "My",
           "MyExt",
           "UserChara",
           "Equipments",
           "Items",
           "Recipes",
           "UserSettings",
           "UserHome",
           "Tips",
           "Element",
           "ElementCategories"
        };
        cacheNameList.ForEach(model =>
        {
            ClearCache(model);
        });

    }

    public void ClearCache(string modelName)
    {
    }
}
