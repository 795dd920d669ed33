/*
 * Runs the fishery boat popup. SetDialog opens it: it moves the camera, switches the BGM and lays
 * out one page of route buttons, or a single button for a broken boat. ButtonPressed and
 * ButtonReleased send taps to the handlers for route selection, paging, start, repair and close.
 * m_SelectingButton and m_SelectingRoute hold the shared selection state. SetDialog clears them on
 * a reset, and _TapRouteButton changes them and then calls SetInfoDialog to refresh the Info
 * panel. Materials are retained when SetDialog activates the object and released when CloseUI runs
 * while it is still active.
 */
using UnityEngine;
using System.Collections;

public class FisheryBoatDialog : MonoBehaviour {
	
	public Vector3 m_countPopupOffset = new Vector3(0, 5, 0);
	/// <summary>
	/// Backing field for sInstance. It is filled on first access and reused after that.
	/// </summary>
	static FisheryBoatDialog _sInstance;
	public Material[] m_usedMaterial;

	FacilityButtonExtend m_SelectingButton;
	FisheryModel.RouteInfo m_SelectingRoute;

	exSpriteBorder m_TimerMeter;
	TextMeshHelper m_TimeCounter;

	long m_FinishTime;
	long m_RodRepairFullTime;

	int m_ShortageRubyCount;
	TextMeshHelper m_ShortageRubyCountText;
	static float UPDATE_TIME_INTERVAL = 1.0f;
	int m_Page;
	int m_AllButtonCount;	// ボタンの最大数
	float m_IntervalCounter;

	public static FisheryBoatDialog sInstance
	{
		get{
			if( _sInstance == null )
			{
				// GameObject.Find only returns active objects, so the UI root must be active.
				// Transform.Find also finds inactive children, so FisheryPopup itself may be
				// hidden when this runs.
				_sInstance = GameObject.Find("UI").transform.Find("FisheryPopup").GetComponent<FisheryBoatDialog>();
			}
			return _sInstance;
		}
	}
	
	// Use this for initialization
	void Awake () {
		m_TimerMeter = transform.FindChild("Info/TimeMeter/MeterBtm/MeterMid").GetComponent<exSpriteBorder>();
		m_TimeCounter = transform.FindChild("Info/TimeMeter/MeterBtm/Count").GetComponent<TextMeshHelper>();

		m_ShortageRubyCountText = transform.FindChild("Info/TimeMeter/ShortTimeBtn/RubyBase/Number").GetComponent<TextMeshHelper>();

		// The number of children under Menu/FrontPage becomes the page size. SetDialog and CloseUI
		// look these children up as Button_0 to Button_(n-1).
		m_AllButtonCount = transform.FindChild("Menu/FrontPage").childCount;
	}
	
	// Update is called once per frame
	void Update () {

		if( m_SelectingButton != null )
		{
			ItemList itemName = GetSelectedRoute(); // 選択されているルートを取得
		}
	}

	// 釣り場用コールバック
	public void ButtonPressed( ButtonManager iButton )
	{
		FacilityButtonExtend button = iButton.GetComponent<FacilityButtonExtend>();
		// Only presses on objects with a FacilityButtonExtend count as route taps; any other press
		// is ignored.
		if(button != null)
		{
			_TapRouteButton(button);
		}
	}
	
	// ボタンを離された時のコールバック
	public void ButtonReleased( ButtonManager iButton )
	{
		// Dispatch is by GameObject name, so renaming a button in the scene disconnects it.
		// ShortTimeBtn is matched but does nothing.
		switch(iButton.name)
		{
		case "CloseButton":
			CloseUI();
			break;
		case "StartButton":
			_TapStartButton();
			if(!TutorialController.IsTutorialEnd("LetsFishery"))
			{
				Tutorial_LetsFishery.OnTapStartFishery();
			}
			break;
		case "RepairButton":
			_TapRepairButton();
			break;
		case "ShortTimeBtn":
			break;
			
		case "AddPage":
			AddPage();
			break;
		case "DegPage":
			DegPage();
			break;
		}
	}

