/*
 * Leads the player through buying and building the accessory shop, tapping it, picking the target
 * accessory and confirming the purchase, then a speech and a dialog. Most step methods only save
 * progress or start a speech. Update does the rest: it caches the shop dialog and the
 * ACCESSORYSHOP building once they are found, then switches on Progress to advance as each
 * condition is met. Static members carry input from other code: OnTapAccessoryMannequin records
 * the chosen wear, and HasTappedAmuse is read in the tap step.
 */
using UnityEngine;

/// <summary>
/// アクセサリーを購入し、アクセサリーを装備してみよよ
/// </summary>
public class Tutorial_BuyAccessoryShop : TutorialBase2<Tutorial_BuyAccessoryShop>
{
	/// <summary>
	/// The accessory that the arrow points at; the selection must match it before the tutorial
	/// moves on.
	/// </summary>
	public static ItemList	TARGET_ITEM			= ItemList.CLBODYAPRON1BLUE;
	/// <summary>
	/// Starts as NONE and changes only through OnTapAccessoryMannequin.
	/// </summary>
	private static ItemList m_CurrentSelectingWear = ItemList.NONE;
	public static float		TUTORIAL_SCROLL_OFFSET;

	private AmuseBuildingManager m_TargetAmuse;
	private ObjectManager		m_TargetAmuseObjectManager;
	private bool				m_HasArrowedTarget;
	private AccessoryDialogBase	m_ShopDialog;
	/// <summary>
	/// Several steps set this to true; this class never sets it back to false.
	/// </summary>
	public static bool m_IsAutoScrollRequest;
	public static bool HasTappedAmuse{get;set;}

