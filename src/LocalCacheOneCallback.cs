/// <summary>
/// Called with a copy of the cached (or freshly fetched) model.
/// </summary>
public delegate void LocalCacheOneCallback<T>(T model);