	IEnumerator WaitCloseUI()
	{		
		// Start and repair taps use this to close the popup 0.5 seconds after their action.
		yield return new WaitForSeconds(0.5f);
		
		CloseUI();
	}


	// 釣り場のUIを閉じる
	public void CloseUI()
	{
		// Materials are released only while the object is active, and the early return below stops
		// a second CloseUI on an already hidden dialog. Together they keep each release paired
		// with the retain done on opening.
		if(gameObject.activeSelf)
		{
			_UnloadTexture();
		}

		if(!gameObject.activeSelf)
		{
			return;
		}
		// ボタンを初期化
		foreach(Transform button in sInstance.transform.FindChild("Menu/FrontPage"))
		{
			button.GetComponent<FacilityButtonExtend>().ResetButtonStyle();
		}
		gameObject.SetActive(false);
		transform.FindChild("Count").GetComponent<FisheryBoatCountPopUp>().Close();

		
		// Leaves the fishing UI mode entered by SetDialog.
		UIController.SetFishingUI(false, false);		

		// BGMの音が下がってしまったら戻す
		EL_Singleton<SoundManager>.GetInstance().FadeoutBGM(1.0f,()=>{
			// Fades the current BGM out over 1 second, then fades the main BGM back in.
			EL_Singleton<SoundManager>.GetInstance().FadeinBGM(1.0f, SoundManager.GetMainBGM());
		});
	}

	void AddPage()
	{
		// Moves to the next page if the route count reaches buttons × (page + 1), and wraps to 0
		// otherwise. For example, with 10 routes and 4 buttons, page 1 goes to 2 (10 < 8 is
		// false), and page 2 goes to 0 (10 < 12).
		if(FisheryController.sInstance.m_RouteList.Count < m_AllButtonCount * (m_Page+1))
		{
			m_Page = 0;
		}
		else
		{
			m_Page++;
		}
		// SetDialog(true) redraws the page and also clears the current selection.
		SetDialog(true);
	}
	
	void DegPage()
	{
		if(m_Page - 1 < 0)
		{
			// Wraps from page 0 to Count % m_AllButtonCount - 1. For example, 10 routes and 4
			// buttons give 2 - 1 = 1.
			m_Page = FisheryController.sInstance.m_RouteList.Count % m_AllButtonCount -1;
		}
		else
		{
			m_Page--;
		}
		SetDialog(true);
	}
	