	public void WAIT_UNLOCK_FUNCTION()
	{
	}
	public void AKINDOSPEECH43()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, 43, 0, true);
	}
	public void OPEN_SHOP0()
	{
		this.SaveProgress();
		this.SetArrowOnShopButtonAndWait(ShopType.BUILDING);
	}
	public void OPEN_SHOP1()
	{
		this.SetArrowOnShopItemAndWait("ACCESSORYSHOP", true);
	}
	public void WAIT_PURCHASE_AMUSE()
	{
		this.WaitPurchaseObjectIfEndForceDisposition("ACCESSORYSHOP");
	}
	public void WAIT_BUILD_START_AMUSE()
	{
		this.SaveProgress();
	}
	public void WAIT_BUILD_END_AMUSE()
	{
		this.SaveProgress();
	}
	public void WAIT_BUILD_PARTICLE()
	{
		this.SaveProgress();
		this.NextTutorial( 2.0f );
		m_IsAutoScrollRequest = true;
	}
	public void AKINDOSPEECH44()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, 44, 0, true);
		m_IsAutoScrollRequest = true;
	}
	public void WAIT_TAP_AMUSE()
	{
		this.line.ActiveGameArrow( new Vector3( 0, 30, -3 ), m_TargetAmuse.transform);
	}
	public void TAILORSPEECH1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.TAILOR, 1, 0, false);
	}
	public void WAIT_SELECT_ACCESSORY()
	{
		this.SaveProgress();
	}
	public void WAIT_TAP_OK_BUTTON()
	{
	}
	public void WAIT_AFTER_PURCHASE()
	{
		/**
		 * うまくキャッチできないので、3秒待つ
		 */
		this.NextTutorial(3f);
	}
	public void TAILORSPEECH2()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.TAILOR, 2, 0, true);
	}
	public void SHOW_PANEL()
	{
		this.OpenDialog("ACCESSORYTUTORIALTITLE1", "ACCESSORYTUTORIALCOMMENT1", line.Controller.m_animeLongTapNyankoPrefab, "Tutorial_LongTapNyanko");
	}

	protected override void Update()
	{
		base.Update();

		// Both lookups run each frame while the cached reference is null.
		if( this.m_ShopDialog == null )
		{
			GameObject dialog = UIController._GetDialog( "DialogAccessoryShop" );
			if( dialog != null )
			{
				m_ShopDialog = dialog.GetComponent<AccessoryDialogBase>();
			}
		}

		if( this.m_TargetAmuse == null )
		{
			// The ObjectManager is taken from the same transform as the building. The build checks
			// below rely on both being set together.
			Transform amuseTran = GameController.sInstance.AmuseBox.transform.FindChild( "ACCESSORYSHOP" );
			if( amuseTran != null )
			{
				this.m_TargetAmuse = amuseTran.GetComponent<AmuseBuildingManager>();
				this.m_TargetAmuseObjectManager = amuseTran.GetComponent<ObjectManager>();
			}
		}

		switch (this.Progress)
		{
			// This step has no condition, so it moves on the first frame it is active.
			case (int)StateList.WAIT_UNLOCK_FUNCTION:
				this.NextTutorial();
				break;
			case (int)StateList.OPEN_SHOP0:
			case (int)StateList.OPEN_SHOP1:
			case (int)StateList.WAIT_PURCHASE_AMUSE:
				// Buying the shop by any route, not only through the arrows, skips the rest of the
				// shop steps.
				if( this.HasBoughtAccessoryShop() )
				{
					this.NextTutorial();
				}
				break;
			case (int)StateList.WAIT_BUILD_START_AMUSE:
				if( this.m_TargetAmuse != null
				 && this.m_TargetAmuseObjectManager.IsFixed() == true
				 && this.m_TargetAmuse.IsBuilding == true )
				{
					this.NextTutorial();
				}
				break;
			case (int)StateList.WAIT_BUILD_END_AMUSE:
				// Construction counts as finished when the object is placed, no longer building
				// and has no completion still pending.
				if( this.m_TargetAmuse != null
				 && this.m_TargetAmuseObjectManager.IsFixed() == true
				 && this.m_TargetAmuse.IsBuilding == false
				 && this.m_TargetAmuse.HasBuildingCompletion == false )
				{
					this.NextTutorial();
				}
				break;
			case (int)StateList.WAIT_TAP_AMUSE:
				// The arrow is sent once per run of this step, with a lower offset than the one
				// set when the step begins.
				if( this.m_HasArrowedTarget == false
				 && this.m_TargetAmuse != null )
				{
					this.m_HasArrowedTarget = true;
					this.line.ActiveGameArrow(new Vector3(0, 10, -3), m_TargetAmuse.transform);
				}
				if( HasTappedAmuse == true )
				{
					this.NextTutorial();
				}

				break;
			case (int)StateList.WAIT_SELECT_ACCESSORY:
				if (m_IsAutoScrollRequest == false)
				{
					m_IsAutoScrollRequest = true;
				}

				// Until the tapped mannequin matches TARGET_ITEM, the arrow is re-aimed each frame
				// at that item's mannequin in the scroll view, using the rotation and offset the
				// dialog gives for it.
				if( m_CurrentSelectingWear != TARGET_ITEM )
				{
					if( this.m_ShopDialog != null
					 && this.m_ShopDialog.GetMannequinForTutorial( TARGET_ITEM ) != null )
					{
						Quaternion tQ = m_ShopDialog.GetTutorialArrowQuaternion(TARGET_ITEM);
						Vector3 tOffset = m_ShopDialog.GetTutorialArrowOffset(TARGET_ITEM);
						this.line.ActiveUIArrow( tOffset, tQ, (m_ShopDialog.m_ScrollObj.transform) );
					}
				}
				else
				{
					this.NextTutorial();
				}
				break;
			case (int)StateList.WAIT_TAP_OK_BUTTON:
				// Owning any accessory counts as a finished purchase, whether or not it is
				// TARGET_ITEM.
				if (HasAnyAccessory())
				{
					// 購入完了したら
					this.NextTutorial();
				}
				else
				{
					if (this.m_ShopDialog != null)
					{
						this.line.ActiveUIArrow(new Vector3(0 ,100 ,-0.5f), this.m_ShopDialog.GetOKButton().transform);
					}
				}
				break;
		}

	}

	private bool HasBoughtAccessoryShop()
	{
		return GameController.GetAmuseTransform(ItemList.ACCESSORYSHOP.ToString()) != null;
	}

	public static bool HasAnyAccessory()
	{
		// Scans the whole item table and returns on the first item in either accessory shop type
		// that has a positive count. The player's item array is indexed by the item's enum value.
		foreach (ItemListParam.InnerClass param in GameController.sInstance.m_ItemList.Param)
		{
			if (param.ShopType == ShopType.ACCESSORIES_BUYABLE
			 || param.ShopType == ShopType.ACCESSORIES_NONBUYABLE)
			{
				if (PlayerController.sInstance.m_ItemCount[(int)param.ObjectName] > 0)
				{
					return true;
				}
			}
		}

		return false;
	}

	public static void OnTapAccessoryMannequin(WearAccessoryInfo wearAccessoryInfo)
	{
		// Maps the mannequin's object name back to an item, which Update compares with
		// TARGET_ITEM.
		m_CurrentSelectingWear = GameController.GetItemNameByName( wearAccessoryInfo.name );
	}

	public override void OnTutorialSkipFromServer()
	{
		base.OnTutorialSkipFromServer();
	}

	public enum StateList : int
	{
		WAIT_UNLOCK_FUNCTION,
		AKINDOSPEECH43,
		OPEN_SHOP0,
		OPEN_SHOP1,
		WAIT_PURCHASE_AMUSE,
		WAIT_BUILD_START_AMUSE,
		WAIT_BUILD_END_AMUSE,
		WAIT_BUILD_PARTICLE,
		AKINDOSPEECH44,
		WAIT_TAP_AMUSE,
		TAILORSPEECH1,
		WAIT_SELECT_ACCESSORY,
		WAIT_TAP_OK_BUTTON,
		WAIT_AFTER_PURCHASE,
		TAILORSPEECH2,
		SHOW_PANEL,
	}
}
