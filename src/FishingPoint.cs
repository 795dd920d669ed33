using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fishing spot. A tap on it starts fishing: a rod is chosen if none can be used, then a bait
/// (its popup); a cat comes and casts the float. Fish that see the float swim to it, nibble (the
/// float bobs) and bite, and the fight begins. A caught fish leaps to the cat and goes to the items
/// and the dictionary; either way the rod is used once, and the cat casts again until the bait or
/// the rod runs out or the fishing is ended. The spot keeps its fish swimming along its paths.
/// </summary>
public class FishingPoint : MonoBehaviour
{
	private enum Mode
	{
		NONE,
		READY,
		THROWING,
		WAITING,
		FIGHTING,
		RESULT,
	}

	/// <summary>True while a cat fishes at the spot.</summary>
	public static bool IsActive = false;

	/// <summary>Depth of the fish on the water: z is y plus this.</summary>
	public float zOffset;

	[SerializeField]
	private Float m_Float;

	[SerializeField]
	private FishingRod m_Rod;

	[SerializeField]
	private FishingLine m_Line;

	[SerializeField]
	private FightController m_FightController;

	// Buttons named after the baits, and CloseButton / NoBaitButton.
	[SerializeField]
	private GameObject m_BaitPopUp;

	[SerializeField]
	private Transform m_FishBox;

	[SerializeField]
	private FishPath[] m_Paths;

	[SerializeField]
	private Fish m_FishPrefab;

	[SerializeField]
	private int m_MaxFishCount = 5;

	[SerializeField]
	private float m_SpawnInterval = 5.0f;

	// Where the cat stands and where the float lands, from the spot.
	[SerializeField]
	private Vector3 m_CatOffset;

	[SerializeField]
	private Vector3 m_CastOffset = new Vector3(0.0f, -3.0f, 0.0f);

	[SerializeField]
	private float m_CastScatter = 1.0f;

	[SerializeField]
	private float m_CastWait = 1.0f;

	[SerializeField]
	private float m_CatArriveTimeLimit = 20.0f;

	// A fish fond of the bait in use comes this many times as often.
	[SerializeField]
	private int m_BaitWeight = 5;

	[SerializeField]
	private int m_MaxFeintCount = 2;

	[SerializeField]
	private float m_FeintInterval = 1.0f;

	private Mode m_Mode = Mode.NONE;
	private Character m_Cat;
	private ItemList m_Bait = ItemList.NONE;
	private Fish m_HitFish;
	private int m_FeintLeft;
	private float m_FeintTimer;
	private float m_SpawnTimer;

	/// <summary>True while the bait popup or the rod popup is open.</summary>
	public bool IsFishingPopup
	{
		get
		{
			if (m_BaitPopUp != null && m_BaitPopUp.activeInHierarchy)
			{
				return true;
			}
			return FishingRodDialog._sInstance != null && FishingRodDialog._sInstance.gameObject.activeSelf;
		}
	}

	private void Awake()
	{
		if (FishingController.sInstance != null && FishingController.sInstance.m_FishingPoint == null)
		{
			FishingController.sInstance.m_FishingPoint = this;
		}
	}

	/// <summary>Sets the spot up at the start: no fishing going, its fish swimming, a rod repair taken up again.</summary>
	public void Initialize()
	{
		_Reset();
		if (m_FishBox != null)
		{
			foreach (Transform fish in m_FishBox)
			{
				Destroy(fish.gameObject);
			}
		}
		m_SpawnTimer = 0.0f;
		if (_CanSpawn())
		{
			for (int i = 0; i < m_MaxFishCount; i++)
			{
				_SpawnFish();
			}
			m_SpawnTimer = m_SpawnInterval;
		}
		if (FishingController.IsRepairingRodExist() && GetComponentInChildren<FishingRodBox>(true) != null)
		{
			FishingRodBox.SummonCat(true);
		}
	}

	/// <summary>Where the fishing cat stands, on the map.</summary>
	public Vector3 GetPosition()
	{
		Vector3 world = transform.TransformPoint(m_CatOffset);
		Transform map = transform;
		while (map.parent != null)
		{
			map = map.parent;
		}
		return (map != transform) ? map.InverseTransformPoint(world) : world;
	}

	public bool HasCatSummoned()
	{
		return m_Cat != null;
	}

	/// <summary>The float is on the water waiting for a bite.</summary>
	public bool IsFishing()
	{
		return m_Mode == Mode.WAITING;
	}

	/// <summary>A fish has bitten (the fight is on or ending).</summary>
	public bool IsAlreadyHiting()
	{
		return m_HitFish != null;
	}

