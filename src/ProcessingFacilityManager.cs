/*
 * Runs one production facility on the island: its build timer and cover, a queue of goods being
 * made, the finished goods waiting to be tapped, and a worker who walks or jumps between two
 * points. StartSet restores one of three states after load: building, cooking or idle. Update then
 * advances both timers from stored start times with GameController.GetDiffTime, so time passed
 * while the game was closed still counts. SetItem spends materials and appends to m_WaitItemList
 * and m_WaitTimeList, which stay index-aligned. ItemCountDown moves each finished head into
 * m_CompletionItemList, capped at nine to match the nine icon slots. OnTap chooses between
 * opening, the build meter, the menu and collecting, by state.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProcessingFacilityManager : MonoBehaviour {
	public exSprite			m_ThisSprite;
	public	int				m_ProcessingFacilityId;
	public ItemList			m_ProcessingFacilityItemList;
	/// <summary>
	/// Both are set to the time elapsed since m_CookingStartTime on every ItemCountDown.
	/// m_DeltaTime is zeroed when the head item finishes.
	/// </summary>
	public float			m_DeltaTime;
	public float			m_FixedTime;
	/// <summary>
	/// Duration of the item at the head of the queue, copied from m_WaitTimeList[0]. Its unit is
	/// seconds, because ItemCountDown multiplies it by 10,000,000 ticks to move the start time.
	/// </summary>
	public float			m_WaitTime = 0;
	private bool			m_CountDownStartFlag;
	/// <summary>
	/// Set by a ruby skip so that the next ItemCountDown finishes the head item at once.
	/// m_ShortTimeAllFlag keeps it set for every item left in the queue.
	/// </summary>
	private bool			m_ShortTimeFlag;
	private bool			m_ShortTimeAllFlag;
	private int				m_CompletionItemCount;
	public GameObject		m_GetItem;
    public string m_SpriteName;

	/// <summary>
	/// SetWorking activates these and deactivates m_WorkNonActiveObjects. StopWorking does the
	/// reverse, so the two lists swap the facility between its working look and its idle look.
	/// </summary>
	public List<GameObject>	m_WorkObjects = new List<GameObject>();
	public List<GameObject>	m_WorkNonActiveObjects = new List<GameObject>();
	/// <summary>
	/// The worker, either from CatController.ResumeFacility or passed in to PlayWalkAnimation.
	/// FinishGoBack calls EndFacilityWorking on it when the walk back ends.
	/// </summary>
	private Character		m_WaitingChara = null;

	/// <summary>
	/// There are three build states. m_BuildingFlag is true while the timer runs.
	/// m_BuildingCompletionFlag is true after the timer ends and until the player taps to open.
	/// Both are false once the facility is open.
	/// </summary>
	private bool			m_BuildingFlag		  = false;
	private bool			m_BuildingCompletionFlag  = false;

	public float			m_BuildingFixedTime	  = 0;
	public float			m_BuildingDeltaTime	  = 0;
	public float			m_BuildingTime		  = 0;
	/// <summary>
	/// Ticks from GameController.GetNowTime. A nonzero value in StartSet means a build was in
	/// progress, and OnTapCompletionFacility clears it back to 0.
	/// </summary>
	public long				m_BuildingStartTime	  = 0;
	public GameObject		m_BuildingCover		  = null;

	[System.NonSerialized]
	public BuildingCoverAnimationManager m_BuildingCoverAnimationManager = null;

	
	
	/// <summary>
	/// Filled by SetAnimationObjectsDefoultPosition with one local position per entry of
	/// m_AnimationObjects, in the same order.
	/// </summary>
	private Vector3[] m_AnimationObjectsDefoultPosition;

	// アニメーション
	public exSpriteAnimation m_BaseAnimation  = null;
	public exSpriteAnimation m_BaseAnimation2 = null;
	public List<Animation> m_AnimationObjects = new List<Animation>();
	// 作業展開位置
	public Vector3 m_NewWorkPoint = Vector3.zero;


	/// <summary>
	/// Icon slot i shows m_CompletionItemList[i]. The nine slots must all be assigned, because
	/// Update, SetCompletionItemIcon and GetCompletionItemCount read every slot without a null
	/// check.
	/// </summary>
	public exSprite[]				m_CompletionItem		= new exSprite[9];
	public List<ItemList>			m_ItemMenuList			= new List<ItemList>();
	public List<float>				m_WaitTimeList			= new List<float>();
	public List<ItemList>			m_WaitItemList			= new List<ItemList>();
	public List<ItemList>			m_CompletionItemList	= new List<ItemList>();
	/// <summary>
	/// Each tap that collects a good turns on the first inactive star.
	/// </summary>
	public GameObject[]				m_ExpStarList			= new GameObject[9];
	/// <summary>
	/// Start of the head item's production, in ticks. FinishWorkingCat resets it to 0, and StartSet
	/// treats 0 as nothing cooking.
	/// </summary>
	public long						m_CookingStartTime	  = 0;

	public Vector3[] ExtendGoPath;
	/// <summary>
	/// Queue spots, given as offsets from the facility. WaitLineUse is a parallel array that marks
	/// which spot is taken; Awake allocates it to the same length.
	/// </summary>
	public Vector3[] WaitLinePos;
	public bool[] WaitLineUse;


	/// <summary>
	/// The worker travels from m_RunStartPoint to m_RunFinishPoint to work and back the other way.
	/// m_WorkPoint plus m_NewWorkPoint is where the jump back starts.
	/// </summary>
	public Transform 	m_RunStartPoint;
	public Transform 	m_RunFinishPoint;
	public Transform 	m_WorkPoint;
	private GameObject	m_WorkSpriteChara;

	/// <summary>
	/// Distance per second covered by Update while running or walking back.
	/// </summary>
	private float 		m_Speed					= 4.0f;
	private bool  		m_GoRunFlag				= false;
	private bool  		m_GoJumpFlag			= false;
	private bool  		m_BackRunFlag			= false;
	private bool  		m_BackJumpFlag			= false;
	private bool		m_WalkFalg				= false;
	/// <summary>
	/// m_FromPosition moves by one step each frame. m_MoveNormalized is the unit direction once
	/// PlayWalkAnimation or FinishWorkingCat divides it by its length. m_Remain is the distance
	/// still to go.
	/// </summary>
	private Vector3 	m_FromPosition;
	private Vector3 	m_MoveNormalized;
	private float 		m_Remain;
	public float		m_JumpVecter			= 1.0f;
	public float  		m_jumpSpeed				= 7.2f;

	/// <summary>
	/// True when the path points downward (negative y), so the front-facing run and walk variants
	/// are chosen.
	/// </summary>
	private bool		m_FrontFlag = false;
	
	private exSprite m_BuildingIcon = null;


    public bool m_jump;
	public Character.DIRECTION m_jumpDirection;
	public Character.DIRECTION m_workingDirection;

	public CharaAnime[] m_workAnimes;

    /// <summary>
    /// The sprite's own offset, captured once before the build cover replaces it with (0, 2).
    /// m_PrevFlag stops later captures, so the cover's offset is never stored by mistake.
    /// </summary>
    private Vector2 m_PrevOffset = Vector2.zero;
	public bool m_OpenDoor;
	private bool m_PrevFlag;
	
	/// <summary>
	/// ObjectManager looked up lazily in Update and then reused.
	/// </summary>
	private ObjectManager m_ChacheObj;
	/// <summary>
	/// Set when the cover's collider sprite finishes loading. Update uses it once to show a sprite
	/// that has noRendererEnabled.
	/// </summary>
	private bool m_CoverFlag;

	public bool CanStorage{
		get{
			// Storage is allowed only when the facility is fully idle: nothing cooking, no build
			// running, no uncollected goods and no opening tap pending.
			return !IsBaking && !IsBuilding && !HasCompletedItem && !m_BuildingCompletionFlag;
		}
	}
	public bool IsBuilding // 建設中
	{
		get{
			return m_BuildingFlag;
		}
	}
	public bool IsOpening //　開店中
	{
		get{
			// True both when idle and when cooking. False during a build and while the finished
			// building waits for its opening tap.
			return !m_BuildingFlag && !m_BuildingCompletionFlag;
		}
	}
	public bool IsBaking{ // 調理中
		get{
			return m_WaitItemList.Count > 0;
		}
	}

	public bool IsBakingItem( ItemList target )
	{
		return m_WaitItemList.Contains( target );
	}

	public bool HasCompletedItem{
		get{
			return m_CompletionItemList.Count > 0;
		}
	}

	public bool IsOpeningDoor{
		get{
			return m_OpenDoor;
		}
	}
	
	public int FacilityItemListId
	{
		get
		{
			// A new lookup is built on every read, so callers in a loop may want to keep the
			// value.
			GetFacilityInfoInFacilityId info = new GetFacilityInfoInFacilityId( m_ProcessingFacilityId );
			return (int)info.GetItemList();
		}
	}
	
	
	// 作業開始点　反転対応
	public Vector3 GoCatTarget{
		get{
			return _TurnPosition(m_RunStartPoint);
		}
	}
	
	// 反転対応
	private Vector3 _TurnPosition(Transform trans){
		// With no transform the position is zero.
		if(trans==null){
			return Vector3.zero;
		}
		var newPos = trans.localPosition;
		// A facility mirrored by a negative x scale gets its local x negated, so (2, 1, 0) becomes
		// (-2, 1, 0).
		if(this.transform.localScale.x<0){
			// 反転していたら反転後に修正
			newPos = Vector3.Scale(newPos, new Vector3(-1, 1, 1));
		}
		return newPos;
	}

	// Use this for initialization
	private void Awake()
	{
		// The facility id is cast to FACILITY_ID, and that enum name is looked up as an ItemList
		// name. The two enums must share names for the lookup to find the facility's item.
		FACILITY_ID fID = ( FACILITY_ID )m_ProcessingFacilityId;

		m_ProcessingFacilityItemList = GameController.GetItemNameByName( fID.ToString() );

		// WaitLineUse is rebuilt only when spots exist. Otherwise it is left as it was, and
		// GetBlankWaitLine and the other queue methods read its Length.
		if( WaitLinePos != null && WaitLinePos.Length > 0 ){
			WaitLineUse = new bool[ WaitLinePos.Length ];

			for( int i = 0; i < WaitLineUse.Length; ++i ){
				WaitLineUse[ i ] = false;
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		if(m_BuildingCover != null)
		{
			// The same child path is used again by SetBuildingCover.
			Transform iconTrans = m_BuildingCover.transform.FindChild("CoverLeft/Panel/BuildingIcon");
			if(iconTrans != null)
			{
				m_BuildingIcon = iconTrans.GetComponent<exSprite>();
			}

			// A manager assigned elsewhere is kept. Otherwise it is taken from the cover object.
			if(m_BuildingCoverAnimationManager == null)
			{
				m_BuildingCoverAnimationManager = m_BuildingCover.GetComponent<BuildingCoverAnimationManager>();
			}
		}
	}

	public void StartSet()
	{
        // Captures the real sprite offset before the build cover overwrites it.
        if (m_ThisSprite != null && m_PrevFlag == false)
        {
            m_PrevOffset = m_ThisSprite.offset;
            m_PrevFlag = true;
        }

		// Building branch. A nonzero start time means the build is running, and the completion
		// flag means it is finished and waiting for its opening tap.
		if( m_BuildingStartTime != 0 || GetBuildingCompletionFlag() )
		{
			// PurchaseSet hides every child except CompletionItems and BuildingCover.
			PurchaseSet();

			ItemListParam param = GameController.sInstance.m_ItemList;
			ItemList itemName = ItemList.NONE;
            // Finds the ItemList entry whose name equals this GameObject's name; the last match
            // wins. If no entry matches, itemName stays ItemList.NONE.
            for (int i = 0; i < param.Param.Length; i++)
            {
                if (param.Param[i].ObjectName.ToString() == this.name)
                {
                    itemName = param.Param[i].ObjectName;
                }
            }
            m_BuildingTime = param.Param[(int)itemName].WaitTime;
            m_BuildingFlag = true;

            SetBuildingCover(true);

			// Only an unfinished build brings its worker back.
			if( !GetBuildingCompletionFlag() )
			{
				CatController.ResumeBuild( this.gameObject );
			}



			// On a friend's island Update returns before any timer runs, so the build is checked
			// here once, on load.
			if (FriendIslandController.In())
			{
				m_BuildingDeltaTime = GameController.GetDiffTime(m_BuildingStartTime);
				m_BuildingFixedTime = GameController.GetDiffTime(m_BuildingStartTime);

				// A negative elapsed time, from a clock set backward, restarts the build from now.
				if (m_BuildingDeltaTime < 0)
				{
					m_BuildingStartTime = GameController.GetNowTime();
				}

				if (m_BuildingDeltaTime >= m_BuildingTime)
				{
					BuildingCompletion();
				}
			}
		}
		else if(m_CookingStartTime!=0 && m_WaitItemList.Count>0)
		{
			// Facilities that count as second-island are registered with FacilityBuildController
			// here and in the idle branch.
			if ( FacilityUtil.IsSecondIslandFacility( m_ProcessingFacilityItemList ) )
			{
				FacilityBuildController.sInstance.Add( m_ProcessingFacilityItemList );
			}

			// Reactivates all children, which PurchaseSet may have hidden.
			for( int i = 0; i < transform.childCount; ++i ){
				Transform tra = transform.GetChild( i );

				tra.gameObject.SetActive( true);
			}
			// The renderer stays off while the sprite reloads. Update turns it back on once the
			// load completes and the ObjectManager is ready.
			m_ThisSprite.GetComponent< Renderer >().enabled = false;
			m_ThisSprite.CancelLoad();
			SpriteUtility.SetSpriteFromName( m_ThisSprite, m_SpriteName, ItemMaterialType.Default );
			m_ThisSprite.LoadDynamicSprite(  DynamicAtlas.ResourceLoader.PRIORITY.THIRD );

			StopWorking();
			StopWorkingCat();

			ItemListParam param = GameController.sInstance.m_ItemList;
			m_WaitTimeList.Clear();
			// Rebuilds m_WaitTimeList from m_WaitItemList so the two lists stay aligned.
			// NewWaitTime is used when the item's NewFacilityId is this facility.
			for( int i = 0; i < m_WaitItemList.Count; i++ )
			{
				if(param.Param[(int)GetWaitItemList()[i]].NewFacilityId==m_ProcessingFacilityId){
					m_WaitTimeList.Add(param.Param[(int)GetWaitItemList()[i]].NewWaitTime); // 新調理機用の製造時間
				}else{
					m_WaitTimeList.Add(param.Param[(int)GetWaitItemList()[i]].WaitTime);
				}
			}
			// Elapsed time is measured from the kept start time. If more time than this has
			// passed, the next ItemCountDown finishes the head item straight away.
			m_WaitTime = m_WaitTimeList[0]; 

			m_CountDownStartFlag = true;
			SetBuildingCover( false, false );

			Character chara = CatController.ResumeFacility( gameObject );
			
			m_WaitingChara = chara;
			
			// Passing false only clears the run flag. The worker is resumed already placed,
			// without replaying StartWorking.
			StopRunAnimation( false );
			
		}
		else
		{
			// Idle branch: the facility is open and nothing is cooking.
			if ( FacilityUtil.IsSecondIslandFacility( m_ProcessingFacilityItemList ) )
			{
				FacilityBuildController.sInstance.Add( m_ProcessingFacilityItemList );
			}

			for( int i = 0; i < transform.childCount; ++i ){
				Transform tra = transform.GetChild( i );

				tra.gameObject.SetActive( true);
			}
			m_ThisSprite.GetComponent< Renderer >().enabled = false;
			m_ThisSprite.CancelLoad();
			SpriteUtility.SetSpriteFromName( m_ThisSprite, m_SpriteName, ItemMaterialType.Default );
			m_ThisSprite.LoadDynamicSprite(  DynamicAtlas.ResourceLoader.PRIORITY.THIRD );

			StopWorking();
			StopWorkingCat();
			SetBuildingCover( false, false );
		}
		// The goods made before the restart show again, waiting for their tap.
		SetCompletionItemIcon();
	}
	
	/// <summary>
	/// Each frame this handles the facility sprite's visibility and the completion icons. Then,
	/// except on a friend's island, it ticks the cooking and build timers and moves the worker.
	/// </summary>
	void Update()
	{
		if( m_ThisSprite != null ){
			if( m_ChacheObj == null ){
				m_ChacheObj = GetComponent< ObjectManager >();
			}
			// Visibility is only decided once the sprite has finished loading.
			if( m_ChacheObj != null && m_ThisSprite.IsLoadComplete() ){
				Renderer load_renderer = m_ThisSprite.GetComponent< Renderer >();

				// When the build cover's collider texture has been blitted, the mesh collider
				// turns convex and the sprite is shown.
				if( DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete( m_ThisSprite ) == true ){
					if( m_ThisSprite.GetNowTextureName() == "BuildingCoverCollider" ){
						MeshCollider mc = m_ThisSprite.GetComponent< MeshCollider >();

						if( mc != null ){
							mc.convex = true;
							load_renderer.enabled = true;
							m_CoverFlag = true;
						}
					}
				}

				// While the renderer is off, a normal sprite waits for ObjectManager.IsReady. A
				// noRendererEnabled sprite is shown only once, after the cover flag was set, and
				// otherwise stays hidden.
				if( load_renderer.enabled == false ){
					if( !m_ThisSprite.noRendererEnabled ){
						load_renderer.enabled = false;

						if( m_ChacheObj.IsReady() == true ){
							load_renderer.enabled = true;
						}
					}else if( m_CoverFlag == true ){
						load_renderer.enabled = true;
						m_CoverFlag = false;
					}else{
						load_renderer.enabled = false;
					}
				}
			}
		}


		// The SpriteChara child is hidden again on every frame.
		DisableWorkSpriteChara();

		// Inactive or disabled slots are skipped. An active icon stays hidden until its load
		// completes and its blit is reported.
		for( int i = 0; i < m_CompletionItem.Length; ++i ){
			exSprite sprite = m_CompletionItem[ i ];
			if( sprite.enabled == false || !sprite.gameObject.activeInHierarchy ){
				continue;
			}

			if( sprite.IsLoadComplete() == true ){
				if( sprite.GetComponent< Renderer >().enabled == false &&
				    DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete( sprite ) == true )
				{
					sprite.GetComponent< Renderer >().enabled = true;
				}
			}else{
				sprite.GetComponent< Renderer >().enabled = false;
			}
		}
		
		// Friend's islands show the facility but never run its timers or move its worker.
		if(FriendIslandController.In()){
			return;
		}
		if( m_CountDownStartFlag == true){
			ItemCountDown();
		}
		if( IsBuilding ){
			BuildingCountDown();
		}
		
		if(m_GoRunFlag == true)
		{
			if(m_FrontFlag == true)
			{
				LoopRunFrontAnimation();
			}
			else
			{
				LoopRunBackAnimation();
			}
			// Each step is the smaller of the remaining distance and speed × frame time. At speed
			// 4 and 0.02 s the step is 0.08; with 0.05 left, the step is 0.05.
			float deltaTime = Time.deltaTime;
			float d = Mathf.Min( m_Remain, m_Speed * deltaTime );
			m_FromPosition += m_MoveNormalized * d;

			// On arrival, if goods are still queued, the run stops and work starts. If the queue
			// emptied on the way, the worker turns back at once.
			if( m_Remain <= 0 )
			{
				if(IsBaking)
				{
					StopRunAnimation();
				}
				else
				{
					FinishWorkingCat();
					m_GoRunFlag = false;
				}
			}

			// The subtraction comes after the arrival check, so arrival is handled on the frame
			// after m_Remain reaches zero.
			m_Remain -= d;
		}
		
		if( m_BackRunFlag == true )
		{
			if(m_FrontFlag == true)
			{
				LoopWalkAnimation();
			}
			else
			{
				LoopBackWalkAnimation();
			}
			float deltaTime = Time.deltaTime;
			float d = Mathf.Min( m_Remain, m_Speed * deltaTime );
			m_FromPosition += m_MoveNormalized * d;
			
			if( m_Remain <= 0 )
			{
				// If nothing is queued the worker's turn ends. If goods were queued during the
				// walk back, the worker heads out to work again.
				if(!IsBaking)
				{
					FinishGoBack();
				}else{
					PlayWalkAnimation(m_WaitingChara);
					m_BackRunFlag = false;
				}
			}
			
			m_Remain -= d;
		}
	}
	

	public void OnTap()
	{
		// Checks run in priority order: opening a finished building, then the build meter, then
		// the menu when no icon is shown, then collecting the first finished good.
		if(GetBuildingCompletionFlag())
		{
			OnTapCompletionFacility();
		}
		else if(IsBuilding)
		{
			OpenGrowMeter();
		}
		else if(GetCompletionItemCount() == 0)
		{
			ShowFacilityDialog();
		}
		else
		{
			OnTapCompletionItem();
		}
	}
	
	// The build's meter, whose button ends the build for rubies.
	private void OpenGrowMeter()
	{
		// Without a meter instance the tap does nothing.
		GrowMeter meter = GrowMeter.sInstance;
		if(meter == null)
		{
			return;
		}
		meter.ResetManager();
		meter.Facility = this;
		meter.transform.position = transform.position;
		meter.CountFlag = true;
		meter.gameObject.SetActive(true);
	}
	
	void ShowFacilityDialog()
	{
		// The menu is rebuilt each time the dialog opens, so newly unlocked or replaced goods are
		// picked up.
		SetItemMenu();
		UIController.SetFacility(this);
		
		//チュートリアルでの強制ポップアップ表示-----------------------------------------
		
		if(!PrefsAccessor.GetMovePancakeFinish()){	//パンケーキショップが建設されていない場合
			var item = new GetFacilityInfoInItemList(ItemList.PANCAKESHOP);
			if(m_ProcessingFacilityId == item.GetFacilityId()){	//今開いているショップがパンケーキショップの場合
				TutorialController.SpeechCallBack callback = delegate(GameObject obj) {
					Destroy(obj);
				};
				TutorialController.sInstance.SetSpeech(TutorialController.sInstance.m_SpeechCat,callback,"SPEECH23",0.0f,"PANCAKE","PANCAKESHOP");
				PrefsAccessor.SetMovePancakeFinish(true);
			}
		}
		
		if(!PrefsAccessor.GetMoveBreadFinish()){	//食パン屋が未建設だった場合
			var item = new GetFacilityInfoInItemList(ItemList.BREADFACTORY);
			if(m_ProcessingFacilityId == item.GetFacilityId()){	//今開いているショップが食パン屋だった場合
				TutorialController.SpeechCallBack callback = delegate(GameObject obj) {
					Destroy(obj);
				};
				TutorialController.sInstance.SetSpeech(TutorialController.sInstance.m_SpeechCat,callback,"SPEECH24",0.0f,"BREAD","ANKOBREAD","BREADFACTORY");
				PrefsAccessor.SetMoveBreadFinish(true);
			}
		}
		
		if(!PrefsAccessor.GetMoveSandwichFinish()){	//サンドイッチ屋が未建設だった場合
			var item = new GetFacilityInfoInItemList(ItemList.SANDWICHFACTORY);
			if(m_ProcessingFacilityId == item.GetFacilityId()){	//今開いているショップがサンドイッチ屋だった場合
				TutorialController.SpeechCallBack callback = delegate(GameObject obj) {
					Destroy(obj);
				};
				TutorialController.sInstance.SetSpeech(TutorialController.sInstance.m_SpeechCat,callback,"SPEECH25",0.0f,"SANDWICHES","SANDWICHFACTORY");
				PrefsAccessor.SetMoveSandwichFinish(true);
			}
		}

		// The lost-bait step runs only until that tutorial is marked ended.
		if( !TutorialController.IsTutorialEnd( "FishingLostBait" ) ){
			var item = new GetFacilityInfoInItemList(ItemList.FISHBAITFACTORY);
			if( m_ProcessingFacilityId == item.GetFacilityId() ){
				Tutorial_FishingLostBait.OnTapBaitFactory();
			}
		}
		{
			// This bait-factory hook runs on every open of the bait factory, whatever the tutorial
			// state.
			var item = new GetFacilityInfoInItemList(ItemList.FISHBAITFACTORY);
			if( m_ProcessingFacilityId == item.GetFacilityId() ){
				Tutorial_FishingCreateBait.OnTapBaitFactory();
			}
		}

		if( !TutorialController.IsTutorialEnd( "LetsExplorer" ) )
		{
			if( Tutorial_LetsExplorer.IsOnCloseJewelryStudioUI() )
			{
				Tutorial_LetsExplorer.OnTapCreateScoop();
			}
		}
	}

	public bool IsBaitFactory() {
		var item = new GetFacilityInfoInItemList(ItemList.FISHBAITFACTORY);
		if( m_ProcessingFacilityId == item.GetFacilityId()) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the set of facility names the player already has open on the map, using GameObject
	/// names and skipping any still building or awaiting their opening tap. Facilities held in the
	/// player's box are added by name from TouchController.facilityNames.
	/// </summary>
	static HashSet<string> GetAlreadyFacilities() {
		// Facility名の文字列のセット
		HashSet<string> facilities = new HashSet<string>();

		foreach(var t in GameController.GetFacilityTransforms()) {
			ProcessingFacilityManager script = t.GetComponent<ProcessingFacilityManager>();

			if(script != null) {
				if(!script.IsBuilding && !script.GetBuildingCompletionFlag()) {
					facilities.Add(script.name);
				}
			}
		}

		foreach(var i in TouchController.facilityNames) {
			ItemList itemName = GameController.GetItemNameByName(i);

			if(PlayerController.InBox(itemName)) {
				facilities.Add(i);
			}
		}

		return facilities;
	}

	public void SetItemMenu()
	{
		HashSet<string> facilities = GetAlreadyFacilities();
		// Lists every non-NONE item whose FacilityId or NewFacilityId is this facility and whose
		// function is unlocked.
		m_ItemMenuList = new List<ItemList>();
		ItemListParam param = GameController.sInstance.m_ItemList;
		foreach( ItemList itemName in Enum.GetValues( typeof(ItemList) ) )
		{
			if(itemName == ItemList.NONE){ continue; }
			
			int itemFacilityId = param.Param[(int)itemName].FacilityId;
			int itemNewFacilityId= param.Param[(int)itemName].NewFacilityId;
			if(itemFacilityId == m_ProcessingFacilityId ||
			   itemNewFacilityId == m_ProcessingFacilityId){
				if(EL_Singleton<FunctionController>.GetInstance().IsFunctionUnlocked(param.Param[(int)itemName].FunctionType))
				{
					m_ItemMenuList.Add( itemName );

					// The item is made here but has a replacement facility. If that replacement is
					// already owned, the item leaves this menu. Example: FacilityId equals this id
					// and NewFacilityId is 9; if facility 9's name is in the set, the item is
					// removed.
					if(itemNewFacilityId != -1 && itemNewFacilityId != m_ProcessingFacilityId){
						GetFacilityInfoInFacilityId facilityNameOld = new GetFacilityInfoInFacilityId(itemNewFacilityId);
						// 代替が存在していたら、新たな機能を追加するので今ブロックは削除して別途追加する
						if(facilities.Contains(facilityNameOld.GetName()))
						{
							m_ItemMenuList.Remove( itemName );
						}
					}
				}
			}
		}
		// The sort decides the order of menu entries.
		m_ItemMenuList.Sort( new ItemMenuComparer() );
		// A flower good's flowers are drawn from those the player holds as the menu is shown.
		foreach( ItemList goods in m_ItemMenuList )
		{
			if( param.Param[ (int)goods ].AnyThingShopType == ShopType.FLOWER )
			{
				FlowerBedSettingsUtil.I.SaveLotFloristGoods( goods, FlowerBedSettingsUtil.I.LotFloristGoods( goods ) );
			}
		}
	}

	/// <summary>
	/// Two baits are ordered by their fishing unlock level when both have bait params. Any other
	/// pair goes by UnLockLevel, with ties broken by ObjectId, so levels 3 and 3 with ids 12 and 7
	/// put 7 first.
	/// </summary>
	class ItemMenuComparer : Comparer< ItemList > {
		public override int Compare(ItemList x, ItemList y) {
			ItemListParam param = GameController.sInstance.m_ItemList;

			if(param.Param[(int)x].ShopType == ShopType.FISHINGBAIT &&
			   param.Param[(int)y].ShopType == ShopType.FISHINGBAIT) {
				   var paramX = FishingController.GetBaitParam(x.ToString());
				   var paramY = FishingController.GetBaitParam(y.ToString());

				   if(paramX != null && paramY != null) {
					   return paramX.UnlockLevel - paramY.UnlockLevel;
				   }
			   }

			if(param.Param[(int)x].UnLockLevel ==
			   param.Param[(int)y].UnLockLevel) {
				return param.Param[(int)x].ObjectId -
					   param.Param[(int)y].ObjectId;
			}

			return param.Param[(int)x].UnLockLevel -
				   param.Param[(int)y].UnLockLevel;
		}
	}

	/// <summary>
	/// itemIndex is an ItemList value, used both as the row in the item table and as the item
	/// queued.
	/// </summary>
	public bool SetItem( int itemIndex )
	{
		ItemListParam param = GameController.sInstance.m_ItemList;
		bool success = true;
		var pairMaterials = new Dictionary<ItemList, int>(); // 使用した素材の説明
		var ownedMaterials = new Dictionary<ItemList, int>(); // 所有素材の算出

		if( param.Param[ itemIndex ].AnyThingShopType == ShopType.NONE )
		{
			// Up to four material slots are deducted in order. Each later slot is tried only while
			// every earlier deduction succeeded.
			if(param.Param[ itemIndex ].Material_0 != ItemList.NONE)
			{
				success = PlayerController.AddItemCount( param.Param[ itemIndex ].Material_0, -param.Param[ itemIndex ].MaterialCount_0 );
				pairMaterials.Add( param.Param[itemIndex].Material_0, param.Param[itemIndex].MaterialCount_0 );
			}
			if(success == true && param.Param[ itemIndex ].Material_1 != ItemList.NONE)
			{
				success = PlayerController.AddItemCount( param.Param[ itemIndex ].Material_1, -param.Param[ itemIndex ].MaterialCount_1 );
				pairMaterials.Add( param.Param[itemIndex].Material_1, param.Param[itemIndex].MaterialCount_1 );
			}
			if(success == true && param.Param[ itemIndex ].Material_2 != ItemList.NONE)
			{
				success = PlayerController.AddItemCount( param.Param[ itemIndex ].Material_2, -param.Param[ itemIndex ].MaterialCount_2 );
				pairMaterials.Add( param.Param[itemIndex].Material_2, param.Param[itemIndex].MaterialCount_2 );
			}
			if(success == true && param.Param[ itemIndex ].Material_3 != ItemList.NONE)
			{
				success = PlayerController.AddItemCount( param.Param[ itemIndex ].Material_3, -param.Param[ itemIndex ].MaterialCount_3 );
				pairMaterials.Add( param.Param[itemIndex].Material_3, param.Param[itemIndex].MaterialCount_3 );
			}
		}
		else if( param.Param[ itemIndex ].AnyThingShopType == ShopType.FLOWER ) {
			// Flower goods take their materials from the lot of flowers drawn for them, each key
			// an item and each value a count.
			var lot = FlowerBedSettingsUtil.I.LoadLotFloristGoods( ( ItemList )itemIndex );

			foreach( var pair in lot ) {
				if( success == true && pair.Key != ItemList.NONE ) {
					success = PlayerController.AddItemCount( pair.Key, -1 * pair.Value );
					pairMaterials.Add( pair.Key, pair.Value );
				}
			}
		}
		else
		{
			// Any other shop type is refused and nothing is queued.
			Debug.LogError( "!!!!!! Invalid Request !!!!!!" );
			return false;
		}


		// Lists how many the player holds of each menu item that passes every unlock check. The
		// shutter UI receives this together with the materials spent.
		for( int i = 0; i < m_ItemMenuList.Count; i++ )
		{
			//解放ショップまたは解放釣り餌のみ表示させる
			if(param.Param[(int)m_ItemMenuList[i]].IsUnlockedLevel &&
			   FishingController.IsUnlockBait(m_ItemMenuList[i]) &&
			   EL_Singleton<FunctionController>.GetInstance().IsFunctionUnlocked(param.Param[(int)m_ItemMenuList[i]].FunctionType) &&
			   param.Param[(int)m_ItemMenuList[i]].UnLockFishingLevel <= FishingController.GetLevel()){
				ownedMaterials.Add( m_ItemMenuList[ i ], PlayerController.GetItemCount( m_ItemMenuList[ i ] ) );
			}
		}

		// The shutter UI is updated whether or not the deduction succeeded.
		ShutterParentManager.sInstance.SetStepSort( true, pairMaterials, ownedMaterials );
		ShutterNormalManager.sInstance.SetInnerShutter( pairMaterials, ownedMaterials );
		
		if(success == true)
		{
			// The start time is set only when the queue was empty. A later item starts when
			// ItemCountDown moves the start time forward past the one before it.
			if(m_WaitItemList.Count == 0)
			{
				m_CookingStartTime = GameController.GetNowTime();
			}
			
			// The item and its duration are appended together, so the two lists keep the same
			// index.
			m_WaitItemList.Add((ItemList) itemIndex);
			// The next one of these goods draws its flowers afresh.
			if( param.Param[ itemIndex ].AnyThingShopType == ShopType.FLOWER )
			{
				FlowerBedSettingsUtil.I.SaveLotFloristGoods( (ItemList)itemIndex, FlowerBedSettingsUtil.I.LotFloristGoods( (ItemList)itemIndex ) );
			}
			UIController.SetFacilityReserve( m_WaitItemList, this );
			if(param.Param[(int) itemIndex].NewFacilityId == m_ProcessingFacilityId){
				m_WaitTimeList.Add(param.Param[(int) itemIndex].NewWaitTime); // 新調理機用の製造時間
			}else{
				m_WaitTimeList.Add(param.Param[(int) itemIndex].WaitTime);
			}

			// 製造開始
			m_WaitTime = m_WaitTimeList[0];
			// m_WaitTime stays the head item's duration, which differs from the new item's unless
			// the new item is the head.
			m_CountDownStartFlag = true;
			return true;
		}
		
		return false;
	}
	
	public List<ItemList> GetWaitItemList()
	{
		return m_WaitItemList;
	}
	
	/// <summary>
	/// framecount is an insertion index, and nothing is inserted once nine items are queued. Only
	/// m_WaitItemList changes here.
	/// </summary>
	public void AddWaitItemList(int framecount, ItemList item)
	{
		if(m_WaitItemList.Count < 9)
		{
			m_WaitItemList.Insert(framecount, item);
		}
	}


	/// <summary>
	/// Runs each frame while counting down, on the time elapsed since the head item began.
	/// </summary>
	public void ItemCountDown(){
		m_DeltaTime = GameController.GetDiffTime( m_CookingStartTime );
		m_FixedTime = GameController.GetDiffTime( m_CookingStartTime );
		
		// A clock set backward restarts the head item from now.
		if( m_DeltaTime < 0 )
		{
			m_CookingStartTime = GameController.GetNowTime();
		}
		
		// The head item finishes when its duration has passed or a skip flag is set.
		if(m_DeltaTime>=m_WaitTime || m_ShortTimeFlag == true)
		{
			m_CountDownStartFlag = false;
			m_DeltaTime = 0;
			UseRubyDialog dialog = UIController.GetDialog<UseRubyDialog>("DialogUseRuby");
			dialog.m_FinishTimerFlag = true;
			// If nine goods already wait, SetCompletionItem returns without adding, and the head
			// is still removed from the queue.
			SetCompletionItem(m_WaitItemList[0]);
			
			m_WaitItemList.Remove(m_WaitItemList[0]);
			UIController.SetFacilityReserve( m_WaitItemList, this );
			m_WaitTimeList.Remove(m_WaitTimeList[0]);

			// When no durations remain, the worker ends work and starts back.
			if( m_WaitTimeList.Count == 0 ){
				FinishWorkingCat();
			}

			if(m_WaitItemList.Count > 0 && m_WaitTimeList.Count > 0)
			{
				m_CountDownStartFlag = true;
				if( m_ShortTimeFlag == false ){
					// The next item starts where the last one ended: 30 s adds 30 × 10,000,000 =
					// 300,000,000 ticks. Time that passed while the game was closed therefore
					// keeps counting, and several items can finish on consecutive frames.
					m_CookingStartTime += ( long )( m_WaitTime * 1000 * 1000 * 10 );
				}else{
					// After a skip, the next item is timed from now rather than from the skipped
					// item's scheduled end.
					m_CookingStartTime = GameController.GetNowTime();
				}
				
				// 製造時間セット
				m_WaitTime = m_WaitTimeList[0];
				
				// A single skip clears after one item. Skip-all keeps the flag, so every remaining
				// item finishes, one per frame.
				if(m_ShortTimeAllFlag == false) m_ShortTimeFlag = false;
			}
			else
			{
				// Once the queue is empty, both skip flags are cleared.
				m_ShortTimeFlag = false;
				m_ShortTimeAllFlag = false;
			}
		}
	}
	
	public int GetFacilityReservableCount()
	{
		return PlayerController.GetFacilityReservableCount( m_ProcessingFacilityId );
	}
	
	public void AddFacilityCount()
	{
		PlayerController.AddFacilityCount( m_ProcessingFacilityId );
	}
	
	public void SetShortTimeFlag()
	{
		m_ShortTimeFlag = true;
	}
	
	public void SetShortTimeAllFlag()
	{
		m_ShortTimeFlag = true;
		m_ShortTimeAllFlag = true;
	}
	
	public void SetCompletionItem(ItemList item)
	{
		// At most nine finished goods wait, one per icon slot.
		if( 9 <= m_CompletionItemList.Count )
		{
			return;
		}
		
		m_CompletionItemList.Add(item);
		SetCompletionItemIcon();
		
		// Closes this facility's mine UI.
		UIController.CloseMineFacilityUI( this );
	}

	public List<ItemList> GetCompletionItemList() {
		return m_CompletionItemList;
	}
	
	void SetCompletionItemIcon()
	{
		// All slots are hidden first, then the first Count slots are loaded with their items.
		// Removing the head therefore shifts every icon down by one slot.
		for( int i = 0; i < m_CompletionItem.Length; i++ )
		{
			m_CompletionItem[ i ].gameObject.SetActive( false );
		}
		
		for( int i = 0; i < m_CompletionItemList.Count; i++ )
		{
			m_CompletionItem[ i ].gameObject.SetActive( true );
			m_CompletionItem[ i ].CancelLoad();
			SpriteUtility.SetItemSprite( m_CompletionItem[ i ], m_CompletionItemList[ i ], ItemMaterialType.Default );
			m_CompletionItem[ i ].LoadDynamicSprite( DynamicAtlas.ResourceLoader.PRIORITY.SECOND );
			// The icon stays hidden until Update sees its load and blit complete.
			m_CompletionItem[ i ].GetComponent< Renderer >().enabled = false;
		}
		
		// When all nine slots are full, the facility dialog closes.
		if( GetCompletionItemCount() == m_CompletionItem.Length )
		{
			UIController.CloseFacility();
		}
	}
	
	/// <summary>
	/// Collects the first finished good.
	/// </summary>
	void OnTapCompletionItem()
	{
		ItemList _itemList = m_CompletionItemList[0];
		ItemListParam.InnerClass itemParam = GameController.sInstance.m_ItemList.Param[(int) m_CompletionItemList[0]];

		int productNum = 1;
		// A FacilityItemCount above 1 gives that many per tap. A value of 3 adds three items and
		// spawns three flying icons.
		if( 1 < itemParam.FacilityItemCount )
		{
			productNum = itemParam.FacilityItemCount;
		}

		// Nothing changes unless the items were added to the player's count.
		if( PlayerController.AddItemCount( m_CompletionItemList[ 0 ], productNum ) == true )
		{
			AchievementController.sInstance.CountUpFacility( base.gameObject.name, productNum );
			
			m_CompletionItemList.Remove( m_CompletionItemList[ 0 ] );
			SetCompletionItemIcon();
			StartCoroutine( CreateGetItem(_itemList, productNum) );
			TutorialController.OnCompletionItem( _itemList );
			
			int ii;

			// For goods other than bait, experience is granted together with the first star that
			// is free. When all nine stars are active, no star shows and no experience is added on
			// that tap.
			if(itemParam.ShopType != ShopType.FISHINGBAIT){
			for( ii = 0; ii < m_ExpStarList.Length; ++ii ){
				if( !m_ExpStarList[ ii ].activeSelf ){
					m_ExpStarList[ ii ].SetActive( true );
					m_ExpStarList[ ii ].GetComponent< ExperienceStar >().m_GrowItem = ( ItemListProperty )itemParam.ObjectName;

					PlayerController.AddExperience( itemParam.ExperiencePoint );
					break;
				}
			}
		}
		}
	}

	/// <summary>
	/// Spawns one flying icon every 0.1 s at the first slot's screen position, mapped into the UI
	/// camera.
	/// </summary>
	private IEnumerator CreateGetItem(ItemList itemName, int count)
	{
		for( int i = 0; i < count; ++i ){
			GameObject item = (GameObject)Instantiate( m_GetItem );
			item.transform.parent = UIController.sInstance.m_ShutterIcon;
			Vector3 screenPos =  GameController.sInstance.m_MainCamera.WorldToScreenPoint(m_CompletionItem[0].transform.position);		
			item.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint( new Vector3(screenPos.x, screenPos.y, 0) );
			// Local z is fixed to 1 after the world-to-UI mapping.
			item.transform.localPosition = new Vector3( item.transform.localPosition.x , item.transform.localPosition.y , 1 );
			item.GetComponent< UIGetItemAnimation >().SetItemSprite( itemName );
			yield return new WaitForSeconds( 0.1f );
		}
	}
	
	/// <summary>
	/// Counts slots that are active, which is how OnTap and SetCompletionItemIcon judge the number
	/// of goods waiting.
	/// </summary>
	public int GetCompletionItemCount()
	{
		int itemCount = 0;
		for( int i = 0; i < m_CompletionItem.Length; i++ )
		{
			if( m_CompletionItem[ i ].gameObject.activeSelf )
			{
				itemCount++;
			}
		}
		
		return itemCount;
	}
	
	// 建設開始
	public void SetBuilding()
	{
		// Starts the build timer now, taking the build duration from this GameObject's item entry.
		ItemListParam param = GameController.sInstance.m_ItemList;

		// 232: 静的調理機をダイナミック生成にしたので、プレファブから値を取らないように変更
		ItemList itemName = ItemList.NONE;

		// Parses the name ignoring case. If the name is not an ItemList member, an exact-name
		// search of the table is used instead.
		try{
			itemName = (ItemList) System.Enum.Parse( typeof ( ItemList ), this.name, true );
		}catch( Exception ){
			for (int i = 0; i < param.Param.Length; i++)
			{
				if (param.Param[i].ObjectName.ToString() == this.name)
				{
					itemName = param.Param[i].ObjectName;
				}
			}
		}

		m_BuildingStartTime = GameController.GetNowTime();
		m_BuildingTime = param.Param[(int)itemName].WaitTime;
		m_BuildingFlag = true;
	}
	
	void BuildingCountDown()
	{
		// Works like the cooking countdown, on m_BuildingStartTime.
		m_BuildingDeltaTime = GameController.GetDiffTime( m_BuildingStartTime );
		m_BuildingFixedTime = GameController.GetDiffTime( m_BuildingStartTime );
		
		if( m_BuildingDeltaTime < 0 )
		{
			m_BuildingStartTime = GameController.GetNowTime();
		}
		
		if(m_BuildingDeltaTime >= m_BuildingTime)
		{
			BuildingCompletion();
		}
	}
	
	public int GetBuildingRemainingTime()
	{
		int ans = 0;
		if(IsBuilding)
		{
			// Whole seconds left, truncated. 120 − 45.7 gives 74. m_BuildingFixedTime is only
			// refreshed by the countdown.
			ans = (int)(m_BuildingTime - m_BuildingFixedTime);
		}
		return ans;
	}

	public int GetRemainingTime()
	{
		// Adds up every queued duration, each truncated and none reduced by elapsed time. 30.5 and
		// 20.9 give 50.
		int ans = 0;

		if(m_WaitTimeList.Count > 0)
		{
			for( int i = 0; i < m_WaitTimeList.Count; i++)
			{
				ans+=(int)(m_WaitTimeList[i]);
			}
		}
		return ans;
	}

	public void SkipTime()
	{
		// Only a running build can be skipped.
		if(! IsBuilding)
		{
			return;
		}

		// Moves the start time back by the full build time in ticks, 60 s being 600,000,000. The
		// next BuildingCountDown then sees the build finished.
		m_BuildingStartTime = GameController.GetNowTime() - ((long)m_BuildingTime * TimeSpan.TicksPerSecond);
	}

	/// <summary>
	/// Sends the ruby-skip log. isSkipAll logs per item of the queue; otherwise it logs only the
	/// head item. During a build, one entry is logged for the building.
	/// </summary>
	public void SendSkipTimeActionLog(bool isSkipAll, string useRuby, UseRubyType useRubyType)
	{
		// 調理時
		if(! IsBuilding)
		{
			if(isSkipAll)
			{

				// 全てのスキップ

				// 料理名
				List<ItemList> itemList					= new List<ItemList>();

				// 個数
				List<int>      countList = new List<int>();
								
				// 使用したルビー
				List<int> useRubyList = new List<int>();
								
				// Groups the queue by item. Queue A(30), B(20), A(30) logs A with count 2 and both
				// ruby costs summed, then B with count 1.
				for(int i = 0 ; i < m_WaitItemList.Count ; i++)
				{
					ItemList item = m_WaitItemList [i];

					if(item == ItemList.NONE)
					{
						continue;
					}

					float time = m_WaitTimeList[i];

					// Skips items whose duration truncates to zero seconds.
					if( (int)time <= 0)
					{
						continue;
					}
					
					bool findItem = false;

					for(int j = 0 ; j < itemList.Count ; j++)
					{
						ItemList targetItem = itemList[j];

						// 調理予定に抽出した食材名が含まれている場合
						if(targetItem == item)
						{
							// itemList, countList and useRubyList share their indices.
							countList [j]++;							
							// Ruby is worked out from each item's full duration through
							// GameController.getShortageRubyCount, not passed in.
							useRubyList [j] += GameController.getShortageRubyCount((long)time);
							findItem = true;
							break;
						}
					}

					// 調理予定に抽出した食材名が含まれていない場合
					if(! findItem)
					{
						// 料理名
						itemList.Add(item);
						// 個数
						countList.Add(1);
						// 使用したルビー
						useRubyList.Add(GameController.getShortageRubyCount((long)time));
					}
				}

				for(int i = 0 ; i < itemList.Count ; i++)
				{
					SendLog(itemList[i], useRubyList[i].ToString(), countList[i], useRubyType);
				}
			}
			// 全てのスキップ以外
			else
			{
				// 料理名
				ItemList itemName = m_WaitItemList [0];

				// ログ
				if(itemName != ItemList.NONE)
				{
					// A single skip logs the head item with the ruby amount given by the caller.
					SendLog(itemName, useRuby, 1, useRubyType);
				}
			}
		}
		// 建設時
		else
		{
			SendLog(ItemList.NONE, useRuby, 1, useRubyType);
		}
	}
	
	/// <summary>
	/// ItemList.NONE marks a building log. Then the object name is this GameObject's name and the
	/// facility name stays empty.
	/// </summary>
	private void SendLog ( ItemList itemList, string useRuby, int count, UseRubyType useRubyType )
	{
		UseRubyType ruType = useRubyType;

		string objectName = string.Empty;
		string facilityName = string.Empty;

		// 調理時
		if(itemList != ItemList.NONE)
		{
			objectName = itemList.ToString();

			GetFacilityInfoInFacilityId facilityInfo = new GetFacilityInfoInFacilityId( m_ProcessingFacilityId );
			
			facilityName = facilityInfo.GetName();
		}
		// 建設時
		else
		{
			objectName = this.name;
		}
		
		// サーバーと通信する
		WebRequest.sInstance.sendSkiptimeActionLog( ruType.ToString(), objectName, facilityName, count, useRuby );
	}
	
	public void SendAddFacilityCountActionLog(string useRuby)
	{
		GetFacilityInfoInFacilityId facilityInfo = new GetFacilityInfoInFacilityId( m_ProcessingFacilityId );
		
		// 施設名
		string facilityName = facilityInfo.GetName();
		
		// 施設の設置数
		int facilityCount = PlayerController.sInstance.m_FacilityCount[m_ProcessingFacilityId] + 1;
		
		// サーバーと通信する
		WebRequest.sInstance.sendAddFacillityCountActionLog( facilityName, facilityCount, useRuby);
	}
	
	private void BuildingCompletion()
	{
		
		// Clearing m_BuildingFlag stops BuildingCountDown. The completion flag keeps OnTap on the
		// opening path until the player taps.
		m_BuildingDeltaTime = 0.0f;
		m_BuildingFixedTime = 0.0f;
		m_BuildingFlag = false;
		SetBuildingCompletionFlag( true );
        // The cover stays up with its present child shown instead of the building child.
        SetBuildingCover(true,true);
		TutorialController.OnBuildCompletion( Tutorial.BuildingType.FACILITY);

	}
	
	void OnTapCompletionFacility()
	{
		ItemListParam param = GameController.sInstance.m_ItemList;
		
		// Parses this GameObject's name, matching case exactly, unlike SetBuilding.
		ItemList itemName = (ItemList) System.Enum.Parse( typeof ( ItemList ), this.name );
		// The opening grants ten times the item's experience, both as real and as dummy
		// experience.
		PlayerController.AddExperience(param.Param[(int)itemName].ExperiencePoint * 10);
		PlayerController.AddDummyExperience(param.Param[(int)itemName].ExperiencePoint * 10);
		SetBuildingCompletionFlag( false );
		// Clearing the start time stops StartSet from treating this facility as building on the
		// next load.
		m_BuildingStartTime = 0;
		
		StartCoroutine( OpenFacility() );

		if ( FacilityUtil.IsSecondIslandFacility( m_ProcessingFacilityItemList ) )
		{
			FacilityBuildController.sInstance.Add( m_ProcessingFacilityItemList );
		}
	}

	System.Collections.IEnumerator OpenFacility()
	{
		TutorialController.OnStartEffect();

		// Touch stays disabled for the whole opening effect, until the end of the coroutine.
		TouchController.m_TouchableFlag = false;
		TutorialController.sInstance.SetMoveCamera( transform.position + new Vector3(0,3.5f,0), 8 );
		UIController.sInstance.ShowClackerParticle( null );

		// Brings the facility 300 units forward in z for the effect; the +300 further down undoes
		// it.
		transform.localPosition += new Vector3( 0, 0, -300.0f );
		
		GameObject effect = (GameObject) Instantiate( GameController.sInstance.m_OpenEffectsPrefab );
		effect.transform.parent = transform;
		effect.transform.position = transform.position + new Vector3(0, 3, 3);
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.DRUMROLL,-1);

		float _zValue = transform.localPosition.z;

		// The cover stays up for 5 s before the facility is revealed.
		yield return new WaitForSeconds( 5.0f );

		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3( pos.x, pos.y, _zValue );
		SetBuildingCover( false, false );
		m_ThisSprite.GetComponent< Renderer >().enabled = false;
		m_ThisSprite.CancelLoad();
		SpriteUtility.SetSpriteFromName( m_ThisSprite, m_SpriteName, ItemMaterialType.Default );
		m_ThisSprite.LoadDynamicSprite(  DynamicAtlas.ResourceLoader.PRIORITY.THIRD );

		// Shows every ObjectManager sprite and the open-only objects, then closes the door.
		ChildObjectAllActive();
		// No finished goods are shown on a newly opened facility.
		for( int i = 0; i < m_CompletionItem.Length; ++i )
		{
			m_CompletionItem[ i ].gameObject.SetActive( false );
		}

		StopWorking();
		StopWorkingCat();

		// Returns the facility to its original depth.
		transform.localPosition += new Vector3( 0, 0, 300.0f );

		UIController.InstantiateParticle( UIController.sInstance.m_ColorfulStarParticle, transform, 
		                                   new Vector3( 0f, 0, 5.0f ), 1.5f );

		foreach( Transform child in effect.transform )
		{
			if( child.name == "Bg" )
			{
				child.gameObject.SetActive( false );
				break;
			}
		}

		// After 2 s the clacker is hidden, touch returns and the effect is destroyed.
		yield return new WaitForSeconds( 2.0f );

		UIController.sInstance.HideClackerParticle();
		TouchController.m_TouchableFlag = true;
		Destroy( effect );


		TutorialController.OnStopEffect();
	}

	public void StartWorking()
	{
		// Base animations, then work objects, then the animation clips.
		SetWorkingCat();
		SetWorking();
		SetWorkingAnimation();
	}
	
	void SetWorking()
	{
		for( int i = 0; i < m_WorkObjects.Count; i++ )
		{
			m_WorkObjects[ i ].SetActive( true );
		}

		for( int i = 0; i < m_WorkNonActiveObjects.Count; i++ )
		{
			m_WorkNonActiveObjects[ i ].SetActive( false );
		}
	}
	
	void StopWorking()
	{
		for( int i = 0; i < m_WorkObjects.Count; i++ )
		{
			m_WorkObjects[ i ].SetActive( false );
		}
		
		for( int i = 0; i < m_WorkNonActiveObjects.Count; i++ )
		{
			m_WorkNonActiveObjects[ i ].SetActive( true );
		}
	}
	
	void SetWorkingCat()
	{
		Debug.Log("m_ProcessingFacilityId:"+m_ProcessingFacilityId);
		
		if( m_BaseAnimation != null )
		{
			m_BaseAnimation.PlayDefault();
		}

		if( m_BaseAnimation2 != null )
		{
			m_BaseAnimation2.PlayDefault();
		}
	}
	
	void StopWorkingCat()
	{
	}
	
	// 作業アニメーションポストフィックスワード
	string _GetAnimePostfix()
	{
		// Clip names are the object's name plus a suffix. A turned facility gives "Pot" the clip
		// "Pot_animation___turn".
		bool flag = this.GetComponent< ObjectManager >().TurnFlag;
		return flag ? "_animation___turn" : "_animation";
	}
	
	void SetWorkingAnimation()
	{
		string anime = _GetAnimePostfix();

		foreach( Animation item in m_AnimationObjects )
		{
			_PlayAndReset( item, item.name + anime );
		}
	}
	
	void StopWorkingAnimation()
	{
		// Stops every work clip, then plays each one's stop clip with the matching turn suffix to
		// set the idle pose.
		foreach( Animation item in m_AnimationObjects )
		{
			item.Stop();
		}


		string anime = this.GetComponent< ObjectManager >().TurnFlag ? "_animation___stop___turn" : "_animation___stop";
		foreach( Animation item in m_AnimationObjects )
		{
			_PlayAndReset( item, item.name + anime );
		}
		
	}

	void _PlayAndReset( Animation anime, string clipName )
	{
		// An object without the named clip is left as it is.
		AnimationClip clip = anime.GetClip( clipName );
		
		if( clip == null ){
			return;
		}
		
		anime.clip = clip;

		// A ReStartAnimation component, if present, handles the reset; otherwise the clip's time
		// returns to 0.
		ReStartAnimation reset = anime.GetComponent< ReStartAnimation >();
		if( reset == null ){
			anime[ clipName ].time = 0;
		}else{
			reset.PreStart( clipName );
		}
		
		anime.Play( clipName );
		// Sample applies the first frame at once instead of waiting for the next animation update.
		anime.Sample();
	}

	public void ObjectTurn()
	{
		string anime = _GetAnimePostfix();
		
		// When not building, work clips that are playing restart with the new turn suffix.
		if( !IsBuilding ) 
		{
			foreach( Animation item in m_AnimationObjects )
			{
				if( !item.isPlaying )
				{
					continue;
				}
				_PlayAndReset( item, item.name + anime );
			}
		}
		{
			bool flag = this.GetComponent< ObjectManager >().TurnFlag;
			// Every Animation under the facility, inactive ones included, switches to its
			// "___turn" clip or back. "Door" becomes "Door___turn" when turned. Playing clips
			// restart; stopped ones take the new clip and sample its pose.
			foreach( Animation item in GetComponentsInChildren< Animation >( true ) ){
				AnimationClip clip = item.clip;
				if( clip == null ){
					continue;
				}

				string name;
				if( flag ){
					name = clip.name + "___turn";
				}else{
					name = clip.name.Replace( "___turn", string.Empty );
				}

				if( item.isPlaying ){
					_PlayAndReset( item, name );
				}else{
					clip = item.GetClip( name );
					if( clip != null ){
						item.clip = clip;
						item.Sample();
					}
				}
			}
		}
	}

	public void SetAnimationObjectsDefoultPosition()
	{
		m_AnimationObjectsDefoultPosition = new Vector3[ m_AnimationObjects.Count ];
		
		for( int i = 0; i < m_AnimationObjects.Count; i++ )
		{
			m_AnimationObjectsDefoultPosition[ i ] = m_AnimationObjects[ i ].transform.localPosition;
		}
	}
	
	[SerializeField] GameObject[] activateWhenOpen;
	void ChildObjectAllActive()
	{
		// Activates every ObjectManager sprite, plus the objects listed in activateWhenOpen, then
		// shows the closed door.
		ObjectManager om = GetComponent<ObjectManager>();

		if( om != null )
		{
			for( int i = 0; i < om.m_ObjectAllSprite.Count; ++i )
			{
				if( om.m_ObjectAllSprite[ i ] != null )
				{
					om.m_ObjectAllSprite[ i ].gameObject.SetActive( true );
				}
			}
		}

		foreach(var kari in activateWhenOpen)
		{
			kari.SetActive(true);
		}

		CloseDoor();
	}
	
	[SerializeField] private List<GameObject> m_CloseDoorObjects = null;
	[SerializeField] private List<GameObject> m_OpenDoorObjects = null;

	public void OpenDoor()
	{
		// Both door lists must be assigned in the inspector.
		m_CloseDoorObjects.ForEach(o => o.SetActive(false));
		m_OpenDoorObjects.ForEach(o => o.SetActive(true));
	}
	
	public void CloseDoor()
	{
		m_CloseDoorObjects.ForEach(o => o.SetActive(true));
		m_OpenDoorObjects.ForEach(o => o.SetActive(false));
	}

	public bool GetBuildingCompletionFlag()
	{
		return m_BuildingCompletionFlag;
	}

	public void SetBuildingCompletionFlag( bool flag )
	{
		m_BuildingCompletionFlag = flag;
	}
	
	/// <summary>
	/// Shows the build cover and hides every child except CompletionItems and BuildingCover.
	/// </summary>
	public void PurchaseSet()
	{
		SetBuildingCover( true, false );
		for( int i = 0; i < this.transform.childCount; ++i ){
			Transform tra = this.transform.GetChild( i );
			if( tra.name != "CompletionItems" && tra.name != "BuildingCover" ){
				tra.gameObject.SetActive( false );
			}
		}
	}
	
	Character GetWaitingChara()
	{
		return m_WaitingChara;
	}

	public void PlayWalkAnimation( Character chara )
	{
		m_WaitingChara = chara;
		// The direction is finish minus start. x ≥ 0 faces right, and y ≥ 0 uses the back-facing
		// run.
		m_MoveNormalized = m_RunFinishPoint.transform.localPosition - m_RunStartPoint.transform.localPosition;

		{
			if( m_MoveNormalized.x >= 0.0f )
			{
				RFlip();
			}
			else
			{
				LFlip();
			}
		}
		
		if(m_MoveNormalized.y >= 0.0f)
		{
			m_FrontFlag = false;
			
			// These facilities jump by coroutine instead of running along the path.
			if(m_ProcessingFacilityId == 11 || m_ProcessingFacilityId == 15 || m_ProcessingFacilityId == 19)//crepe bananas dango
			{
				StartCoroutine( JumpFrontAnimation() );
			}
			else
			{
				LoopRunBackAnimation();
			
				// The path length becomes the distance to cover and the direction is normalized,
				// so (3, 4) gives m_Remain 5 and direction (0.6, 0.8).
				m_Remain = m_MoveNormalized.magnitude;
				m_MoveNormalized /= m_Remain;

				m_GoRunFlag = true;
			}
			
		}
		else
		{
			m_FrontFlag = true;
			
			if(m_ProcessingFacilityId == 11 || m_ProcessingFacilityId == 15 || m_ProcessingFacilityId == 19)//crepe bananas dango
			{
				StartCoroutine( JumpFrontAnimation() );
			}
			else
			{
				LoopRunFrontAnimation();

				m_Remain = m_MoveNormalized.magnitude;
				m_MoveNormalized /= m_Remain;

				m_GoRunFlag = true;
			}
		}
	}

	public void StopRunAnimation( bool flag = true )
	{
		// Passing false only stops the run, without starting work.
		m_GoRunFlag = false;
		if( flag ){
			StartWorking();
		}
	}

	public void FinishWorkingCat()
	{
		StopWorking();
		StopWorkingAnimation();

		if( m_BaseAnimation != null )
		{
			m_BaseAnimation.Stop();
			m_BaseAnimation.SetDefaultSprite();
		}
		
		if( m_BaseAnimation2 != null )
		{
			m_BaseAnimation2.Stop();
			m_BaseAnimation2.SetDefaultSprite();
		}

		// A zero start time marks the facility as no longer cooking.
		m_CookingStartTime = 0;

		// The walk back reverses the direction, start minus finish, and faces and jumps the same
		// way PlayWalkAnimation does.
		m_MoveNormalized = m_RunStartPoint.transform.localPosition - m_RunFinishPoint.transform.localPosition;

		{
			if( m_MoveNormalized.x >= 0.0f )
			{
				RFlip();
			}
			else
			{
				LFlip();
			}
		}
		
		if(m_MoveNormalized.y >= 0.0f)
		{
			// 相対的に勝手に向きが変わって裏になるので。。
			m_FrontFlag = false;
			
			if(m_ProcessingFacilityId == 11 || m_ProcessingFacilityId == 15 || m_ProcessingFacilityId == 19)//crepe bananas dango
			{
				StartCoroutine( JumpFrontStandUpToBackJumpAnimation() );
			}
			
		}
		else
		{

			m_FrontFlag = true;
			
			if(m_ProcessingFacilityId == 11 || m_ProcessingFacilityId == 15 || m_ProcessingFacilityId == 19)//crepe bananas dango
			{
				StartCoroutine( JumpFrontStandUpToBackJumpAnimation() );
			}
		}
		
		// ジャンプしない場合
		if( m_ProcessingFacilityId != 11 && m_ProcessingFacilityId != 15 && m_ProcessingFacilityId != 19 ){
			m_Remain = m_MoveNormalized.magnitude;
			m_MoveNormalized /= m_Remain;
			
			m_BackRunFlag = true;
		}
	}
	
	void FinishGoBack()
	{
		m_BackRunFlag = false;
		
		StopWorkingCat();
		if( GetWaitingChara() != null )
		{
			// The worker is told that its facility work has ended.
			GetWaitingChara().EndFacilityWorking();
		}
	}
	
	void LoopRunBackAnimation()
	{
	}
	
	void LoopRunFrontAnimation()
	{
	}

	// ジャンプして移動。
	private IEnumerator JumpFrontAnimation()
	{
		// Builds an arc from start to finish, lifted at its midpoint by Character.JumpVector ×
		// m_JumpVecter, and picks a jump clip name. After one frame, work starts.
		var bezier = new Bezier2( m_RunStartPoint.transform.localPosition,
		                         ( m_RunStartPoint.transform.localPosition + m_RunFinishPoint.transform.localPosition )*0.5f + Character.JumpVector*m_JumpVecter,
		                         m_RunFinishPoint.transform.localPosition );

		Vector3 pos = m_RunStartPoint.transform.localPosition;

		string animName = pos.y - m_RunFinishPoint.transform.localPosition.y >= 0.0f ?
							"jumpfront" : "jumpback";
		switch( m_ProcessingFacilityId ){
			case 11:	// grill
			case 15:	// 雪だるま
				animName = "jumpfront";
				break;
		}
		yield return null;
		StartWorking();
	}


	// ジャンプして前に向いて盛り付けて、ジャンプして帰ってくる。
	private IEnumerator JumpFrontStandUpToBackJumpAnimation(){
		// 戻る際はこのポイントを測定するため、計算には本来の値で行う
		var newWorkPoint = m_WorkPoint.transform.localPosition + m_NewWorkPoint;
		// The return arc begins at the work point plus m_NewWorkPoint. After one frame,
		// FinishGoBack ends the worker's turn.
		var bezier = new Bezier2( newWorkPoint,
		                         ( newWorkPoint + m_RunFinishPoint.transform.localPosition )*0.5f + Character.JumpVector*m_JumpVecter,
		                         m_RunStartPoint.transform.localPosition );

		Vector3 pos = m_RunStartPoint.transform.localPosition;

		string animName = pos.y - m_RunFinishPoint.transform.localPosition.y >= 0.0f ?
							"jumpback" : "jumpfront";
		switch( m_ProcessingFacilityId ){
			case 11:	// grill
			case 15:	// 雪だるま
				animName = "jumpback";
				break;
		}
		yield return null;
		FinishGoBack();
	}

	private void LoopWalkAnimation(){
	}
	
	private void LoopBackWalkAnimation(){
	}


	private void RFlip(){
		_SetFlip( 1.0f );
	}
	private void LFlip(){
		_SetFlip( -1.0f );
	}

	private void _SetFlip( float xScale ){
	}
	
	void StopAnimation()
	{
	}
	
	/// <summary>
	/// Gives -1 for a turned facility, so sprite scales keep the mirror.
	/// </summary>
	float _GetXScale(){
		var om = this.GetComponent< ObjectManager >();
		// 調理を開始する際、反転しているとブロック反転しているはず
		return om.TurnFlag ? -1.0f : 1.0f;
	}

	// 新しく展開しているのでscaleを調整する
	public void SetBuildingCover( bool visibility, bool isPresent = false ){
		// The cover's icon, isPresent and isBuilding children are looked up by path and must exist
		// whenever a cover is assigned.
		if( m_BuildingCover != null ){
			
			
			m_BuildingCover.SetActive( visibility );
			m_BuildingCover.transform.FindChild("CoverLeft/Panel/BuildingIcon").GetComponent< Renderer >().enabled = visibility;
			
			
			// visibility以外にも、プレゼントかどうかで
			m_BuildingCover.transform.FindChild("isPresent").gameObject.SetActive(isPresent);
			m_BuildingCover.transform.FindChild("isBuilding").gameObject.SetActive(!isPresent);
		}
		float xScale = _GetXScale();
		if( visibility ){
			// Shown: the sprite's own offset is captured once, then the sprite is swapped for the
			// cover's collider sprite at 0.09 scale, with the mirror sign kept. Update makes the
			// collider convex once that sprite arrives.
			if( m_ThisSprite != null && m_PrevFlag == false ){
				m_PrevOffset = m_ThisSprite.offset;
				m_PrevFlag = true;
			}

			if(!string.IsNullOrEmpty(m_SpriteName)){
				m_ThisSprite.offset = new Vector2( 0, 2 );
				// 建設用のImageに置き換えて、大きさを調整する
				m_ThisSprite.scale = new Vector2( 0.09f * xScale, 0.09f );
				m_ThisSprite.GetComponent< Renderer >().enabled = false;
				m_ThisSprite.CancelLoad();
				SpriteUtility.SetSpriteFromName( m_ThisSprite, "BuildingCoverCollider", ItemMaterialType.Default );
				m_ThisSprite.LoadDynamicSprite(  DynamicAtlas.ResourceLoader.PRIORITY.THIRD );
			}



		}else{
			// 猫を施設にいる表現にしたいので調整する
			// 落とすことでにゅっと見えるように
			if( m_PrevFlag ){
				// Hidden: the stored offset returns. Facility ids 16 and 24 use their own scales
				// and others use 0.0315; the facility's sprite reloads and the collider goes back
				// to non-convex.
				m_ThisSprite.offset = m_PrevOffset;
			}
				
			if( m_ProcessingFacilityId == 16 ) {
				m_ThisSprite.scale = new Vector2( 0.025f * xScale, 0.025f );
			}else if( m_ProcessingFacilityId == 24 ) {
				m_ThisSprite.scale = new Vector2( 0.026f * xScale, 0.026f );
			}else{
				m_ThisSprite.scale = new Vector2( 0.0315f * xScale,0.0315f);
			}
			m_ThisSprite.GetComponent< Renderer >().enabled = false;
			m_ThisSprite.CancelLoad();
			SpriteUtility.SetSpriteFromName( m_ThisSprite, m_SpriteName, ItemMaterialType.Default );
			m_ThisSprite.LoadDynamicSprite(  DynamicAtlas.ResourceLoader.PRIORITY.THIRD );
			MeshCollider mc = m_ThisSprite.GetComponent< MeshCollider >();
			if( mc != null ){
				mc.convex = false;
			}
		}
	}
	
	// 作業状態槽のキャラを非表示
	private void DisableWorkSpriteChara(){
		// The SpriteChara child is looked up once and cached.
		if( m_WorkSpriteChara == null ){
			Transform trans = this.transform.FindChild( "SpriteChara" );
			
			if( trans != null ){
				m_WorkSpriteChara = trans.gameObject;
			}
		}
		
		if( m_WorkSpriteChara != null && m_WorkSpriteChara.activeSelf == true ){
			m_WorkSpriteChara.SetActive( false );
		}
	}


	/// <summary>
	/// 後ろから順番に
	/// </summary>
	/// <returns>The blank wait line.</returns>
	public int GetBlankWaitLine( int index = -1 )
	{
		// Scans from the back for a free spot. With an index, it returns the last free spot before
		// that index. With spots [free, taken, free, taken], no index gives 2 and index 2 gives 0.
		// It returns -1 when none is free.
		for (int i = WaitLineUse.Length - 1; i >= 0; --i)
		{
			if (WaitLineUse[i] == false)
			{
				if(index == -1)
				{
					return i;
				}
				else
				{
					if(i < index)
					{
						return i;
					}
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// 指定した番号をbool trueに
	/// </summary>
	/// <returns><c>true</c>, if wait line use was set, <c>false</c> otherwise.</returns>
	/// <param name="index">Index.</param>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public bool SetWaitLineUse( int index, bool flag )
	{
		// Out-of-range indexes are refused and return false.
		if( index < 0 || index >= WaitLineUse.Length )
		{
			return false;
		}

		WaitLineUse[ index ] = flag;
		
		return true;
	}

	/// <summary>
	/// 行列の番号をポジションへ
	/// </summary>
	/// <returns>The wait line position.</returns>
	/// <param name="index">Index.</param>
	public Vector3 GetWaitLinePos( int index )
	{
		// Bounds are checked against WaitLineUse, which Awake sizes to match WaitLinePos.
		if( index < 0 || index >= WaitLineUse.Length )
		{
			// 何か間違えている
			return Vector3.zero;
		}

		// 本体からもみた相対破位置
		return WaitLinePos[ index ] + this.transform.localPosition;
	}
}
