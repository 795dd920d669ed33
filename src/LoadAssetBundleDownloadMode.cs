/*
 * Lists the asset bundle download modes; each member's comment names its source.
 */
using UnityEngine;

public	enum	LoadAssetBundleDownloadMode
{
	HTTP_ONLY,	// HTTPからDownLoadしてCacheに保存する。
	ALL,		// AssetStoreからLoadするところはAssetStoreからLoadする。
}
