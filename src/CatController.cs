/*
 * Keeps the island's cats in three child containers under this object: free roaming cats, working
 * cats and newly spawned waiting cats. Static entry points pick the nearest free cat, register it
 * in two paired maps that reserve the job target, and switch its state. BeginWork and EndWork are
 * then called around the actual work to move the cat between containers, keep the working count
 * and record which cat ID holds each saveable job. On load the saved job table lets _Resume
 * rebuild the same cat for each job. Cat IDs index m_Options, so creating, moving and saving cats
 * all keep those IDs dense.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CatController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; every static member reaches the instance through it, so none may run before
	/// this component has awoken.
	/// </summary>
	public static CatController sInstance;

	/// <summary>
	/// Checked only when the running loop would start, so turning it off stops new loops but not
	/// one already playing.
	/// </summary>
	public static bool EnabledSE = true;

	/// <summary>
	/// Maps a job target to the cat reserved for it, so a target is claimed by at most one cat; the
	/// inverse map below must always be updated with it.
	/// </summary>
	private Dictionary<object, Character> workingCharaList = new Dictionary<object, Character>();

	/// <summary>
	/// Inverse of workingCharaList; _GetNearFreeCat uses it to skip cats that already hold a
	/// reservation but are still in m_FreeBox.
	/// </summary>
	private Dictionary<Character, object> character2workingParam = new Dictionary<Character, object>();

	/// <summary>
	/// Root that holds all three containers; CreateFreeCats scans it for IDs already taken.
	/// </summary>
	private Transform characterBox;

	[SerializeField]
	private GameObject characterPrefab;

	[SerializeField]
	private Transform m_WorkingBox;

	[SerializeField]
	private Transform m_FreeBox;

	[SerializeField]
	private Transform m_WaitBox;

	/// <summary>
	/// Per-cat saved data indexed by cat ID; _CreateCat grows it so every ID has an entry.
	/// </summary>
	private NyankoModel.Option[] m_Options;

	/// <summary>
	/// Saveable job key to the ID of the cat doing it; _Resume and _GetCharaId use it to rebuild
	/// workers after loading.
	/// </summary>
	private Dictionary<string, int> m_WorkInfoTable = new Dictionary<string, int>();

	/// <summary>
	/// Reverse of m_WorkInfoTable, so EndWork can find the key to drop without knowing the job.
	/// </summary>
	private Dictionary<Character, string> m_CharaToWorkInfo = new Dictionary<Character, string>();

	/// <summary>
	/// IDs of cats sent to the other island. It is static and survives scene changes until
	/// ResetStaticValues clears it.
	/// </summary>
	private static List<int> m_movingList = new List<int>();

	/// <summary>
	/// Number of cats that arrived from the other island; CreateFreeCats brings that many in by
	/// balloon and then sets it back to zero.
	/// </summary>
	private static int m_movedNum = 0;

	/// <summary>
	/// Cats counted in the player's working cat total; it stops one cat from being counted twice.
	/// </summary>
	private static List<Character> m_workingList = new List<Character>();

	public static void HideResume(CharacterState state, Character chara, object param)
	{
		// Reserves the target for the cat without changing its state; the duplicate check is
		// enabled, so an already reserved target is left alone.
		sInstance._HideResume(state, chara, param, true);
	}

	public static void Farm(Vector3 startPosition, ItemList type)
	{
		// Farming, flower bed and tree growth use the item type itself as the reservation key, so
		// only one cat per item type can be queued.
		sInstance._Work(CharacterState.Farming, startPosition, type, true);
	}

	public static void FlowerBedGrow(Vector3 startPosition, ItemList type)
	{
		sInstance._Work(CharacterState.FlowerBedGrow, startPosition, type, true);
	}

	public static void TreeGrow(Vector3 startPosition, ItemList type)
	{
		sInstance._Work(CharacterState.TreeGrow, startPosition, type, true);
	}

	public static void RockDestroy(GameObject rock)
	{
		// Destroy and build jobs pass false for the duplicate check, so the caller must not queue
		// a target that is already reserved, since Dictionary.Add throws on a duplicate key.
		sInstance._Work(CharacterState.RockDestroy, rock.transform.localPosition, rock, false);
	}

	public static void RockBigDestroy(GameObject rock)
	{
		sInstance._Work(CharacterState.RockBigDestroy, rock.transform.localPosition, rock, false);
	}

	public static void TreeDestroy(GameObject tree)
	{
		sInstance._Work(CharacterState.TreeDestroy, tree.transform.localPosition, tree, false);
	}

	public static void TreeBigDestroy(GameObject tree)
	{
		sInstance._Work(CharacterState.TreeBigDestroy, tree.transform.localPosition, tree, false);
	}

	public static void CareAnimal(GameObject coop)
	{
		sInstance._Work(CharacterState.CareAnimal, coop.transform.localPosition, coop, true);
	}

	public static void Facility(GameObject facility)
	{
		// _GetNearFreeCat compares against local positions, so the facility's world position is
		// made relative to the game root first.
		sInstance._Work(CharacterState.Facility, facility.transform.position - GameController.sInstance.m_Game.transform.position, facility, true);
	}

	public static void Amuse(GameObject amuse, Character chara)
	{
		// The given cat is used directly with no nearest-cat search, and AccessoryShop
		// reservations are keyed by the cat, so several cats can use the same target.
		sInstance._Work(chara, CharacterState.AccessoryShop, amuse, false, false);
	}

	public static void Build(GameObject facility)
	{
		sInstance._Work(CharacterState.Build, facility.transform.localPosition, facility, false);
	}

	public static Character Fishing(FishingPoint point)
	{
		return sInstance._Work(CharacterState.Fishing2, point.GetPosition(), point, false);
	}

	public static Character RodBox(FishingRodBox rodbox)
	{
		// The search point is the grandparent's local position, not the box's own.
		return sInstance._Work(CharacterState.RodBox, rodbox.transform.parent.parent.localPosition, rodbox, true);
	}

	public static Character Explorer(ExplorerManager explorer)
	{
		return sInstance._Work(CharacterState.Explorer, explorer.transform.localPosition, explorer, true);
	}

	public static Character Fishery(FisheryBoat.CompleteRouteParam fishery)
	{
		// Fishery jobs always search from the fishery manager's position, whatever route parameter
		// is passed.
		return sInstance._Work(CharacterState.Fishery, FisheryManager.sInstance.transform.localPosition, fishery, true);
	}

	public static Character BoatRepair(FisheryManager fishery)
	{
		return sInstance._Work(CharacterState.BoatRepair, FisheryManager.sInstance.transform.localPosition, fishery, true);
	}

	public static IEnumerable<CharacterAccessoryManager> GetCharacterAccessory(bool includeInactive)
	{
		// A lazy iterator: each container is searched only when enumeration reaches it, in the
		// order free, working, waiting.
		CharacterAccessoryManager[] array = sInstance.m_FreeBox.GetComponentsInChildren<CharacterAccessoryManager>(includeInactive);
		for (int i = 0; i < array.Length; i++)
		{
			CharacterAccessoryManager chara = array[i];
			yield return chara;
		}
		array = sInstance.m_WorkingBox.GetComponentsInChildren<CharacterAccessoryManager>(includeInactive);
		for (int i = 0; i < array.Length; i++)
		{
			CharacterAccessoryManager chara2 = array[i];
			yield return chara2;
		}
		array = sInstance.m_WaitBox.GetComponentsInChildren<CharacterAccessoryManager>(includeInactive);
		for (int i = 0; i < array.Length; i++)
		{
			CharacterAccessoryManager chara3 = array[i];
			yield return chara3;
		}
	}

	public static void WatchFishing(Character chara, CharacterState_WatchFishing.Parameter param)
	{
		chara.ChangeState(CharacterState.WatchFishing, param);
	}

	public static void WatchFishery(Character chara, CharacterState_WatchFishery.Parameter param)
	{
		chara.ChangeState(CharacterState.WatchFishery, param);
	}

	/// <summary>
	/// childCount counts every child transform, not only Character components; a missing container
	/// adds nothing.
	/// </summary>
	public int GetNonWorker()
	{
		int num = 0;
		if (m_FreeBox != null)
		{
			num += m_FreeBox.transform.childCount;
		}
		if (m_WaitBox != null)
		{
			num += m_WaitBox.transform.childCount;
		}
		return num;
	}

	private Character _HideResume(CharacterState state, Character chara, object param, bool isEnableSameParamWork)
	{
		// Private overload with the first two arguments swapped; it only forwards and returns the
		// same cat.
		_HideResume(chara, state, param, isEnableSameParamWork);
		return chara;
	}

	public void _HideResume(Character chara, CharacterState state, object param, bool isEnableSameParamWork)
	{
		// With the flag set, an existing reservation for this target silently wins and the cat is
		// not registered.
		if (isEnableSameParamWork && workingCharaList.ContainsKey(param))
		{
			return;
		}
		bool flag = false;
		// Shop visits are keyed by the cat instead of the target, so many cats can shop at one
		// target without a key clash.
		if (state == CharacterState.AccessoryShop)
		{
			flag = true;
		}
		if (flag)
		{
			workingCharaList.Add(chara, chara);
			character2workingParam.Add(chara, chara);
		}
		else
		{
			workingCharaList.Add(param, chara);
			character2workingParam.Add(chara, param);
		}
	}

	/// <summary>
	/// Picks the nearest free cat. That cat is returned even when line 215 skips it, so a caller
	/// cannot assume it was given the job. The cat is null when none are free, and no job starts.
	/// </summary>
	private Character _Work(CharacterState state, Vector3 position, object param, bool isEnableSameParamWork)
	{
		Character character = _GetNearFreeCat(position);
		if (character != null)
		{
			_Work(character, state, param, isEnableSameParamWork, false);
		}
		return character;
	}

	private void _Work(Character chara, CharacterState state, object param, bool isEnableSameParamWork, bool resume)
	{
		// Same reservation step as _HideResume, followed by the state change. Add throws if the
		// key or the cat is already present, so with the flag false the caller must make sure
		// neither is registered.
		if (isEnableSameParamWork && workingCharaList.ContainsKey(param))
		{
			return;
		}
		bool flag = false;
		if (state == CharacterState.AccessoryShop)
		{
			flag = true;
		}
		if (flag)
		{
			workingCharaList.Add(chara, chara);
			character2workingParam.Add(chara, chara);
		}
		else
		{
			workingCharaList.Add(param, chara);
			character2workingParam.Add(chara, param);
		}
		// resume is true only from _Resume, so a saved job continues through Resume instead of
		// starting fresh through ChangeState.
		if (resume)
		{
			chara.Resume(state, param);
		}
		else
		{
			chara.ChangeState(state, param);
		}
	}

	public static Character ResumeBuild(GameObject facility)
	{
		return sInstance._Resume(CharacterState.Build, facility);
	}

	public static Character ResumeFacility(GameObject facility)
	{
		return sInstance._Resume(CharacterState.Facility, facility);
	}

	public static Character ResumeAnimal(GameObject coop)
	{
		return sInstance._Resume(CharacterState.CareAnimal, coop);
	}

	public static Character ResumeFarmCare(ItemList type)
	{
		// The trailing true turns on the duplicate check, so resuming an item type or singleton
		// target that is already reserved changes no state.
		return sInstance._Resume(CharacterState.Farming, type, true);
	}

	public static Character ResumeFlowerBedGrow(ItemList type)
	{
		return sInstance._Resume(CharacterState.FlowerBedGrow, type, true);
	}

	public static Character ResumeTreeGrow(ItemList type)
	{
		return sInstance._Resume(CharacterState.TreeGrow, type, true);
	}

	public static Character ResumeRodBox(FishingRodBox rodbox)
	{
		return sInstance._Resume(CharacterState.RodBox, rodbox, true);
	}

	public static Character ResumeExplorer(ExplorerManager explorer)
	{
		return sInstance._Resume(CharacterState.Explorer, explorer, true);
	}

	public static Character ResumeFishery(FisheryBoat.CompleteRouteParam fishery)
	{
		return sInstance._Resume(CharacterState.Fishery, fishery, true);
	}

	public static Character ResumeBoatRepair(FisheryManager fishery)
	{
		return sInstance._Resume(CharacterState.BoatRepair, fishery, true);
	}

	/// <summary>
	/// Recreates the cat that held this job when the game was saved. Targets that are not
	/// GameObjects spawn at the origin. A job that no cat held (none was free) makes none.
	/// </summary>
	private Character _Resume(CharacterState state, object param, bool checkAlreadyWorking = false)
	{
		string info = _CreateWorkInfo(state, param);
		// A null key means the state has no saveable job, so the check is skipped; _GetCharaId
		// then returns -1 and _CreateCat gives the cat a fresh ID.
		if (info != null && !m_WorkInfoTable.ContainsKey(info))
		{
			return null;
		}
		Vector3 vector = Vector3.zero;
		if (param is GameObject)
		{
			vector = ((GameObject)param).transform.position;
		}
		// The cat keeps the ID stored for this job, so its saved accessories in m_Options are
		// applied to it again.
		Character character = _CreateCat(vector, _GetCharaId(state, param));
		// _CreateCat sets the local position; this repeats it as a world position, since the value
		// read above is a world position.
		character.transform.position = vector;
		_Work(character, state, param, checkAlreadyWorking, true);
		return character;
	}

	public static void GotoFreeCatToDecoparts(ObjectManager obj, bool isSetUp = false, int? callCount = null)
	{
		if (obj == null)
		{
			return;
		}
		DecopartsManager component = obj.GetComponent<DecopartsManager>();
		if (component == null)
		{
			return;
		}
		// The decoration is skipped when a customer is using it or its tap interval has not run
		// out; otherwise the interval restarts before any cat is chosen.
		if (component.customerUseFlag)
		{
			return;
		}
		if (!component.IsTapEnable())
		{
			return;
		}
		component.ResetTapInterval();
		List<KeyValuePair<float, Character>> list = new List<KeyValuePair<float, Character>>();
		Vector3 center = obj.GetCenter();
		Character[] componentsInChildren = sInstance.m_FreeBox.gameObject.GetComponentsInChildren<Character>();
		foreach (Character character in componentsInChildren)
		{
			if (!character.IsPlaying() && character.State != CharacterState.GotoDecoparts && (component.IsWearingEnable() || !(character.m_AccessoryManager != null) || !character.m_AccessoryManager.CanUnset()))
			{
				float key = (character.transform.localPosition - center).sqrMagnitude;
				list.Add(new KeyValuePair<float, Character>(key, character));
			}
		}
		// Sorted by squared distance, nearest first; no square root is needed because the order is
		// the same.
		list.Sort(new DistanceCompare());
		// Setup uses attracts and a tap uses attractsWhenCall; an explicit callCount overrides
		// both, and the result is clamped to the number of eligible cats.
		int num = (!isSetUp) ? component.attractsWhenCall : component.attracts;
		if (callCount.HasValue)
		{
			num = callCount.Value;
		}
		num = Mathf.Min(num, list.Count);
		for (int j = 0; j < num; j++)
		{
			Character value = list[j].Value;
			value.ChangeState(CharacterState.GotoDecoparts, new CharacterState_GotoDecoparts.Parameter(obj));
		}
	}

	public int GetMovingCatCount()
	{
		return m_movingList.Count;
	}

	public static void ResetStaticValues()
	{
		// Clears only the two move fields; m_workingList is left as it is.
		m_movingList.Clear();
		m_movedNum = 0;
	}

	private void Awake()
	{
		characterBox = base.transform;
		sInstance = this;
	}

	private void Update()
	{
		// Inactive characters are updated first, then the running sound is decided from flags set
		// during this frame.
		Character.UpdateInactiveChara();
		_PlayRunningSE();
	}

	private void _PlayRunningSE()
	{
		// PlayRunningSE is cleared after each frame it is seen, so the loop keeps playing only
		// while some cat sets the flag again every frame; one frame without it stops the sound.
		if (CharacterAnimeManager.PlayRunningSE && CharacterAnimeManager.IsEnabledPlaySE())
		{
			SoundManager instance = SoundManager.GetInstance();
			if (!instance.IsPlayingSE(SoundManager.SE.Running) && EnabledSE)
			{
				instance.PlayLoop(SoundManager.SE.Running, -1);
			}
			CharacterAnimeManager.PlayRunningSE = false;
		}
		else
		{
			SoundManager.GetInstance().StopSE(SoundManager.SE.Running);
		}
	}

	/// <summary>
	/// Called by _CreateCat after the new cat is already in m_WaitBox, so the minus one removes it
	/// from the count. With 3 cats existing, the new cat makes 4 children and gets ID 3.
	/// </summary>
	private static int _CreateNewCharacterID()
	{
		return sInstance.m_WorkingBox.transform.childCount + sInstance.m_FreeBox.transform.childCount + sInstance.m_WaitBox.transform.childCount - 1;
	}

	/// <summary>
	/// Looks up the target's reservation; the public overloads only restrict the key to GameObject
	/// or ItemList.
	/// </summary>
	private static bool _IsAlreadyWorking(object item, out Character outChara)
	{
		return sInstance.workingCharaList.TryGetValue(item, out outChara);
	}

	private static bool _IsAlreadyWorking(object item)
	{
		Character outChara;
		return _IsAlreadyWorking(item, out outChara);
	}

	public static bool IsAlreadyWorking(GameObject item, out Character outChara)
	{
		return _IsAlreadyWorking(item, out outChara);
	}

	public static bool IsAlreadyWorking(GameObject item)
	{
		return _IsAlreadyWorking(item);
	}

	public static bool IsAlreadyWorking(ItemList item, out Character outChara)
	{
		return _IsAlreadyWorking(item, out outChara);
	}

	public static bool IsAlreadyWorking(ItemList item)
	{
		return _IsAlreadyWorking(item);
	}

	/// <summary>
	/// Returns null when m_FreeBox holds no cat without a job. A cat handed a job stays there until
	/// its work begins, and is passed over. Because the test is "greater than", a tie goes to the
	/// later child.
	/// </summary>
	private static Character _GetNearFreeCat(Vector3 position)
	{
		Character result = null;
		float num = float.MaxValue;
		Character[] componentsInChildren = sInstance.m_FreeBox.gameObject.GetComponentsInChildren<Character>();
		foreach (Character character in componentsInChildren)
		{
			if (sInstance.character2workingParam.ContainsKey(character))
			{
				continue;
			}
			float num2 = (character.transform.localPosition - position).sqrMagnitude;
			if (num2 > num)
			{
				continue;
			}
			num = num2;
			result = character;
		}
		return result;
	}

	public static float _GetFreeCatDistance(Character chara, Vector3 position)
	{
		// Adds large penalties so cats that are playing, and more so those heading to decorations,
		// sort after idle cats. An idle cat 100 units away scores 10000, a playing cat 1 unit away
		// scores 10000001.
		float num = (chara.transform.localPosition - position).sqrMagnitude;
		if (chara.IsPlaying())
		{
			num += 1E+07f;
		}
		if (chara.State == CharacterState.GotoDecoparts)
		{
			num += 1E+08f;
		}
		return num;
	}

	public static Character[] GetNearFreeCat(Vector3 position, int maxCount, Character[] excludeCat = null, bool excludeGotoState = false)
	{
		Character[] array = sInstance.m_FreeBox.gameObject.GetComponentsInChildren<Character>();
		if (excludeCat != null && excludeCat.Length > 0)
		{
			array = array.Except(excludeCat).ToArray();
		}
		if (excludeGotoState)
		{
			array = (from chara in array
				where chara.State != CharacterState.GotoDecoparts
				select chara).ToArray();
		}
		// Array.Sort with a key array reorders the cats by their computed distances; the key array
		// is thrown away.
		Array.Sort(Array.ConvertAll(array, (chara) => _GetFreeCatDistance(chara, position)), array);
		int num = ((maxCount >= array.Length) ? array.Length : maxCount);
		Character[] array2 = new Character[num];
		Array.Copy(array, array2, num);
		array = array2;
		return array;
	}

	public static Character[] GetNearFreeWalkCat(Vector3 position, int maxCount, Character[] excludeCat = null, bool excludeGotoState = false)
	{
		Character[] array = sInstance.m_FreeBox.gameObject.GetComponentsInChildren<Character>();
		if (excludeCat != null && excludeCat.Length > 0)
		{
			array = array.Except(excludeCat).ToArray();
		}
		if (excludeGotoState)
		{
			array = (from chara in array
				where chara.State != CharacterState.GotoDecoparts
				select chara).ToArray();
		}
		array = (from chara in array
			where chara.State == CharacterState.Walk
			select chara).ToArray();
		// Sorting happens only when there are more walking cats than maxCount; otherwise they come
		// back in hierarchy order, unsorted.
		if (array.Length > maxCount)
		{
			Array.Sort(Array.ConvertAll(array, (chara) => _GetFreeCatDistance(chara, position)), array);
			Character[] array2 = new Character[maxCount];
			Array.Copy(array, array2, maxCount);
			array = array2;
		}
		return array;
	}

	public static Character[] GetFreeWalkCat(int max = -1)
	{
		List<Character> list = new List<Character>();
		Character[] componentsInChildren = sInstance.m_FreeBox.gameObject.GetComponentsInChildren<Character>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// Walking cats and cats in the three welcome states count as free. A max of -1 means
			// no limit, and since the limit is checked only after an add, max 0 still returns one
			// cat.
			if (componentsInChildren[i].State == CharacterState.Walk || componentsInChildren[i].State == CharacterState.WelCome_GotoBridge || componentsInChildren[i].State == CharacterState.WelCome_Wait || componentsInChildren[i].State == CharacterState.WelCome_End)
			{
				list.Add(componentsInChildren[i]);
				if (max != -1 && list.Count >= max)
				{
					break;
				}
			}
		}
		return list.ToArray();
	}

	public static List<Character> GetAllCat()
	{
		List<Character> list = new List<Character>();
		Character[] componentsInChildren = sInstance.m_FreeBox.gameObject.GetComponentsInChildren<Character>();
		foreach (Character item in componentsInChildren)
		{
			list.Add(item);
		}
		componentsInChildren = sInstance.m_WorkingBox.gameObject.GetComponentsInChildren<Character>();
		foreach (Character item2 in componentsInChildren)
		{
			list.Add(item2);
		}
		componentsInChildren = sInstance.m_WaitBox.gameObject.GetComponentsInChildren<Character>();
		foreach (Character item3 in componentsInChildren)
		{
			list.Add(item3);
		}
		return list;
	}

	public static void BeginWork(Character chara, CharacterState state, object param, bool resumed)
	{
		// Reparenting to m_WorkingBox takes the cat out of every free-cat search.
		Debug.Log("@@@ BeginWork NId[" + chara.m_NId + "]");
		chara.transform.parent = sInstance.m_WorkingBox.transform;
		sInstance.AddToWorkInfo(chara, state, param, resumed);
		// A purchased cat is already counted by PurchaseNewCat, so it is not added to
		// m_workingList or counted again here.
		if (chara.State != CharacterState.Purchase)
		{
			if (!m_workingList.Contains(chara))
			{
				PlayerController.AddWorkingCatCount(1);
				m_workingList.Add(chara);
			}
			else
			{
				Debug.LogWarning("Nyanko OverWork... [" + chara.m_NId + " - " + chara.m_NName + "]");
			}
		}
		UIController.SetCatCount();
	}

	public static void EndWork(Character chara, CharacterState state)
	{
		// The cat returns to m_FreeBox at once, but with state Hide its reservation stays, so
		// _GetNearFreeCat still skips it and the target stays claimed.
		chara.transform.parent = sInstance.m_FreeBox.transform;
		sInstance.RemoveFromWorkInfo(chara);
		if (sInstance.character2workingParam.ContainsKey(chara))
		{
			object obj = sInstance.character2workingParam[chara];
			if (state != CharacterState.Hide)
			{
				sInstance.character2workingParam.Remove(chara);
				sInstance.workingCharaList.Remove(obj);
			}
		}
		// A Purchase cat is decremented even though it is not in the list, which balances the
		// count added in PurchaseNewCat.
		if (m_workingList.Contains(chara) || chara.State == CharacterState.Purchase)
		{
			PlayerController.AddWorkingCatCount(-1);
			m_workingList.Remove(chara);
		}
		else
		{
			Debug.LogError("Lazy Nyanko... [" + chara.m_NId + " - " + chara.m_NName + "]");
		}
		UIController.SetCatCount();
	}

	public static void JumpFreeCat(int n, Vector3 p)
	{
		// n counts down as cats jump; a negative n never reaches zero, so every free cat not
		// requesting an abort jumps.
		if (n == 0)
		{
			return;
		}
		p = CharacterStateBase.NormalizePosition(p);
		Character[] componentsInChildren = sInstance.m_FreeBox.gameObject.GetComponentsInChildren<Character>();
		foreach (Character character in componentsInChildren)
		{
			if (!character.RequestingAbort())
			{
				character.ForceChangeState(CharacterState.DebugJump, p);
				if (--n == 0)
				{
					break;
				}
			}
		}
	}

	public static void CreateFreeCats(int nyankoCount)
	{
		List<Vector2Int> list = new List<Vector2Int>();
		HashSet<Vector2Int> hashSet = new HashSet<Vector2Int>();
		Queue<Vector2Int> queue = new Queue<Vector2Int>();
		// A breadth-first flood fill from the map's entry tile or tiles collects every tile
		// reachable through movable neighbours; these are the spawn tiles.
		if (PlayerController.sInstance.GetMapType() == MAP_TYPE.FIRST_MAP)
		{
			queue.Enqueue(new Vector2Int(14, 6));
			if (MapController.I.GetFirstMapManager().GetBrokenStaircase().HasOpenedStaircase())
			{
				queue.Enqueue(new Vector2Int(15, 33));
			}
		}
		else if (PlayerController.sInstance.GetMapType() == MAP_TYPE.SECOND_MAP)
		{
			queue.Enqueue(new Vector2Int(10, 13));
		}
		while (queue.Count > 0)
		{
			Vector2Int vector2Int = queue.Dequeue();
			if (hashSet.Contains(vector2Int))
			{
				continue;
			}
			hashSet.Add(vector2Int);
			list.Add(vector2Int);
			Vector2Int[] array = MapController.gridAdjustOffset;
			foreach (Vector2Int vector2Int2 in array)
			{
				Vector2Int item = vector2Int + vector2Int2;
				if (MapController.sInstance.Inside(item) && !hashSet.Contains(item))
				{
					bool isAcrossSectionSameLayer;
					bool isOtherLayer;
					if (MapController.sInstance.IsMovable(vector2Int, item, out isAcrossSectionSameLayer, out isOtherLayer))
					{
						queue.Enqueue(item);
					}
				}
			}
		}
		// Takes the lowest IDs not held by any existing cat. With IDs 0 and 2 taken and
		// nyankoCount 3, the new IDs are 1, 3 and 4.
		int[] array2 = new int[nyankoCount];
		HashSet<int> hashSet2 = new HashSet<int>();
		Character[] componentsInChildren = sInstance.characterBox.GetComponentsInChildren<Character>();
		foreach (Character character in componentsInChildren)
		{
			hashSet2.Add(character.m_NId);
		}
		int num = 0;
		int num2 = 0;
		while (num2 < array2.Length)
		{
			if (hashSet2.Contains(num))
			{
				num++;
				continue;
			}
			array2[num2] = num;
			num++;
			num2++;
		}
		for (int j = 0; j < nyankoCount; j++)
		{
			// The last m_movedNum cats arrive by balloon. With nyankoCount 5 and m_movedNum 2, j 3
			// gives no 2 and j 4 gives no 1, so each gets its own offset on the first balloon
			// point.
			if (j >= nyankoCount - m_movedNum)
			{
				int no = nyankoCount - j;
				Character cat = _CreateCat(Vector3.zero, array2[j]);
				cat.transform.parent = sInstance.m_FreeBox;
				// no and cat are declared inside the loop, so each delegate captures its own
				// values; the balloon state is set by this action instead of right away.
				cat.SetLoadStateAction(delegate
				{
					CharacterState_Balloon.Parameter parameter = new CharacterState_Balloon.Parameter();
					if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
					{
						parameter.outPosList.Add(new Vector3(-39.47f + 2f * (float)no, 13.85f + 1f * (float)no, 30f));
						parameter.outPosList.Add(new Vector3(-39.47f, 13.85f, 30f));
						parameter.lastPoint = new Vector2Int(0, 11);
					}
					else
					{
						parameter.outPosList.Add(new Vector3(36f + 5f * (float)no, -36f, -55.01f));
						parameter.outPosList.Add(new Vector3(36f, -36f, -55.01f));
						parameter.outPosList.Add(new Vector3(19.88f, -28.19f, -41.01f));
						parameter.outPosList.Add(new Vector3(11.28f, -23.64f, -41.01f));
						parameter.lastPoint = new Vector2Int(29, 6);
					}
					cat.ChangeState(CharacterState.Balloon, parameter, false);
				});
				continue;
			}
			// Other cats appear on a random reachable tile found by the flood fill above.
			Vector2Int vector2Int3 = list[UnityEngine.Random.Range(0, list.Count)];
			Character character2 = _CreateCat(MapController.sInstance.GetCharaWalkPositionByCoord(vector2Int3), array2[j]);
			character2.transform.parent = sInstance.m_FreeBox;
		}
		m_movedNum = 0;
	}

	public static Vector3 GetShopPosition()
	{
		// The shop tile depends on the current map; PurchaseNewCat spawns new cats there.
		if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
		{
			return MapController.sInstance.GetCharaWalkPositionByCoord(13, 12);
		}
		return MapController.sInstance.GetCharaWalkPositionByCoord(14, 5);
	}

	public static Character PurchaseNewCat()
	{
		// Both totals go up before the cat exists; the working count is balanced later by
		// EndWork's Purchase branch.
		PlayerController.AddAllCatCount(1);
		PlayerController.AddWorkingCatCount(1);
		Vector3 shopPosition = GetShopPosition();
		Character character = _CreateCat(shopPosition);
		character.SetStartState(CharacterState.Purchase);
		character.transform.parent = sInstance.m_WorkingBox;
		TutorialController.OnPurchaseNewCat(character);
		return character;
	}

	private static Character _CreateCat(Vector3 pos, int id = -1)
	{
		CatController catController = sInstance;
		GameObject gameObject = UnityEngine.Object.Instantiate(catController.characterPrefab);
		// Every new cat starts in m_WaitBox, and _CreateNewCharacterID depends on it already being
		// there.
		gameObject.transform.parent = catController.m_WaitBox;
		Character component = gameObject.GetComponent<Character>();
		component.transform.localPosition = pos;
		// The ID must be set before _LoadAccessory, which reads it to find the saved options.
		component.m_NId = ((id != -1) ? id : _CreateNewCharacterID());
		component.m_NName = string.Empty;
		// Grows m_Options so the new ID has an entry, keeping old entries and filling new slots
		// with empty options. Length 3 and ID 5 give length 6, with slots 3 to 5 new.
		if (catController.m_Options.Length <= component.m_NId)
		{
			NyankoModel.Option[] array = new NyankoModel.Option[component.m_NId + 1];
			for (int i = 0; i < array.Length; i++)
			{
				if (i < catController.m_Options.Length)
				{
					array[i] = catController.m_Options[i];
				}
				else
				{
					array[i] = new NyankoModel.Option();
				}
			}
			catController.m_Options = array;
		}
		sInstance._LoadAccessory(component, component.GetComponent<CharacterAccessoryManager>());
		return component;
	}

	public static void DebugRemoveNeetCat()
	{
		Character[] componentsInChildren = sInstance.m_FreeBox.gameObject.GetComponentsInChildren<Character>();
		foreach (Character character in componentsInChildren)
		{
			// Destroy takes effect at the end of the frame, so the cats remain children until
			// then.
			UnityEngine.Object.Destroy(character.gameObject);
			PlayerController.AddAllCatCount(-1);
		}
	}

	public static void MovingCat(Character chara, MAP_TYPE toMap)
	{
		// Each cat ID is recorded once; the destination island's save gets the worn accessories
		// appended as a new last option, plus one more moved and total cat.
		if (!m_movingList.Contains(chara.m_NId))
		{
			m_movingList.Add(chara.m_NId);
			if (sInstance.m_Options != null && sInstance.m_Options.Length > chara.m_NId)
			{
				SaveDataModel_2.IslandDataBase islandDataBase;
				if (toMap == MAP_TYPE.SECOND_MAP)
				{
					islandDataBase = SaveDataManager.GetSaveData().m_secondIslandData;
				}
				else
				{
					islandDataBase = SaveDataManager.GetSaveData().m_firstIslandData;
				}
				NyankoModel.Option[] array = new NyankoModel.Option[islandDataBase.nyanko.options.Length + 1];
				islandDataBase.nyanko.options.CopyTo(array, 0);
				array[array.Length - 1] = new NyankoModel.Option(chara.GetComponent<CharacterAccessoryManager>().GetWearAccessoryInfoIds());
				islandDataBase.nyanko.options = array;
				islandDataBase.nyanko.movedNum++;
				islandDataBase.nyanko.total++;
			}
		}
	}

	public static NyankoModel CreateSaveData()
	{
		NyankoModel nyankoModel = new NyankoModel();
		nyankoModel.options = _CreateOptionList();
		nyankoModel.workInfoTable = sInstance.m_WorkInfoTable;
		// Cats that left for the other island are subtracted from the saved total.
		nyankoModel.total = PlayerController.GetAllCatCount() - m_movingList.Count();
		nyankoModel.movingList = m_movingList;
		nyankoModel.movedNum = m_movedNum;
		return nyankoModel;
	}

	/// <summary>
	/// Drops job entries whose cat ID is not among the cats currently in m_WorkingBox.
	/// </summary>
	public static void ReductionCharaId()
	{
		HashSet<int> hashSet = new HashSet<int>();
		Character[] componentsInChildren = sInstance.m_WorkingBox.GetComponentsInChildren<Character>();
		foreach (Character character in componentsInChildren)
		{
			hashSet.Add(character.m_NId);
		}
		HashSet<string> hashSet2 = new HashSet<string>();
		foreach (KeyValuePair<string, int> item in sInstance.m_WorkInfoTable)
		{
			if (!hashSet.Contains(item.Value))
			{
				hashSet2.Add(item.Key);
			}
		}
		foreach (string item2 in hashSet2)
		{
			sInstance.m_WorkInfoTable.Remove(item2);
		}
	}

	private static NyankoModel.Option[] _CreateOptionList()
	{
		// Indexed by cat ID and sized by the total child count, so cat IDs must stay dense from
		// zero or the write goes out of range.
		NyankoModel.Option[] array = new NyankoModel.Option[sInstance.m_FreeBox.childCount + sInstance.m_WorkingBox.childCount + sInstance.m_WaitBox.childCount];
		Character[] componentsInChildren = sInstance.m_FreeBox.GetComponentsInChildren<Character>(true);
		foreach (Character character in componentsInChildren)
		{
			if (character != null)
			{
				array[character.m_NId] = new NyankoModel.Option(character.GetComponent<CharacterAccessoryManager>().GetWearAccessoryInfoIds());
			}
		}
		componentsInChildren = sInstance.m_WorkingBox.GetComponentsInChildren<Character>(true);
		foreach (Character character2 in componentsInChildren)
		{
			if (character2 != null)
			{
				array[character2.m_NId] = new NyankoModel.Option(character2.GetComponent<CharacterAccessoryManager>().GetWearAccessoryInfoIds());
			}
		}
		componentsInChildren = sInstance.m_WaitBox.GetComponentsInChildren<Character>(true);
		foreach (Character character3 in componentsInChildren)
		{
			if (character3 != null)
			{
				array[character3.m_NId] = new NyankoModel.Option(character3.GetComponent<CharacterAccessoryManager>().GetWearAccessoryInfoIds());
			}
		}
		return array;
	}

	private static NyankoNameModel _CreateNameList()
	{
		NyankoNameModel nyankoNameModel = new NyankoNameModel();
		// Uses the same dense ID indexing as _CreateOptionList.
		nyankoNameModel.names = new string[sInstance.m_FreeBox.childCount + sInstance.m_WorkingBox.childCount + sInstance.m_WaitBox.childCount];
		Character[] componentsInChildren = sInstance.m_FreeBox.GetComponentsInChildren<Character>(true);
		foreach (Character character in componentsInChildren)
		{
			nyankoNameModel.names[character.m_NId] = character.m_NName;
		}
		componentsInChildren = sInstance.m_WorkingBox.GetComponentsInChildren<Character>(true);
		foreach (Character character2 in componentsInChildren)
		{
			nyankoNameModel.names[character2.m_NId] = character2.m_NName;
		}
		componentsInChildren = sInstance.m_WaitBox.GetComponentsInChildren<Character>(true);
		foreach (Character character3 in componentsInChildren)
		{
			nyankoNameModel.names[character3.m_NId] = character3.m_NName;
		}
		return nyankoNameModel;
	}

	/// <summary>
	/// Builds the string key under which a saveable job is stored; null marks a state that is not
	/// saved.
	/// </summary>
	private string _CreateWorkInfo(CharacterState state, object param)
	{
		string result = string.Empty;
		GameObject gameObject = param as GameObject;
		switch (state)
		{
		case CharacterState.Build:
		case CharacterState.Facility:
			result = gameObject.name;
			break;
		case CharacterState.Fishery:
		{
			FisheryBoat.CompleteRouteParam completeRouteParam = (FisheryBoat.CompleteRouteParam)param;
			result = "Boat" + completeRouteParam.number;
			break;
		}
		case CharacterState.BoatRepair:
			result = "BoatR";
			break;
		case CharacterState.Explorer:
			result = "Explorer";
			break;
		case CharacterState.Farming:
		case CharacterState.TreeGrow:
		case CharacterState.FlowerBedGrow:
		{
			ItemList itemList = (ItemList)param;
			result = itemList.ToString();
			break;
		}
		case CharacterState.CareAnimal:
		{
			GameObject gameObject2 = param as GameObject;
			DomesticAnimalManager component = gameObject2.GetComponent<DomesticAnimalManager>();
			result = component.m_AnimalType.ToString() + component.m_DomesticAnimalProperId;
			break;
		}
		case CharacterState.RodBox:
		{
			FishingRodBox fishingRodBox = param as FishingRodBox;
			result = fishingRodBox.name;
			break;
		}
		default:
			return null;
		}
		return result;
	}

	private void AddToWorkInfo(Character chara, CharacterState state, object param, bool resumed)
	{
		string text = _CreateWorkInfo(state, param);
		if (text == null)
		{
			return;
		}
		Debug.Log("@@@@ AddToWorkInfo ContainsKey NID[" + chara.m_NId + "] ItemList[" + text + "]");
		// The first cat recorded for a key keeps it in the table; a later cat only gets its own
		// reverse entry.
		if (!m_WorkInfoTable.ContainsKey(text))
		{
			Debug.Log("@@@@ AddToWorkInfo Add NID[" + chara.m_NId + "] ItemList[" + text + "]");
			m_WorkInfoTable.Add(text, chara.m_NId);
		}
		if (m_CharaToWorkInfo.ContainsKey(chara))
		{
			m_CharaToWorkInfo.Remove(chara);
		}
		m_CharaToWorkInfo.Add(chara, text);
	}

	private void RemoveFromWorkInfo(Character chara)
	{
		if (m_CharaToWorkInfo.ContainsKey(chara))
		{
			string text = m_CharaToWorkInfo[chara];
			Debug.Log("@@@@ Remove from NID[" + chara.m_NId + "] ItemList[" + text + "]");
			m_WorkInfoTable.Remove(text);
			m_CharaToWorkInfo.Remove(chara);
			// A cat leaving work by hiding does not start an autosave.
			if (chara.State != CharacterState.Hide)
			{
				AutoSave.SaveWhenNextFrame(true);
			}
		}
	}

	public static void Load(NyankoModel model)
	{
		sInstance.m_WorkInfoTable = new Dictionary<string, int>(model.workInfoTable);
		sInstance.m_Options = model.options;
		m_movedNum = model.movedNum;
		List<int> list = model.movingList;
		// With no cats moved away, the saved options and IDs are used unchanged.
		if (list.Count <= 0)
		{
			return;
		}
		// Removes the moved cats' options and shifts higher IDs down. For length 5 and moving IDs
		// 1 and 3, job ID 2 becomes 1 and job ID 4 becomes 2, matching the compacted m_Options.
		sInstance.m_Options = new NyankoModel.Option[model.options.Length - list.Count];
		int num = 0;
		for (int i = 0; i < model.options.Length; i++)
		{
			bool flag = list.Contains(i);
			if (flag)
			{
				List<string> list2 = new List<string>();
				foreach (string key in sInstance.m_WorkInfoTable.Keys)
				{
					if (sInstance.m_WorkInfoTable[key] > num)
					{
						list2.Add(key);
					}
				}
				for (int j = 0; j < list2.Count; j++)
				{
					Dictionary<string, int> dictionary = sInstance.m_WorkInfoTable;
					dictionary[list2[j]] = dictionary[list2[j]] - 1;
				}
			}
			else
			{
				sInstance.m_Options[num] = model.options[i];
				num++;
			}
		}
	}

	/// <summary>
	/// -1 is used as the failure value, which _CreateCat treats as a request for a new ID.
	/// </summary>
	private int _GetCharaId(CharacterState state, object param)
	{
		string text = _CreateWorkInfo(state, param);
		if (text == null)
		{
			Debug.LogError("Invalid NyankoModel.WorkInfo.");
			return -1;
		}
		if (!m_WorkInfoTable.ContainsKey(text))
		{
			Debug.LogError("Not found info in WorkInfoTable.");
			return -1;
		}
		return m_WorkInfoTable[text];
	}

	public void _LoadAccessory(Character chara, CharacterAccessoryManager accessoryManager)
	{
		int id = chara.m_NId;
		if (id < 0)
		{
			Debug.LogError("@@@ Invalid nyanko id " + id);
		}
		if (m_Options == null || m_Options.Length <= id || m_Options[id] == null)
		{
			Debug.Log("@@@ No option");
			return;
		}
		if (m_Options[id].ac == null)
		{
			Debug.LogError("@@@ Invalid save data. Nyanko id is " + id);
			return;
		}
		for (int i = 0; i < m_Options[id].ac.Count(); i++)
		{
			// Saved accessory numbers are offsets from AccessoryUtil.BEGIN_ITEM_ID; adding it
			// gives the item whose enum name is passed to the accessory manager.
			ItemList itemList = (ItemList)(m_Options[id].ac[i] + AccessoryUtil.BEGIN_ITEM_ID);
			accessoryManager.SetWearAccessory(itemList.ToString(), true, null);
		}
	}

	/// <summary>
	/// Orders pairs by their distance key, ascending, for GotoFreeCatToDecoparts.
	/// </summary>
	private class DistanceCompare : Comparer<KeyValuePair<float, Character>>
	{
		public override int Compare(KeyValuePair<float, Character> x, KeyValuePair<float, Character> y)
		{
			return x.Key.CompareTo(y.Key);
		}
	}
}