	private void OnTap()
	{
		if (FishingController.sInstance == null || !FishingController.sInstance.HasExtended())
		{
			return;
		}
		if (IsActive || IsFishingPopup)
		{
			return;
		}

		UIController.SetFishingUI(true, true);
		ItemList rod = FishingController.GetEquipRod();
		if (rod == ItemList.NONE || FishingController.IsRodBroken(rod.ToString()))
		{
			_TapRodBox();
			return;
		}
		OpenBaitPopUp();
	}

	/// <summary>Opens the rod popup (rods to equip and to mend).</summary>
	public void _TapRodBox()
	{
		FishingRodDialog dialog = FishingRodDialog.sInstance;
		if (dialog != null)
		{
			dialog.SetDialog();
		}
	}

	/// <summary>Opens the popup of the baits the player has; without a popup the most held bait is used.</summary>
	public void OpenBaitPopUp()
	{
		if (m_BaitPopUp == null)
		{
			_SelectBait(_GetMostHeldBait());
			return;
		}
		UIController.SetFishingUI(true, false);
		m_BaitPopUp.SetActive(true);
		foreach (Transform button in m_BaitPopUp.GetComponentsInChildren<Transform>(true))
		{
			ItemList bait = _GetBait(button.name);
			if (bait == ItemList.NONE)
			{
				continue;
			}
			int count = PlayerController.GetItemCount(bait);
			button.gameObject.SetActive(count > 0 && FishingController.IsUnlockBait(bait));
			Transform countText = button.Find("Count");
			if (countText != null && countText.GetComponent<TextMeshHelper>() != null)
			{
				countText.GetComponent<TextMeshHelper>().SetText(UIController.GetItemCountText(count));
			}
		}
	}

	public void ButtonReleased(ButtonManager button)
	{
		switch (button.name)
		{
		case "CloseButton":
			_CloseBaitPopUp();
			if (!IsActive)
			{
				UIController.SetFishingUI(false, false);
			}
			break;
		case "NoBaitButton":
			_SelectBait(ItemList.NONE);
			break;
		case "FishingRodButton":
			_TapRodBox();
			break;
		case "FishingEndButton":
			// The button shows with the rod and boat popups too: it closes them.
			EndFishing();
			if (FishingRodDialog._sInstance != null)
			{
				FishingRodDialog._sInstance.CloseUI();
			}
			FisheryBoatDialog.sInstance.CloseUI();
			break;
		default:
			ItemList bait = _GetBait(button.name);
			if (bait != ItemList.NONE)
			{
				_SelectBait(bait);
			}
			break;
		}
	}

	/// <summary>Ends the fishing: the fight is called off, the cat goes back to its walk.</summary>
	public void EndFishing()
	{
		bool fishing = IsActive || IsFishingPopup;
		StopAllCoroutines();
		if (m_FightController != null)
		{
			m_FightController.Abort();
		}
		if (m_HitFish != null)
		{
			m_HitFish.Escape(_GetRodTopPosition(), true);
		}
		if (m_Cat != null)
		{
			m_Cat.ChangeState(CharacterState.Walk);
		}
		_Reset();
		if (fishing)
		{
			UIController.SetFishingUI(false, false);
		}
	}

	// Nothing going: float, line and popup put away.
	private void _Reset()
	{
		m_Mode = Mode.NONE;
		m_Cat = null;
		m_HitFish = null;
		FishingController.m_TargetFish = null;
		IsActive = false;
		if (m_Float != null)
		{
			m_Float.ClearApproachFish();
			m_Float.gameObject.SetActive(false);
		}
		if (m_Line != null)
		{
			m_Line.gameObject.SetActive(false);
		}
		if (m_BaitPopUp != null)
		{
			m_BaitPopUp.SetActive(false);
		}
	}

	private void _CloseBaitPopUp()
	{
		if (m_BaitPopUp != null)
		{
			m_BaitPopUp.SetActive(false);
		}
	}

	// The bait item of a button name, or NONE.
	private static ItemList _GetBait(string name)
	{
		ItemListParam.InnerClass param;
		if (GameController.TryGetItemByName(name, out param) && param.ShopType == ShopType.FISHINGBAIT)
		{
			return param.ObjectName;
		}
		return ItemList.NONE;
	}

	private static ItemList _GetMostHeldBait()
	{
		ItemList result = ItemList.NONE;
		int most = 0;
		foreach (ItemListParam.InnerClass param in GameController.GetItemsByShopType(ShopType.FISHINGBAIT))
		{
			int count = PlayerController.GetItemCount(param.ObjectName);
			if (count > most && FishingController.IsUnlockBait(param.ObjectName))
			{
				most = count;
				result = param.ObjectName;
			}
		}
		return result;
	}

