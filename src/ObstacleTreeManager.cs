using UnityEngine;

/// <summary>
/// A tree in the way (TREE1 to TREE3, or the big TREEBIG5): a cat fells it with axes, it shakes
/// at each chop and falls, pays experience and frees its cells.
/// </summary>
public class ObstacleTreeManager : MonoBehaviour
{
	private const float DESTROY_TIME = 4.0f;
	private const float BIG_DESTROY_TIME = 10.0f;
	private const float CHOP_INTERVAL = 1.0f;
	private const float FALL_TIME = 1.0f;
	/// <summary>Axes a big tree takes.</summary>
	private const int BIG_TOOL_COUNT = 5;

	[SerializeField]
	private string m_ChopAnimation = "Chop";
	[SerializeField]
	private string m_FallAnimation = "FallsDown";

	private bool m_Reserved = false;
	private float m_ReserveTime = 0f;
	private float m_LastChopTime = 0f;
	private bool m_Falling = false;
	private bool m_DestroyAfterFall = false;
	private float m_FallTime = 0f;

	private ItemList Item
	{
		get
		{
			ObjectManager objManager = GetComponent<ObjectManager>();
			return (objManager != null) ? objManager.m_Item : ItemList.TREE1;
		}
	}

	private bool IsBig
	{
		get { return Item == ItemList.TREEBIG5; }
	}

	void OnTap()
	{
		if (m_Reserved || m_Falling)
		{
			return;
		}
		int tools = IsBig ? BIG_TOOL_COUNT : 1;
		if (PlayerController.GetFreeCatCount() <= 0)
		{
			UIController.OpenCatEmptyDialog();
			return;
		}
		if (!PlayerController.AddItemCount(ItemList.AX, -tools))
		{
			if (TouchController.sInstance != null)
			{
				TouchController.sInstance.CreateFieldCaution(transform, GameString.GetString("FIELDCAUTION_AX"), Color.red);
			}
			return;
		}
		if (IsBig)
		{
			CatController.TreeBigDestroy(gameObject);
		}
		else
		{
			CatController.TreeDestroy(gameObject);
		}
		DestroyReserve();
	}

	/// <summary>The tree is to fall once its cat has chopped at it.</summary>
	public void DestroyReserve()
	{
		m_Reserved = true;
		m_ReserveTime = Time.time;
		m_LastChopTime = Time.time;
	}

	void Update()
	{
		if (m_Falling)
		{
			if (Time.time - m_FallTime >= FALL_TIME)
			{
				m_Falling = false;
				if (m_DestroyAfterFall)
				{
					Remove();
				}
			}
			return;
		}
		if (!m_Reserved)
		{
			return;
		}
		if (Time.time - m_LastChopTime >= CHOP_INTERVAL)
		{
			m_LastChopTime = Time.time;
			SetChopAction();
		}
		if (Time.time - m_ReserveTime >= (IsBig ? BIG_DESTROY_TIME : DESTROY_TIME))
		{
			m_Reserved = false;
			SetFallsDownAction(true);
		}
	}

	/// <summary>The tree shakes under a chop.</summary>
	public void SetChopAction()
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null && anim[m_ChopAnimation] != null)
		{
			anim.Play(m_ChopAnimation);
		}
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.TreeRemove, -1);
	}

	/// <summary>The tree falls; with destroy it is then gone.</summary>
	public void SetFallsDownAction(bool destroy)
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null && anim[m_FallAnimation] != null)
		{
			anim.Play(m_FallAnimation);
		}
		m_Falling = true;
		m_DestroyAfterFall = destroy;
		m_FallTime = Time.time;
	}

	private void Remove()
	{
		GameObject holder = new GameObject(name);
		holder.transform.parent = transform.parent;
		holder.transform.position = transform.position;
		GameController.CreateExpStar(holder, Item);
		Destroy(holder, 3.0f);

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
}
