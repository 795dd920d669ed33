/*
 * Caches one model fetched from a fixed API path and hands out only clones of it, so callers never
 * hold the cached instance. get answers from the cache when it is filled; otherwise it requests
 * the path through HTTPRequest2 and fills the cache from the response. Update replaces the cached
 * model, and Clear empties it so the next get fetches again.
 */
using UnityEngine;
using Nyanko;

/// <summary>
/// 로컬 캐쉬
/// 실제로 GET 요청
/// </summary>
public class LocalCache<T> where T : BaseModel<T>, new()
{
    string m_apiUrl;
    T m_CacheModel;
    public LocalCache(string api)
    {
        m_apiUrl = api;
    }

    /// <summary>
    ///  얻기
    /// </summary>
    public void get(LocalCacheOneCallback<T> callback = null)
    {
        if (m_CacheModel != null)
        {
            var returnData = m_CacheModel.Clone<T>();
            if (callback != null)
            {
                callback(returnData);
            }

        }
        else
        {
            // Two get calls made before the first response arrives both send a request, and the
            // later response overwrites the cache.
            getServer(callback);
        }
    }

    /// <summary>
    /// Never contacts the server, and returns null until a request has completed or Update has run.
    /// </summary>
    public T GetClone()
    {
        if (m_CacheModel == null)
        {
            return null;
        }
        return m_CacheModel.Clone<T>();
    }

    void getServer(LocalCacheOneCallback<T> callback = null)
    {
        Debug.Log("LocalCacheRequest:" + m_apiUrl);            
        Singleton<HTTPRequest2>.I.RequestAPI_New<T>(m_apiUrl,
                 result =>
                 {
                     m_CacheModel = result;
                     var returnData = m_CacheModel.Clone<T>();
                     if (callback != null)
                     {
                         callback(returnData);
                     }
                 }
        );
    }

    public void Update(T model)
    {
        // Stores a clone, so later changes to the caller's model do not reach the cache.
        m_CacheModel = model.Clone<T>();
    }

    public void Clear()
    {
        m_CacheModel = null;
    }
}