	public void SetDialog(bool resetUIStyle = true)
	{
		// Moves the camera to a fixed offset from the bollard before showing the menu.
		GameCamera.MoveHighSpeed(FisheryController.sInstance.m_Bollard.transform.position + new Vector3(-2,6.5f,0), 8.0f);
		UIController.SetFishingUI(true, false);
		// Fishing BGM only starts when the boat in use is not broken. SE are stopped once the old
		// BGM has faded out.
		if(FisheryManager.IsBrokenUsingBoat() == false)
		{
			EL_Singleton<SoundManager>.GetInstance().FadeoutBGM(0.5f, ()=>{
				EL_Singleton<SoundManager>.GetInstance().StopAllSE();
				
				EL_Singleton<SoundManager>.GetInstance().FadeinBGM(1.0f, BGMClips.BGM_Fishing_DL);
			} );
		}

		// The materials are retained only when the dialog opens, matching the one release in CloseUI.
		if(!gameObject.activeSelf)
		{
			_LoadTexture();
		}
		gameObject.SetActive(true);

		// 情報ダイアログを非表示に
		Transform info = sInstance.transform.FindChild("Info");

		Transform btmColumn = sInstance.transform.FindChild("Count");

		// A reset collapses the Info panel and the Count column to zero scale and clears the
		// selection. It also reopens the count popup above the boat in use, at the boat's own
		// m_PopupOffset, when a boat exists.
		if( resetUIStyle )
		{
			info.localScale = new Vector3(0,0,1);
			
			m_SelectingButton = null;
			m_SelectingRoute = null;

			// btmColumnを非表示に
			btmColumn.localScale = new Vector3(0,0,1);

			var boat = FisheryController.sInstance.GetUsingBoatObject();
			if(boat != null)
			{
				var boatScript = boat.GetComponent<FisheryBoat>();
				transform.FindChild("Count").GetComponent<FisheryBoatCountPopUp>().Open(FisheryController.sInstance.GetUsingBoatObject().transform.position + boatScript.m_PopupOffset);

			}
		}


		
		Transform buttonFrame = sInstance.transform.FindChild("Menu");

		// フロントページのボタン初期化
		buttonFrame.FindChild("DegPage").gameObject.SetActive(m_Page > 0);
		buttonFrame.FindChild("AddPage").gameObject.SetActive(false);

		int visibleButtonCount = 0;

		// Number of sorted routes to skip. For example, page 2 with 4 buttons skips the first 8.
		int buttonStartIndex = m_Page * m_AllButtonCount;

		{
			if(FisheryManager.IsBrokenUsingBoat() == false)
			{
				// 配置したルートボタンを表示
				foreach(var route in FisheryController.sInstance.m_RouteListIndexSorted)
				{
					if( buttonStartIndex > 0)
					{
						buttonStartIndex--;
						continue;
					}
					
					// Reached only when a full page is filled and at least one more route remains,
					// so AddPage appears only if there is something to page to.
					if(visibleButtonCount >= m_AllButtonCount)
					{
						buttonFrame.FindChild("AddPage").gameObject.SetActive(true);
						break;
					}
					
					ItemList name = GameController.GetItemNameByName( route.Key);
					
					// ボタンのアイコン
					Transform button = buttonFrame.FindChild("FrontPage/Button_" + visibleButtonCount);
					ItemIconSprite icon = button.FindChild("Item").GetComponent<ItemIconSprite>();
					icon.SetSprite( name );
					icon.SetColor(new Color32(255,255,255,255));
					// ボッツの表示
					Transform sparcer = button.Find("Batsu");
					if(sparcer != null)
					{
						sparcer.gameObject.SetActive(false);
					}
					Transform bg= button.FindChild("Bg");
					bg.gameObject.SetActive(false);
					
					// もしまだタップしていないならNew表示
					if(route.Value.hasTapped == true
					   || name == FisheryController.sInstance.m_UsingRoute)
					{
						button.FindChild("New").gameObject.SetActive(false);
					}
					else
					{
						button.FindChild("New").gameObject.SetActive(true);
					}


					// The boat name, use counter and boat icon do not depend on the route, so each
					// pass writes the same values. With no routes they are not written at all.
					string usingBoat = FisheryController.sInstance.m_UsingBoat.ToString();

					// ボート名を表示
					TextMeshHelper info_fee = info.Find("Name").GetComponent<TextMeshHelper>();
					info_fee.SetTextByKeyString(usingBoat, true);
					
					// 使用回数を表示
					TextMeshHelper btm_counter = btmColumn.Find("CounterFont").GetComponent<TextMeshHelper>();
					string counterValue = FisheryController.GetUsingBoatCount().ToString();
					// The use count is wrapped in a red color tag and inserted into the localized
					// counter format string.
					string text = string.Format(GameString.GetString("FISHINGROD_DIALOG_COUNTER", false, true), "<color='#ff0000'>" + counterValue + "</color>");
					btm_counter.SetText( text );
					
					ItemIconSprite btm_sprite = btmColumn.Find("Item").GetComponent<ItemIconSprite>();
					btm_sprite.SetSprite( FisheryController.sInstance.m_UsingBoat);
					
					// SetItem runs only on a reset. A redraw without a reset keeps each button's
					// assigned item.
					if ( resetUIStyle )
					{
						button.GetComponent<FacilityButtonExtend>().SetItem( name );
					}

					++visibleButtonCount;
				}
			}
			else
			{
				// For a broken boat, exactly one button, Button_0, shows the boat's _BROKEN image
				// with its Bg and Batsu visible. On a reset it is selected through
				// _TapRouteButton, which fills the repair info.
				visibleButtonCount = 1;
				{
					ItemList itemName = FisheryController.sInstance.m_UsingBoat;
					
					// ボタンのアイコン
					Transform button = buttonFrame.FindChild("FrontPage/Button_0");
					ItemIconSprite icon = button.FindChild("Item").GetComponent<ItemIconSprite>();
					icon.SetImage( itemName.ToString() + "_BROKEN");
					Transform bg= button.FindChild("Bg");
					bg.gameObject.SetActive(true);
					
					// New表示を消す
					button.FindChild("New").gameObject.SetActive(false);

					
					// 使用回数を表示
					TextMeshHelper btm_counter = btmColumn.Find("CounterFont").GetComponent<TextMeshHelper>();
					string counterValue = FisheryController.GetUsingBoatCount().ToString();
					string text = string.Format(GameString.GetString("FISHINGROD_DIALOG_COUNTER", false, true), "<color='#ff0000'>" + counterValue + "</color>");
					btm_counter.SetText( text );
					
					ItemIconSprite btm_sprite = btmColumn.Find("Item").GetComponent<ItemIconSprite>();
					btm_sprite.SetSprite( FisheryController.sInstance.m_UsingBoat);

					// ボッツの表示
					GameObject sparcer = button.Find("Batsu").gameObject;
					
					if( sparcer != null)
					{
						sparcer.SetActive(true);
					}
					
					if ( resetUIStyle )
					{
						button.GetComponent<FacilityButtonExtend>().SetItem( itemName );
						_TapRouteButton(button.GetComponent<FacilityButtonExtend>());
					}
				}
			}

		}

		// ボタンの配置調整と、余剰ボタンの削除
		if( resetUIStyle )
		{
			// Every slot is repositioned using the visible count and its index, with an extra 0.8
			// argument in broken mode. Slots at or beyond visibleButtonCount are hidden.
			for(int i = 0; i < m_AllButtonCount; i++ )
			{
				// ボタンの位置調整
				Transform button = buttonFrame.FindChild("FrontPage/Button_" + i);
				if( button != null)
				{
					if( FisheryManager.IsBrokenUsingBoat() == false )
					{
						button.GetComponent<FacilityButtonExtend>().SetDefaultPos(visibleButtonCount,
					                                                              i);
					}
					else
					{
						button.GetComponent<FacilityButtonExtend>().SetDefaultPos(visibleButtonCount,
					                                                              i, 0.8f);
					}
					// ボタンのオプションの場所も修正しよう
					SetButtonOptionPosition(button, visibleButtonCount);

					
					// ボタンが不要な場合は非表示
					button.gameObject.SetActive(i < visibleButtonCount);
				}
			}
		}
		// The menu open animation restarts from time 0 on a reset whenever the root scale is not
		// (1,1,1).
		if(resetUIStyle && transform.localScale != new Vector3(1,1,1))
		{
			transform.FindChild("Menu").GetComponent<Animation>()["OpenDialog"].time = 0;
			transform.FindChild("Menu").GetComponent<Animation>().Play("OpenDialog");
		}
		// Sends the tutorial hook that matches the mode: normal fishing or broken-boat repair.
		if(FisheryManager.IsBrokenUsingBoat() == false)
		{
			if(TutorialController.IsTutorialEnd("LetsFishery") == false)
			{
				Tutorial_LetsFishery.OnTapFisheryBoat();
			}
		}else
		{
			if(!TutorialController.IsTutorialEnd("RepairFishery"))
			{
				Tutorial_RepairFishery.OnTapBrokenBoat();
			}
		}
	}

