/*
 * Places friend island icons in numbered slots and zooms into one of them to visit it. islandArray
 * maps each slot to its icon or to null, and each slot's position comes from the IslandGroup
 * chosen by PositionIndex. Icons are pooled: _GetIsland pops a cached icon or instantiates the
 * prefab, and _ReleaseIsland deactivates an icon and pushes it back. Released icons stay under
 * islandParent, so child scans also see them. SetIslands rebuilds every slot from a list,
 * SetNewFriendIsland fills one random empty slot, and Visit animates the zoom and then moves to
 * the chosen island.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IslandBox : MonoBehaviour
{
	/// <summary>
	/// Icon scales indexed by the friend's extension field level, with the index clamped to the
	/// array.
	/// </summary>
	[SerializeField]
	Vector3[] islandScale;
	[SerializeField]
	GameObject islandIconPrefab;
	[SerializeField]
	Transform islandParent;
	/// <summary>
	/// Slot index to icon, with null meaning empty. It is sized by SetIslands, which has to run
	/// before the other slot methods.
	/// </summary>
	GameObject[] islandArray;
	/// <summary>
	/// Filled on first use. Slot positions come from the group at PositionIndex in hierarchy order.
	/// </summary>
	IslandGroup[] groups;
	public int PositionIndex;
	/// <summary>
	/// Set by Visit so that later calls return without starting another zoom.
	/// </summary>
	bool processingVisit = false;

	[SerializeField]
	float visitZoom = 3;
	[SerializeField]
	float visitZoomTime = 1;

	Dictionary<int, GameObject> id2island = new Dictionary<int, GameObject>();
	/// <summary>
	/// Pool of deactivated icons waiting to be reused.
	/// </summary>
	Stack<GameObject> cacheIslands = new Stack<GameObject>();


	/// <summary>
	/// 表示グループを返します
	/// </summary>
	/// <param name="index">インデックス.</param>
	IslandGroup _GetGroup(int index)
	{
		if (groups == null) {
			// Passing true includes inactive groups, so indices do not change as groups are shown
			// or hidden.
			groups = transform.GetComponentsInChildren<IslandGroup>(true);
		}
		
		return groups [index];
	}

	/// <summary>
	/// 島を訪問。
	/// </summary>
	public void Visit(FriendIslandIcon icon)
	{
		if (processingVisit) {
			return;
		}
		
		processingVisit = true;
		
		StartCoroutine (_ZoomRoutine (icon));
	}

	/// <summary>
	/// 座標、スケーリングを元に戻す。
	/// </summary>
	void _ResetPositionAndScale()
	{
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// 島へとズームするコルーチン。
	/// </summary>
	/// <returns>The zoom routine.</returns>
	IEnumerator _ZoomRoutine(FriendIslandIcon icon)
	{
		// Offset that, combined with scaling by visitZoom, brings the point 40 units below the
		// icon to the origin. Example: icon (100, 0) and zoom 3 give offset (−300, 120), and (100,
		// −40)·3 + offset = 0.
		var offset = (icon.transform.localPosition + new Vector3 (0,-40,0)) * -visitZoom;
		
		// BGMをフェードアウト
		SoundManager.GetInstance ().FadeoutBGM (visitZoomTime, null);
		// 他の島の発光アイテムを停止
		DisableFireworkTrail ();
		
		// Interpolates once per frame. The loop can exit with p slightly below 1 before the move
		// starts.
		for (float t = 0; t < visitZoomTime; t += Time.deltaTime) {
			var p = t / visitZoomTime;
			
			transform.localPosition = Vector3.Lerp (Vector3.zero, offset, p);
			
			var s = Vector3.one * Mathf.Lerp(1,visitZoom, p);
			// Only x and y zoom; z stays 1.
			s.z = 1;
			transform.localScale = s;
			
			yield return null;
		}
		
		// Runs once the zoom loop ends. The user id is passed as a string.
		FriendIslandController.MoveIsland (icon.userId.ToString(), icon.DetailInfo, false);
	}

	/// <summary>
	/// 有効なアイランドを返します。
	/// </summary>
	IEnumerable<FriendIslandIcon> _GetIslands()
	{
		// Pooled, inactive icons are still children here and are included; callers that need only
		// live icons must check activeSelf.
		foreach (Transform island in islandParent) {
			var icon = island.GetComponent<FriendIslandIcon>();
			if (icon != null) {
				yield return icon;
			}
		}
	}

	/// <summary>
	///  島の名前表示を切り替え
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public void ShowIslandName(bool show)
	{
		foreach (var island in _GetIslands()) {
			island.ShowName (show);
		}
	}

	/// <summary>
	/// 発光アイテムの表示を消す。
	/// </summary>
	public void DisableFireworkTrail()
	{
		foreach (var island in _GetIslands()) {
			island.DisableFireworksTrail();
		}
	}

	// userId から GameObject を返す
	public GameObject GetGameObjectFromUserId(int userId)
	{
		// Empty slots are skipped.
		for(int i = 0; i < islandArray.Length; i++)
		{
			if(islandArray[i] == null)
				continue;

			FriendIslandIcon icon = islandArray[i].GetComponent<FriendIslandIcon>();
			if(icon.userId == userId)
				return icon.gameObject;
		}
		return null;
	}


	public int SetNewFriendIsland(FriendListInfoModel info, bool delay)
	{
		// Gathers every empty slot, then picks one uniformly. The integer Range excludes its upper
		// bound, so the pick is always a valid list index. The chosen slot is returned.
		List<int> nulls = new List<int>();
		for(int i = 0; i < islandArray.Length; i++)
		{
			if(islandArray[i] != null)
				continue;

			nulls.Add(i);
		}
		int index = nulls[UnityEngine.Random.Range(0, nulls.Count)];
		_SetIsland(info, index, false, delay);
		return index;
	}


	/// <summary>
	/// 島を作成。
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="index">Index.</param>
	void _SetIsland(FriendListInfoModel info, int index, bool my, bool openAnimeDelay)
	{
		// Without friend details, the slot is left empty.
		if (info == null || info.friendDetail == null) {
			return;
		}
		
		var userId = info.friendDetail.userId;
		
		// An occupied slot is never overwritten.
		if (islandArray [index] != null) {
			// このインデックスには既に何か入ってる。
			return;
		}
		
		var go = _GetIsland ();
		
		var icon = go.GetComponent<FriendIslandIcon>();
		var shopLv = info.friendDetail.shopLv;
		var siteLv = info.friendDetail.extendFieldLv;
		
		// Example: with three scales, level 7 uses index 2, and a negative level uses index 0.
		icon.Setup (this, info, my, islandScale[Mathf.Clamp (siteLv, 0, islandScale.Length - 1)], false);
		
		var t = go.transform;
		// The icon stays under islandParent even after release, so _ClearIslands can find it
		// again.
		t.parent = islandParent;
		t.localPosition = _GetGroup (PositionIndex).GetPosition (index);
		t.localScale = Vector3.one;
		icon.ShowName (true);
		
		islandArray [index] = icon.gameObject;
		
		// Your own island skips the open animation; other islands play it, optionally delayed.
		if (my) {
			icon.ResetOpenAnimation ();
		} else {
			icon.PlayOpenAnimation(openAnimeDelay);
		}
	}

	/// <summary>
	/// 島と配置をクリア。
	/// </summary>
	void _ClearIslands()
	{
		if (islandArray != null) {
			for (int i = 0; i < islandArray.Length; ++i) {
				islandArray [i] = null;
			}
		}
		
		// Only active children are released, so icons already in the cache are not pushed twice.
		foreach (Transform island in islandParent) {
			if (island.gameObject.activeSelf) {
				_ReleaseIsland (island.gameObject);
			}
		}
	}

	/// <summary>
	/// 島をキャッシュに戻します。
	/// </summary>
	/// <param name="island">Island.</param>
	void _ReleaseIsland(GameObject island)
	{
		island.SetActive (false);
		cacheIslands.Push (island);
	}

	/// <summary>
	/// キャッシュ、なかったら新規生成の島を返します。
	/// </summary>
	/// <returns>The island.</returns>
	GameObject _GetIsland()
	{
		if (cacheIslands.Count > 0) {
			GameObject o = cacheIslands.Pop();
			o.SetActive(true);
			return o;
		}
		return (GameObject)Instantiate(islandIconPrefab);
	}

	/// <summary>
	/// 設定されているすべての島を削除する。
	/// </summary>
	public void ClearIslands()
	{
		// Also undoes any zoom left by Visit.
		_ResetPositionAndScale ();
		_ClearIslands ();
	}

	/// <summary>
	/// 島アイコンを並べます。
	/// </summary>
	/// <param name="islands">Islands.</param>
	/// <param name="myIslandIndex">自分の島を表示する配列のインデックス</param>
	public void SetIslands(FriendListInfoModel[] islands, int myIslandIndex = -1)
	{
		if (islands == null) {
			return;
		}
		
		if (islandArray != null) {
			// 既に配置がある場合は消す。
			_ClearIslands ();
		}
		
		// Slot i corresponds to islands[i]. Null entries leave their slot empty.
		islandArray = new GameObject[islands.Length];
		
		for (int i = 0; i < islands.Length; ++i) {
			if (islands [i] == null) {
				continue;
			}
			var my = myIslandIndex == i;
			// Friends' islands get a delayed open animation; your own island gets none.
			_SetIsland (islands [i], i, my, !my);
		}
	}


	/// <summary>
	/// スロットから FriendIslandIcon 情報があったら返す。
	/// なかったらnullを返す。
	/// </summary>
	public FriendIslandIcon GetMyIsland()
	{
		// Filters on activeSelf because pooled icons can still carry old MyIsland state.
		foreach (FriendIslandIcon icon in _GetIslands()) {
			if (icon.gameObject.activeSelf) {
				if(icon.MyIsland)
				{
					return icon;
				}
			}
		}
		return null;
	}
}
