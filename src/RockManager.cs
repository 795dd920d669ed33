using UnityEngine;

/// <summary>
/// A rock on the island: a plain rock (ROCK, or the big ROCKBIG5) is broken with pickaxes by a
/// cat and pays experience; a star rock (ROCKSTAR) needs none and brings what the server draws
/// for it. Breaking frees the rock's cells.
/// </summary>
public class RockManager : MonoBehaviour
{
	private const float DESTROY_TIME = 4.0f;
	private const float BIG_DESTROY_TIME = 10.0f;
	/// <summary>Pickaxes a big rock takes.</summary>
	private const int BIG_TOOL_COUNT = 5;
	private const string GET_ITEM_PATH = "/rockstar/getitem";

	/// <summary>The star rock's number among those placed.</summary>
	public int m_RockStarId = -1;
	[SerializeField]
	private GameObject m_BreakParticle = null;

	private bool m_Reserved = false;
	private float m_ReserveTime = 0f;

	private ItemList Item
	{
		get
		{
			ObjectManager objManager = GetComponent<ObjectManager>();
			return (objManager != null) ? objManager.m_Item : ItemList.ROCK;
		}
	}

	private bool IsBig
	{
		get { return Item == ItemList.ROCKBIG5; }
	}

	/// <summary>Makes this a star rock placed as the uniqueId-th.</summary>
	public void SetItem(RockstarMasterModel model, int uniqueId)
	{
		m_RockStarId = uniqueId;
	}

	void OnTap()
	{
		if (m_Reserved)
		{
			return;
		}
		if (Item != ItemList.ROCKSTAR)
		{
			int tools = IsBig ? BIG_TOOL_COUNT : 1;
			if (PlayerController.GetFreeCatCount() <= 0)
			{
				UIController.OpenCatEmptyDialog();
				return;
			}
			if (!PlayerController.AddItemCount(ItemList.PICKAX, -tools))
			{
				if (TouchController.sInstance != null)
				{
					TouchController.sInstance.CreateFieldCaution(transform, GameString.GetString("FIELDCAUTION_PICKAX"), Color.red);
				}
				return;
			}
			if (IsBig)
			{
				CatController.RockBigDestroy(gameObject);
			}
			else
			{
				CatController.RockDestroy(gameObject);
			}
		}
		DestroyReserve();
	}

	/// <summary>The rock is to break once its cat has worked at it (a star rock breaks at once).</summary>
	public void DestroyReserve()
	{
		m_Reserved = true;
		m_ReserveTime = Time.time;
	}

	void Update()
	{
		if (!m_Reserved)
		{
			return;
		}
		float needed = (Item == ItemList.ROCKSTAR) ? 0f : (IsBig ? BIG_DESTROY_TIME : DESTROY_TIME);
		if (Time.time - m_ReserveTime >= needed)
		{
			CreateParticle();
			DestroyStart();
		}
	}

	public void CreateParticle()
	{
		if (m_BreakParticle != null)
		{
			GameObject particle = (GameObject)Instantiate(m_BreakParticle);
			particle.transform.parent = transform.parent;
			particle.transform.position = transform.position;
			Destroy(particle, 3.0f);
		}
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.RockBreak, -1);
	}

	/// <summary>Breaks the rock: its reward, its cells freed, and it is gone.</summary>
	public void DestroyStart()
	{
		m_Reserved = false;
		ItemList item = Item;
		if (item == ItemList.ROCKSTAR)
		{
			RequestStarRockItem();
		}
		else
		{
			// The star rises from where the rock stood; the holder goes once it has risen.
			GameObject holder = new GameObject(name);
			holder.transform.parent = transform.parent;
			holder.transform.position = transform.position;
			GameController.CreateExpStar(holder, item);
			Destroy(holder, 3.0f);
		}

		ObjectManager objManager = GetComponent<ObjectManager>();
		if (objManager != null)
		{
			MapDefaultTypes.Forget(objManager.m_Coord);
			objManager.Destroy();
		}
		else
		{
			Destroy(gameObject);
		}
		if (MapController.sInstance != null)
		{
			MapController.sInstance.SetEmptyCoord();
		}
	}

	/// <summary>Asks the server what the star rock held: coins go to the money, rubies to the count
	/// the server keeps.</summary>
	private void RequestStarRockItem()
	{
		Singleton<HTTPRequest2>.I.RequestAPI<RockstarGetItemModel>(GET_ITEM_PATH, HTTP.MakePostParams2(new string[]
		{
			"rockstarId",
			m_RockStarId.ToString()
		}), new APISuccess<RockstarGetItemModel>(delegate(RockstarGetItemModel result)
		{
			switch (result.GetItemType())
			{
			case ItemList.COIN:
				PlayerController.AddMoney(result.count, true);
				break;
			case ItemList.RUBY:
				PlayerController.sInstance.m_Ruby += result.count;
				break;
			}
		}), delegate
		{
			Debug.LogError("Rockstar item request error");
		}, null, true);
	}
}
