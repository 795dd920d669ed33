/*
 * Drives a single on-screen progress meter for whichever timed object is currently assigned. The
 * object can be a field, flower bed, explorer, fishery, animal, tree, facility, amusement
 * building, extension, extension building or any GrowMeterObjBase. Update, SetTimer and
 * ButtonPressed all test the target references in the same fixed order and act on the first
 * non-null one. While CountFlag is true, each frame either hides the meter once that target
 * reports it is done, or calls SetTimer to recompute the remaining time and progress ratio.
 * ButtonPressed uses the remaining time from the last SetTimer call to price an instant finish in
 * rubies. Apply loads the crop image with its renderer hidden, and Update shows it once loading
 * completes.
 */
using UnityEngine;

/// <summary>
/// グローメーターの処理
/// </summary>
public class GrowMeter : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, and used by this class to hide its own GameObject.
	/// </summary>
	public static GrowMeter sInstance = null;

	// 動作のフラグ
	public bool CountFlag = false;
	// 円型メーター
	public exSpriteBorder m_Meter = null;
	// タイマー数値部分
	public TextMeshHelper m_Timer;
	// 作物画像
	public exSprite m_CropImages;
	// 表示対象のアイテム
	public ItemList m_TargetItem;
	// 時間の制限
	private int m_TimeLimit = 0;
    /// <summary>
    /// Target references. Because the code acts on the first non-null reference in declaration
    /// order, a leftover earlier reference would hide a later one; ResetManager clears them all for
    /// that reason.
    /// </summary>
    public FieldManager Farm = null;
    public FlowerBedManager m_FlowerBed = null;
    public ExplorerManager m_Explorer = null;	
    public FisheryManager m_Fishery = null;
    public AnimalManager Animal = null;
    public TreeManager Tree = null;
    public ProcessingFacilityManager Facility = null;
    public AmuseBuildingManager m_Amuse = null;
	public ExtendFieldManager Extend = null;
	public ExtendBuildingObject ExtendBuilding = null;
	/// <summary>
	/// Generic target, checked last. Its progress comes from GetGrowTime and GetRestTime instead of
	/// from fields.
	/// </summary>
	public GrowMeterObjBase m_growObject = null;
	// The watering can, shown in place of the skip button while the tree waits for water.
	[SerializeField] private GameObject m_WateringCan = null;
	/// <summary>
	/// Shown exactly when the watering can is hidden, so only one of the two buttons is visible.
	/// </summary>
	[SerializeField] private GameObject m_ShortageButton = null;

	/// <summary>
	/// 起動時、シングルトンインスタンス作成
	/// </summary>
	void Awake()
	{
		// A later instance's Awake replaces this reference.
		sInstance = this;
		// The meter waits hidden until a wait is tapped.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// スキップボタン押下リアクション
	/// </summary>
	/// <param name="iButton"></param>
	public void ButtonPressed(ButtonManager iButton){
		//	即時完了に必要なルビーを納める変数
		int SHORTAGE_RUBY = 0;

		//即時完了に必要なルビーを取得、判定
		if( m_TimeLimit > 0 ){
			// m_TimeLimit holds the seconds left as of the last SetTimer call. When it is zero or
			// negative, the dialog is opened with a cost of 0.
			SHORTAGE_RUBY = GameController.getShortageRubyCount( m_TimeLimit );
		}

		//	「スキップ」が押されたときにルビーの消費確認ダイアログを起動させる
		if(iButton.name == "ShortageButton"){
			// Only the first assigned target gets the dialog, and that target's GameObject is what
			// the dialog receives.
			if(this.Farm!=null){
				
				//	確認ウインドウ起動
				UIController.OpenUseRubyDialog(SHORTAGE_RUBY, this.Farm.gameObject, CautionDetailType.SKIPTIME, 0, 1);
				
				// Deactivating the meter also stops its Update calls, but CountFlag stays as it
				// was.
				GrowMeter.sInstance.gameObject.SetActive(false);
				
			} else if ( m_FlowerBed != null ) {
				
				//	確認ウインドウ起動
				UIController.OpenUseRubyDialog( SHORTAGE_RUBY, m_FlowerBed.gameObject, CautionDetailType.SKIPTIME, 0, 1 );
				
				GrowMeter.sInstance.gameObject.SetActive( false );
				
			} else if ( this.m_Explorer != null ) {
				//	確認ウインドウ起動
				UIController.OpenUseRubyDialog( SHORTAGE_RUBY, this.m_Explorer.gameObject, CautionDetailType.SKIPTIME, 0, 1 );
				
				GrowMeter.sInstance.gameObject.SetActive( false );
			} else if ( this.m_Fishery != null ) {
				//	確認ウインドウ起動
				UIController.OpenUseRubyDialog( SHORTAGE_RUBY, this.m_Fishery.gameObject, CautionDetailType.SKIPTIME, 0, 1 );
				
				GrowMeter.sInstance.gameObject.SetActive( false );
			} else if(this.Animal != null){
				//	確認ウインドウ起動
				UIController.OpenUseRubyDialog( SHORTAGE_RUBY, this.Animal.gameObject, CautionDetailType.SKIPTIME, 0, 1 );
				
				GrowMeter.sInstance.gameObject.SetActive( false );
			} else if(this.Tree != null){
				//	確認ウインドウ起動
				UIController.OpenUseRubyDialog( SHORTAGE_RUBY, this.Tree.gameObject, CautionDetailType.SKIPTIME, 0, 1 );
				
				GrowMeter.sInstance.gameObject.SetActive( false );
			} else if(this.Facility != null){
				//	確認ウインドウ起動
				UIController.OpenUseRubyDialog( SHORTAGE_RUBY, this.Facility.gameObject, CautionDetailType.SKIPTIME, 0, 1 );
				
				GrowMeter.sInstance.gameObject.SetActive( false );
			} else if ( this.m_Amuse != null ) {
				
				//	確認ウインドウ起動
				UIController.OpenUseRubyDialog( SHORTAGE_RUBY, this.m_Amuse.gameObject, CautionDetailType.SKIPTIME, 0, 1 );
				
				GrowMeter.sInstance.gameObject.SetActive( false );
			}else if(this.Extend != null){
                //	確認ウインドウ起動
                UIController.OpenUseRubyDialog(SHORTAGE_RUBY, this.Extend.gameObject, CautionDetailType.SKIPTIME, 0, 1);
                GrowMeter.sInstance.gameObject.SetActive(false);
			}else if(this.ExtendBuilding != null){
                //	確認ウインドウ起動
                UIController.OpenUseRubyDialog(SHORTAGE_RUBY, this.ExtendBuilding.gameObject, CautionDetailType.SKIPTIME, 0, 1);
                GrowMeter.sInstance.gameObject.SetActive(false);
			} else if(this.m_growObject != null){
                //	確認ウインドウ起動
                UIController.OpenUseRubyDialog(SHORTAGE_RUBY, this.m_growObject.gameObject, CautionDetailType.SKIPTIME, 0, 1);
                GrowMeter.sInstance.gameObject.SetActive(false);
            }
		}
	}

	/// <summary>
	/// 毎フレームの更新
	/// </summary>
	void Update()
	{
		// The watering-can swap happens only when the can is assigned. With no tree, thirsty is
		// false and the skip button shows.
		if (m_WateringCan != null)
		{
			// A tree in the NONE or WAIT state is treated as waiting for water.
			bool thirsty = Tree != null && (Tree.m_State == TreeManager.TreeState.NONE || Tree.m_State == TreeManager.TreeState.WAIT);
			m_WateringCan.SetActive(thirsty);
			m_ShortageButton.SetActive(!thirsty);
		}
		// Apply disables the renderer. Once the sprite reports that loading is complete, the atlas
		// is notified and the image is shown; this repeats every frame, whether or not CountFlag
		// is set.
		if( m_CropImages != null && m_CropImages.IsLoadComplete() )
		{
			DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete( m_CropImages );
			m_CropImages.GetComponent<Renderer>().enabled = true;
		}

        if (CountFlag == true)
        {
            if (Farm != null )
            {
                if (Farm.m_State == FieldManager.FieldState.FINISH)
                {
                    CountFlag = false;
                    GrowMeter.sInstance.gameObject.SetActive(false);
                }
                else
                {
                    SetTimer();
                }
            }
            else if( m_FlowerBed != null )
            {
                if( m_FlowerBed.m_GrowState == FlowerBedManager.GrowState.FINISH )
                {
                    CountFlag = false;
                    GrowMeter.sInstance.gameObject.SetActive( false );
                }
                else
                {
                    SetTimer();
                }
            }
            else if( m_Explorer != null )
            {
                if( m_Explorer.m_ExplorerState == ExplorerManager.ExplorerState.FINISH )
                {
                    CountFlag = false;
                    GrowMeter.sInstance.gameObject.SetActive( false );
                }
                else
                {
                    SetTimer();
                }
            }
            else if( m_Fishery != null )
            {
                // The fishery runs one of two timers, fishing or boat repair, chosen each frame by
                // the static check. SetTimer makes the same choice.
                if( FisheryManager.IsUsingBoatRepairing() == false )
                {
                    // LANDING ends the fishing wait just as FINISH does.
                    if( m_Fishery.m_FisheryState == FisheryManager.FisheryState.FINISH ||
                        m_Fishery.m_FisheryState == FisheryManager.FisheryState.LANDING )
                    {
                        CountFlag = false;
                        GrowMeter.sInstance.gameObject.SetActive( false );
                    }
                    else
                    {
                        SetTimer();
                    }
                }
                else
                {
                    // The repair timer is judged finished through the static FisheryManager
                    // instance rather than m_Fishery.
                    if( FisheryManager.sInstance.m_RepairStartTime <= 0 )
                    {
                        CountFlag = false;
                        GrowMeter.sInstance.gameObject.SetActive( false );
                    }
                    else
                    {
                        SetTimer();
                    }
                }
            }
            else if( Animal != null )
            {
                // Only the WAITING state advances the timer. Any other state that is not FINISH
                // leaves the meter showing its last values.
                if( Animal.m_State == AnimalManager.AnimalState.FINISH )
                {
                    CountFlag = false;
                    GrowMeter.sInstance.gameObject.SetActive( false );
                }
                else if( Animal.m_State == AnimalManager.AnimalState.WAITING )
                {
                    SetTimer();
                }
            }
            else if( Tree != null )
            {
                if( Tree.m_State == TreeManager.TreeState.FINISH )
                {
                    CountFlag = false;
                    GrowMeter.sInstance.gameObject.SetActive( false );
                }
                else if( Tree.m_State != TreeManager.TreeState.NONE && Tree.m_State != TreeManager.TreeState.FINISH )
                {
                    SetTimer();
                }
            }
            else if( Facility != null )
            {
                // For buildings, the wait ends as soon as IsBuilding turns false.
                if( Facility.IsBuilding == false )
                {
                    CountFlag = false;
                    GrowMeter.sInstance.gameObject.SetActive( false );
                }
                else
                {
                    SetTimer();
                }
            }
            else if( m_Amuse != null )
            {
                if( m_Amuse.IsBuilding == true )
                {
                    SetTimer();
                }
                else
                {
                    CountFlag = false;
                    GrowMeter.sInstance.gameObject.SetActive( false );
                }
            }
			else if(this.Extend != null)
			{
				// Extension waits end when m_IsExtending turns false.
				if(Extend.m_IsExtending == false)
				{
					CountFlag = false;
					GrowMeter.sInstance.gameObject.SetActive(false);
				}
				else
				{
					SetTimer();
				}
			}
			else if(this.ExtendBuilding != null)
			{
				if(ExtendBuilding.IsExtending() == false)
				{
					CountFlag = false;
					GrowMeter.sInstance.gameObject.SetActive(false);
				}
				else
				{
					SetTimer();
				}
			}
			else if(m_growObject != null)
            {
                if (m_growObject.IsFinished())
                {
                    CountFlag = false;
                    GrowMeter.sInstance.gameObject.SetActive(false);
                }
                else
                {
                    SetTimer();
                }
            }
        }
	}
	
	/// <summary>
	/// グローメーターとタイマーを動かします
	/// </summary>
	private void SetTimer()
	{
		//グローメーターの進捗度がON の場合
		float fProgressRate = float.MaxValue;
        // fProgressRate starts at float.MaxValue as a marker. If no target is assigned it stays
        // there, and the meter and text are left untouched.
        if (Farm != null)
        {
            // Remaining time is total minus elapsed, truncated to int; progress is elapsed over
            // total. Example: m_GrowTime 600 and m_FixedTime 150 give m_TimeLimit 450 and a ratio
            // of 0.25.
            m_TimeLimit = (int)(Farm.m_GrowTime - Farm.m_FixedTime);

            //進捗率を求める
            fProgressRate = Farm.m_FixedTime / Farm.m_GrowTime;
        }
        else if ( m_FlowerBed != null )
        {
            m_TimeLimit = (int)( m_FlowerBed.m_GrowTime - m_FlowerBed.m_ElapsedTime );

            //進捗率を求める
            fProgressRate = m_FlowerBed.m_ElapsedTime / m_FlowerBed.m_GrowTime;
        }
        else if ( m_Explorer != null )
        {
            m_TimeLimit = (int)( m_Explorer.m_ExplorerTime - m_Explorer.m_ElapsedTime );

            //進捗率を求める
            fProgressRate = m_Explorer.m_ElapsedTime / m_Explorer.m_ExplorerTime;
        }
        else if( m_Fishery != null )
        {
            // Same fishing-versus-repair choice as in Update, so the displayed numbers match the
            // finish test.
            if( FisheryManager.IsUsingBoatRepairing() == false )
            {
                m_TimeLimit = (int)( m_Fishery.m_FisheryTime - m_Fishery.m_ElapsedTime );
                fProgressRate = m_Fishery.m_ElapsedTime / m_Fishery.m_FisheryTime;
            }
            else
            {
                m_TimeLimit = (int)( m_Fishery.m_RepairTime - m_Fishery.m_ElapsedRepairTime );
                fProgressRate = m_Fishery.m_ElapsedRepairTime / m_Fishery.m_RepairTime;
            }
        }
        else if ( Animal != null )
        {
            m_TimeLimit = (int)(Animal.GrowTime - Animal.m_FixedTime);
            fProgressRate = Animal.m_FixedTime / Animal.GrowTime;
        }
        else if ( Tree != null )
        {
            m_TimeLimit = (int)(Tree.m_GrowTime - Tree.m_FixedTime);
            fProgressRate = Tree.m_FixedTime / Tree.m_GrowTime;
        }
        else if ( Facility != null )
        {
            m_TimeLimit = (int)(Facility.m_BuildingTime - Facility.m_BuildingFixedTime);
            fProgressRate = Facility.m_BuildingFixedTime / Facility.m_BuildingTime;
        }
        else if ( m_Amuse != null )
        {
            m_TimeLimit = (int)( m_Amuse.m_BuildingTime - m_Amuse.m_BuildingFixedTime );
            fProgressRate = m_Amuse.m_BuildingFixedTime / m_Amuse.m_BuildingTime;
        }
		else if( Extend != null )
		{
			// Extensions report the remaining time directly, so progress is (total − remaining) /
			// total. Example: total 3600 with 900 left gives 0.75; the float casts keep the
			// division fractional.
			m_TimeLimit = Extend.GetExtendLimit();
			fProgressRate = (float)(Extend.GetExtendTime() - m_TimeLimit) / (float)Extend.GetExtendTime();
		}
		else if( ExtendBuilding != null )
		{
			m_TimeLimit = ExtendBuilding.GetExtendLimit();
			fProgressRate = (float)(ExtendBuilding.GetExtendTime() - m_TimeLimit) / (float)ExtendBuilding.GetExtendTime();
		}
		else if(m_growObject != null)
        {
            // The long remaining time is narrowed to int for display and ruby pricing.
            m_TimeLimit = (int)m_growObject.GetRestTime();
            fProgressRate = (float)(m_growObject.GetGrowTime() - m_TimeLimit) / (float)m_growObject.GetGrowTime();
        }

        //グローメーターにいま表示している派生図形を重ねる感じで進捗度合いを表示
		if( fProgressRate != float.MaxValue )
		{
			// Only the x scale carries progress. Clamp01 keeps the meter within [0, 1]; for
			// example, a ratio of 1.2 draws as 1.
			m_Meter.scale = new Vector2(Mathf.Clamp01( fProgressRate ), 1);
			// The text shows the same m_TimeLimit that ButtonPressed later prices.
			m_Timer.SetText( GameController.sInstance.ConvertTimer( m_TimeLimit ) );
		}
	}

	/// <summary>
	/// マネージャーをリセット
	/// </summary>
	public void ResetManager()
	{
        // Call this before assigning a new target, so that the new target is the only non-null
        // reference.
        Farm = null;
        m_FlowerBed = null;
        m_Explorer = null;
        m_Fishery = null;
        Animal = null;
        Tree = null;
        Facility = null;
        m_Amuse = null;
		Extend = null;
		ExtendBuilding = null;
        m_growObject = null;
    }

	//	イメージを適用
	public void Apply( ItemList item, float scale )
	{
		// The renderer stays off until Update sees the sprite finish loading.
		UIController.SetItemSpriteAutoScale( m_CropImages, item, scale );
		m_CropImages.GetComponent<Renderer>().enabled = false;
	}

	//	イメージを適用
	public void Apply( string item, float scale )
	{
		// Same as the ItemList overload, but looks the sprite up by item name.
		UIController.SetItemSpriteAutoScaleFromName( m_CropImages, item, scale );
		m_CropImages.GetComponent<Renderer>().enabled = false;
	}
}

/// <summary>
/// Lets other objects feed the meter. IsFinished closes it, and SetTimer computes progress as
/// (GetGrowTime − GetRestTime) / GetGrowTime. OnDisp does nothing by default and is not called
/// here.
/// </summary>
public abstract class GrowMeterObjBase : MonoBehaviour
{
	public abstract bool IsFinished();
	public abstract long GetRestTime();
	public abstract long GetGrowTime();
    public virtual void OnDisp(bool isDisp) { }
}