	void SetButtonOptionPosition(Transform button, int count)
	{

		// Badge offsets depend on the visible button count: 0–1 uses the large offsets, 2–3 the
		// medium ones, and 4 or more the small ones. For example, a count of 3 puts New at
		// (50,-60,-2) and Batsu at (-50,80,-2).
		button.FindChild("New").localPosition = (count >= 2 ? (
			count >= 4 ? new Vector3(30, -40, -2):				// 小さいボタンの場合
			new Vector3(50, -60, -2)):							// 中くらい
			new Vector3(60, -70, -2));							// 大きい
		button.FindChild("Batsu").localPosition = (count >= 2 ? (
			count >= 4 ? new Vector3(-40, 60, -2):				// 小さいボタンの場合
			new Vector3(-50, 80, -2)):							// 中くらい
			new Vector3(-60, 90, -2) );							// 大きい
	}

	void _TapRouteButton(FacilityButtonExtend button)
	{
		if(FisheryManager.IsBrokenUsingBoat() == false)
		{
			// The route is looked up by the item's name string, so the button's item must be a key
			// of m_RouteList.
			FisheryController.sInstance.m_RouteList[button.GetItem().ToString()].hasTapped = true;
			
			// マークを下げる
			button.transform.FindChild("New").gameObject.SetActive(false);
			
			// Three cases. With nothing selected, the button is selected. The same button again
			// toggles it off and clears the selection. A different button is selected and the old
			// one is unselected.
			if(m_SelectingButton == null)
			{
				button.ButtonSelect();
				
				m_SelectingButton = button;
				m_SelectingRoute = FisheryController.sInstance.m_RouteList[button.GetItem().ToString()];
			}
			else if(m_SelectingButton == button)
			{
				// 二度押しはやめようよ
				button.ButtonUnSelect();
				m_SelectingButton = null;
				m_SelectingRoute = null;
			}else{
				button.ButtonSelect();
				m_SelectingButton.ButtonUnSelect();
				
				m_SelectingButton = button;
				m_SelectingRoute = FisheryController.sInstance.m_RouteList[button.GetItem().ToString()];
			}
		}
		else // ボートが壊れている場合
		{
			// In broken mode, tapping the selected button again keeps it selected instead of
			// toggling it off, and m_SelectingRoute is left unchanged.
			if(m_SelectingButton == null)
			{
				button.ButtonSelect();
				
				m_SelectingButton = button;
			}
			else if(m_SelectingButton == button)
			{
				// 選択することは選択することに設定
				button.ButtonSelect();
				
				m_SelectingButton = button;
			}else{
				button.ButtonSelect();
				m_SelectingButton.ButtonUnSelect();
				
				m_SelectingButton = button;
			}
		}
		// Refreshes the Info panel for the new selection, or closes it when the selection was
		// cleared.
		SetInfoDialog();
	}