	private void _SelectBait(ItemList bait)
	{
		_CloseBaitPopUp();
		m_Bait = bait;
		UIController.SetFishingUI(true, true);

		if (m_Cat != null)
		{
			if (m_Mode == Mode.READY)
			{
				StartCoroutine(_CastAfter(m_CastWait));
			}
			return;
		}

		m_Cat = (PlayerController.GetFreeCatCount() > 0) ? CatController.Fishing(this) : null;
		if (m_Cat == null)
		{
			UIController.SetFishingUI(false, false);
			UIController.OpenCatEmptyDialog();
			return;
		}
		IsActive = true;
		m_Mode = Mode.READY;
		StartCoroutine(_WaitCatAndCast());
	}

	// The cat walks to its place; then it casts.
	private IEnumerator _WaitCatAndCast()
	{
		float timer = 0.0f;
		while (m_Cat != null && timer < m_CatArriveTimeLimit)
		{
			Vector2 diff = m_Cat.transform.localPosition - GetPosition();
			if (m_Cat.GetStateClass<CharacterState_Fishing>() != null && diff.sqrMagnitude < 0.01f)
			{
				break;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		yield return StartCoroutine(_CastAfter(m_CastWait));
	}

	private IEnumerator _CastAfter(float wait)
	{
		m_Mode = Mode.READY;
		yield return new WaitForSeconds(wait);
		_Cast();
	}

	private void _Cast()
	{
		if (!IsActive || m_Float == null)
		{
			return;
		}
		if (m_Bait != ItemList.NONE)
		{
			if (PlayerController.GetItemCount(m_Bait) <= 0)
			{
				// The bait has run out: the player picks again.
				OpenBaitPopUp();
				return;
			}
			PlayerController.AddItemCount(m_Bait, -1);
		}

		if (m_Rod != null)
		{
			m_Rod.SetRod(FishingController.GetEquipRod());
		}
		Vector3 begin = _GetRodTopPosition();
		Vector2 scatter = Random.insideUnitCircle * m_CastScatter;
		Vector3 end = transform.TransformPoint(m_CastOffset) + new Vector3(scatter.x, scatter.y, 0.0f);

		m_Mode = Mode.THROWING;
		m_FeintLeft = Random.Range(0, m_MaxFeintCount + 1);
		m_Float.Reset(this);
		m_Float.Throw(begin, end, _OnLanding);
		if (m_Line != null && m_Rod != null)
		{
			m_Line.SetPoints(m_Rod.GetTopPointTransform(), m_Float.transform);
			m_Line.SetTension(0.0f);
		}
	}

	private void _OnLanding()
	{
		if (m_Mode == Mode.THROWING)
		{
			m_Mode = Mode.WAITING;
		}
	}

	/// <summary>A fish's mouth has reached the float: a nibble or two (the float bobs), then the bite and the fight.</summary>
	public void FishHit(Fish fish)
	{
		if (m_Mode != Mode.WAITING || m_HitFish != null || m_FeintTimer > 0.0f || fish == null)
		{
			return;
		}
		if (m_FeintLeft > 0)
		{
			m_FeintLeft--;
			m_FeintTimer = m_FeintInterval;
			m_Float.Feint();
			return;
		}

		m_HitFish = fish;
		FishingController.m_TargetFish = fish;
		fish.Cat = m_Cat;
		Vector3 center = m_Float.transform.position;
		m_Float.Hit();
		m_Mode = Mode.FIGHTING;
		if (m_Line != null && m_Rod != null)
		{
			m_Line.SetPoints(m_Rod.GetTopPointTransform(), fish.GetFishingLinePoint());
			m_Line.SetTension(1.0f);
		}
		if (m_FightController != null)
		{
			m_FightController.StartFight(fish, m_Rod, m_Cat, center, _OnFightFinished);
		}
		else
		{
			_OnFightFinished(false);
		}
	}

	private void _OnFightFinished(bool win)
	{
		Fish fish = m_HitFish;
		m_HitFish = null;
		FishingController.m_TargetFish = null;
		FishingController.UseFishingRod(FishingController.GetEquipRod().ToString());
		m_Mode = Mode.RESULT;

		if (win && fish != null)
		{
			Vector3 target = (m_Cat != null) ? m_Cat.transform.position : _GetRodTopPosition();
			fish.JumpToCat(target, () => { _OnLanded(fish); });
			return;
		}

		if (fish != null)
		{
			fish.Escape(_GetRodTopPosition(), true);
		}
		if (m_Cat != null && m_Cat.GetStateClass<CharacterState_Fishing>() != null)
		{
			m_Cat.GetStateClass<CharacterState_Fishing>().EscapeFish();
		}
		_AfterFight();
	}

	// The caught fish has reached the cat.
	private void _OnLanded(Fish fish)
	{
		if (fish != null)
		{
			FishListParam.InnerClass info = fish.m_FishInfo;
			PlayerController.AddItemCount(info.Name, 1);
			FishingController.sInstance.AddFishRecord(info, fish.m_Size, fish.m_MissCount);

			int beforeLevel = FishingController.GetLevel();
			FishingController.sInstance.AddExpWithUpdateUI(info.Exp);
			if (FishingController.GetLevel() > beforeLevel)
			{
				UIController.OpenFishingLevelUpDialog(null);
			}
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CoinEnter, -1);
			Destroy(fish.gameObject);
		}
		_AfterFight();
	}

	// Cast again unless the rod has broken (then the rod popup shows, to mend it).
	private void _AfterFight()
	{
		if (m_Line != null)
		{
			m_Line.gameObject.SetActive(false);
		}
		if (!IsActive)
		{
			return;
		}
		if (FishingController.IsRodBroken(FishingController.GetEquipRod().ToString()))
		{
			EndFishing();
			_TapRodBox();
			return;
		}
		StartCoroutine(_CastAfter(m_CastWait));
	}

	private Vector3 _GetRodTopPosition()
	{
		return (m_Rod != null) ? m_Rod.GetTopPointTransform().position : transform.position;
	}

	private void Update()
	{
		if (m_FeintTimer > 0.0f)
		{
			m_FeintTimer -= Time.deltaTime;
		}

		// The cat was called away while it waited for a bite.
		if (m_Mode == Mode.WAITING && (m_Cat == null || m_Cat.GetStateClass<CharacterState_Fishing>() == null))
		{
			EndFishing();
		}

		m_SpawnTimer -= Time.deltaTime;
		if (m_SpawnTimer <= 0.0f)
		{
			m_SpawnTimer = m_SpawnInterval;
			if (_CanSpawn() && _CountFish() < m_MaxFishCount)
			{
				_SpawnFish();
			}
		}
	}

	private bool _CanSpawn()
	{
		return m_FishPrefab != null && m_FishBox != null && FishingController.sInstance != null
			&& FishingController.sInstance.HasExtended() && GameController.sInstance != null
			&& GameController.sInstance.m_FishList != null;
	}

	private int _CountFish()
	{
		int count = 0;
		foreach (Transform child in m_FishBox)
		{
			Fish fish = child.GetComponent<Fish>();
			if (fish != null && !fish.IsEscaping && fish != m_HitFish)
			{
				count++;
			}
		}
		return count;
	}

	// A fish of the fishing level, drawn by weight (its favourite bait weighs more), on a path.
	private void _SpawnFish()
	{
		List<FishListParam.InnerClass> candidates = new List<FishListParam.InnerClass>();
		List<int> weights = new List<int>();
		int total = 0;
		foreach (FishListParam.InnerClass param in GameController.sInstance.m_FishList.Param)
		{
			if (param.Name == ItemList.NONE || param.UnlockFishingLevel > FishingController.GetLevel() || param.Weight <= 0)
			{
				continue;
			}
			int weight = param.Weight * ((m_Bait != ItemList.NONE && param.Bait == m_Bait) ? m_BaitWeight : 1);
			candidates.Add(param);
			weights.Add(weight);
			total += weight;
		}
		if (total <= 0)
		{
			return;
		}
		int lot = Random.Range(0, total);
		int index = 0;
		while (lot >= weights[index])
		{
			lot -= weights[index];
			index++;
		}

		FishPath path = (m_Paths != null && m_Paths.Length > 0) ? m_Paths[Random.Range(0, m_Paths.Length)] : null;
		GameObject obj = (GameObject)Instantiate(m_FishPrefab.gameObject);
		Vector3[] points = (path != null) ? path.GetPath() : null;
		obj.transform.position = (points != null && points.Length > 0) ? points[Random.Range(0, points.Length)] : m_FishBox.position;
		obj.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Random.Range(0.0f, 360.0f));

		Fish fish = obj.GetComponent<Fish>();
		fish.Setup(this, candidates[index], m_FishBox, path);
		Vector3 local = obj.transform.localPosition;
		local.z = local.y + zOffset;
		obj.transform.localPosition = local;
	}
}