	void _TapStartButton()
	{
		// Needs a selected button. Fishing starts only if the route's NeedPeople is at most the
		// free cat count; otherwise the cat-empty dialog opens and the popup stays open.
		if(FisheryController.sInstance.GetRouteParamByRouteName(m_SelectingButton.GetItem()).NeedPeople
		   <= PlayerController.GetFreeCatCount())
		{
			FisheryManager.sInstance.StartFishing( m_SelectingButton.GetItem() );
			StartCoroutine(WaitCloseUI());
		}
		else
		{
			UIController.OpenCatEmptyDialog();
		}
	}
	void _TapRepairButton()
	{
		// The repair starts immediately, and the popup closes after the same 0.5 second delay used
		// for fishing.
		FisheryManager.StartRepairBoat();
		StartCoroutine(WaitCloseUI());
		if(!TutorialController.IsTutorialEnd("RepairFishery"))
		{
			Tutorial_RepairFishery.OnTapBrokenBoat();
		}
	}


	void SetInfoDialog()
	{
		Transform info = sInstance.transform.FindChild("Info");
		
		// The panel counts as closed when its scale is within 0.1 of (0,0,1), the scale SetDialog
		// sets on a reset.
		bool isClosed = Vector3.Distance(info.localScale, new Vector3(0,0,1) ) < 0.1f;
		
		if(FisheryManager.IsBrokenUsingBoat() == false)
		{
			// ルートが選択されている場合
			if( m_SelectingButton != null )
			{
				// ルートパラメータを取得
				string routeName = GetSelectedRoute().ToString();
				ItemList name = m_SelectingButton.GetItem();
				FisheryRouteParam.Param param = FisheryController.sInstance.GetRouteParamByRouteName( name );
				
				// パラメータをセット
				TextMeshHelper routeNameText = info.Find("Name").GetComponent<TextMeshHelper>();
				routeNameText.SetTextByKeyString( name.ToString(), true);
				
				// ルートの説明を表示
				Transform locationAccount = info.Find("AccountText");
				locationAccount.gameObject.SetActive(true);
				TextMeshHelper locationAccountText = info.Find("AccountText").GetComponent<TextMeshHelper>();
				locationAccountText.SetTextByKeyString( name.ToString() + "_TIPS", true);
				
				// 必要な人数を表示する場所
				Transform people = info.Find("People");
				people.gameObject.SetActive(true);
				TextMeshHelper peopleCounter = info.Find("People/CounterFont").GetComponent<TextMeshHelper>();
				peopleCounter.gameObject.SetActive(true);
				
				// The required people count is shown after a leading "…".
				peopleCounter.SetText("…" + param.NeedPeople);
				
				
				
				// ルートの時間を表示
				SetTimer( m_SelectingButton.GetItem() );

				// 必要な資材を非表示に
				Transform materials = info.FindChild("Materials");
				materials.gameObject.SetActive(false);
				
				// もしダイアログが閉じていたら、開く
				if( isClosed )
				{
					// The open animation plays only if the panel is closed and the animation is
					// not already running. The else branch does the same for closing.
					if(!info.GetComponent<Animation>().IsPlaying("OpenDialog"))
					{
						info.GetComponent<Animation>().Play("OpenDialog");
					}
				}
			}
			else // ルートが選択されていないのなら
			{
				if(!isClosed)
				{
					if(!info.GetComponent<Animation>().IsPlaying("CloseDialog"))
					{
						info.GetComponent<Animation>().Play("CloseDialog");
					}
				}
			}
			
			// 渡航開始ボタンを表示
			Transform startButton = info.FindChild("StartButton");
			// Normal mode shows Start and hides Repair; broken mode below swaps them.
			startButton.gameObject.SetActive(true);
			// 修理開始ボタンを修正
			Transform repairButton = info.FindChild("RepairButton");
			repairButton.gameObject.SetActive(false);

			if(TutorialController.IsTutorialEnd("LetsFishery") == false)
			{
				Tutorial_LetsFishery.OnTapFisheryRoute();

			}
		}
		else // 修理するには、まず 現在使用中の釣り小屋の修理ダイアログを開く。
		{
			if(m_SelectingButton != null)
			{
				// 名前
				string routeName = m_SelectingButton.GetItem().ToString();
				ItemList name = m_SelectingButton.GetItem();
				TextMeshHelper routeNameText = info.Find("Name").GetComponent<TextMeshHelper>();
				routeNameText.SetTextByKeyString( routeName, true );
				
				Transform locationAccount = info.Find("AccountText");
				locationAccount.gameObject.SetActive(false);
				Transform people = info.Find("People");
				people.gameObject.SetActive(false);

				// boatのパラメータを取得
				FisheryBoatParam.Param boatParam = FisheryController.sInstance.GetUsingBoatParamByName();
				
				string repairTime = UIUtility.ConvertTime( boatParam.RepairTime , true);
				TextMeshHelper timeCounter = info.FindChild("Time/CounterFont").GetComponent<TextMeshHelper>();
				timeCounter.SetText(repairTime);
				
				ItemList materialId = ItemList.NONE;
				
				// 材料
				Transform materials = info.FindChild("Materials");
				materials.gameObject.SetActive(true);
				
				// 材料0
				materialId = GameController.GetItemParam( boatParam.Name ).Material_0;
				if( materialId != ItemList.NONE)
				{
					materials.FindChild("Material_0").gameObject.SetActive(true);
					
					ItemIconSprite icon = materials.FindChild("Material_0/Item").GetComponent<ItemIconSprite>();
					icon.SetSprite( materialId );
					icon.SetColor(new Color32(255,255,255,255));
					
					TextMeshHelper count = materials.FindChild("Material_0/Count").GetComponent<TextMeshHelper>();
					
					count.SetText( GameController.GetItemParam( boatParam.Name ).MaterialCount_0.ToString() );
				}
				else
				{
					materials.FindChild("Material_0").gameObject.SetActive(false);
				}
				
				// 材料1
				materialId = GameController.GetItemParam( boatParam.Name ).Material_1;
				if( materialId != ItemList.NONE)
				{
					materials.FindChild("Material_1").gameObject.SetActive(true);
					
					ItemIconSprite icon = materials.FindChild("Material_1/Item").GetComponent<ItemIconSprite>();
					icon.SetSprite( materialId );
					icon.SetColor(new Color32(255,255,255,255));
					
					TextMeshHelper count = materials.FindChild("Material_1/Count").GetComponent<TextMeshHelper>();
					
					count.SetText( GameController.GetItemParam( boatParam.Name ).MaterialCount_1.ToString() );
				}
				else
				{
					materials.FindChild("Material_1").gameObject.SetActive(false);
				}
				
				// 材料2
				materialId = GameController.GetItemParam( boatParam.Name ).Material_2;
				if( materialId != ItemList.NONE)
				{
					materials.FindChild("Material_2").gameObject.SetActive(true);
					
					ItemIconSprite icon = materials.FindChild("Material_2/Item").GetComponent<ItemIconSprite>();
					icon.SetSprite( materialId );
					icon.SetColor(new Color32(255,255,255,255));
					
					TextMeshHelper count = materials.FindChild("Material_2/Count").GetComponent<TextMeshHelper>();
					
					count.SetText( GameController.GetItemParam( boatParam.Name ).MaterialCount_2.ToString() );
				}
				else
				{
					materials.FindChild("Material_2").gameObject.SetActive(false);
				}
				
				// 渡航開始ボタンを修正
				Transform startButton = info.FindChild("StartButton");
				startButton.gameObject.SetActive(false);
				// 修理開始ボタンを修正
				Transform repairButton = info.FindChild("RepairButton");
				repairButton.gameObject.SetActive(true);
				
				// もしダイアログが閉じていたら、開く
				if( isClosed )
				{
					if(!info.GetComponent<Animation>().IsPlaying("OpenDialog"))
					{
						info.GetComponent<Animation>().Play("OpenDialog");
					}
				}
			}
			else
			{
				if(!isClosed)
				{
					if(!info.GetComponent<Animation>().IsPlaying("CloseDialog"))
					{
						info.GetComponent<Animation>().Play("CloseDialog");
					}
				}
			}
		}
	}
	/// <summary>
	/// Fills the Time counter with the given route's FisheryTime, formatted by
	/// UIUtility.ConvertTime.
	/// </summary>
	void SetTimer(ItemList item)
	{
		Transform info = sInstance.transform.FindChild("Info");
		
		// ルートパラメータを取得
		FisheryRouteParam.Param param = FisheryController.sInstance.GetRouteParamByRouteName( item );

		// 渡航時間をセット
		string fisheryTime = UIUtility.ConvertTime( param.FisheryTime , true);
		TextMeshHelper timeCounter = info.FindChild("Time/CounterFont").GetComponent<TextMeshHelper>();
		timeCounter.SetText(fisheryTime);
	}

	/// <summary>
	/// Dereferences m_SelectingButton, so it is only valid while a button is selected; Update and
	/// SetInfoDialog check this first.
	/// </summary>
	public ItemList GetSelectedRoute(){return m_SelectingButton.GetItem();}

	// 釣り場の画面で使われているテクスチャ
	protected void _LoadTexture()
	{
		foreach(var material in m_usedMaterial)
		{
			// Each retain here is matched by one release in _UnloadTexture, called from CloseUI.
			TextureManager.Retain(material);
		}
	}
	protected void _UnloadTexture()
	{
		foreach(var material in m_usedMaterial)
		{
			TextureManager.Release(material);
		}
	}
}
