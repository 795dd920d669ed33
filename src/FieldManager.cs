/*
 * Runs one farm plot through its cycle of empty, growing and finished, driven by touches passed to
 * CheckType and by per-frame Update. Planting stores the crop, its wait time and a start time;
 * Growth then measures elapsed time from that start and advances the sprite in three steps before
 * marking the plot finished, after which Animate and EmitterTimer play sway and sparkle effects
 * until harvest. Harvest grants items and experience and clears the plot. A static map from crop
 * type to the set of growing plots is filled at planting or by ReloadFieldList, and entries are
 * removed when growth ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldManager : MonoBehaviour {
	public enum FieldState{
		NONE = -1,		//植えてない
		GROWING,		//成長中
		FINISH,			//成長終了
	}

	public FieldState m_State;						//農地の状態
	public exSprite m_Texture;							//表示するテクスチャー
	public GameObject m_Harvest;						//作物
	public int m_FieldId;								//農地のレベル
	private int m_Index;								//テクスチャの番号
	public float m_GrowTime;							//育つのに必要な時間
	public bool m_GrowFlag;								//成長してよいか
	public float m_DeltaTime;							//育った時間
	public float m_FixedTime;							//fixedUpdate用の表示時間
	private int m_GrowCount;							//育てた作物のカウント用
	private float m_CheckAnimationTime;					//アニメーションカウント用
	private float m_StarAnimationTime;					//キラキラ用
	public ItemList m_GrowItem;							//植えた作物
	public ParticleEmitter m_StarEmitter;				//収獲可能のパーティクル用
	public GameObject[] m_ExpStarList;					//収獲可能のEXP星
	/// <summary>
	/// Set by StartSet so that Start does not overwrite the preset finished state.
	/// </summary>
	private bool m_FirstActiveFlag;						//チュートリアル用
	private bool m_EmittionFlag;						//パーティクル用
	public long m_PlantTime;							//植えた時間
	[SerializeField]
	private exSprite m_otherCropSprite;

	void Start () {
		if(m_FirstActiveFlag){
			return;
		}
		//初回ビルド時に時間を設定
		if(m_PlantTime != 0 && m_GrowItem != ItemList.NONE){
			// Restores a plot that was planted before: the saved plant time is kept, so Growth
			// catches up on the elapsed time from the first frame.
			ItemListParam param				= GameController.sInstance.m_ItemList;
			m_GrowTime						= param.Param[(int)m_GrowItem].WaitTime;
			m_GrowFlag						= true;
			SetSprite(m_GrowItem, "00");
			m_State							= FieldState.GROWING;
		}
	}

	void Update () {
		if(m_GrowFlag){
			Growth();	
		}
		if(m_State == FieldState.FINISH){
			Animate();
		}
		if(m_EmittionFlag){
			EmitterTimer();
		}
	}

	// 農地をタッチしたとき
	public void CheckType(string name)
	{
		// Any name other than "HARVEST" is parsed as an ItemList name to plant; System.Enum.Parse
		// throws on a name with no matching member.
		switch(name){
			// 収穫
			case "HARVEST":
				if(m_State == FieldState.FINISH)
				{
					ItemListParam param				= GameController.sInstance.m_ItemList;
					// Everything below runs only when AddItemCount reports success; otherwise the
					// plot stays finished, but the tutorial is still notified.
					if(PlayerController.AddItemCount(m_GrowItem,2)){
						m_State						= FieldState.NONE;
						m_Texture.gameObject.SetActive(false);
						m_otherCropSprite.gameObject.SetActive(false);
						m_FixedTime					= 0.0f;
						m_PlantTime					= 0;
						// Steps m_Index past the last growth frame; the next planting sets it
						// again from the "00" sprite name.
						m_Index++;
						for(int i = 0; i < m_Harvest.transform.childCount; i++){
							Transform cropsAnimationManager = m_Harvest.transform.FindChild("Crop_" + i);
							if(cropsAnimationManager != null){
								cropsAnimationManager.GetComponent<CropsAnimationManager>().SetUICrops(m_GrowItem);
							}
						}
												
						// About a 10% chance, only from level 10, to activate the fountain, which
						// grants the crop's experience once per entry in m_ExpStarList.
						if(Random.value < m_LuckyExpRate && PlayerController.GetLevel() >= 10){
							Transform fountainTransform = m_Harvest.transform.FindChild("fountain");
							if(fountainTransform != null){
								GameObject fountain = fountainTransform.gameObject;
								CropFountainManager fountainManager = fountain.GetComponent<CropFountainManager>();
								fountainManager.m_StarList = m_ExpStarList;
								fountainManager.m_GrowItem = m_GrowItem;
								fountain.SetActive(true);
								PlayerController.AddExperience(param.Param[(int)m_GrowItem].ExperiencePoint * m_ExpStarList.Length);
							}
						}
						else{
							// Random.Range with int bounds excludes the upper bound, so one of
							// stars 0 to 3 is shown and one crop's experience is granted.
							int index = Random.Range(0,4);
							m_ExpStarList[index].SetActive(true);
							m_ExpStarList[index].GetComponent<ExperienceStar>().m_GrowItem	= (ItemListProperty)m_GrowItem;
							PlayerController.AddExperience(param.Param[(int)m_GrowItem].ExperiencePoint);
						}
						m_GrowItem						= ItemList.NONE;
						EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchHarvesting, -1);
					}
					TutorialController.OnHarvest(this);
				}
				break;
			default:
				// 種を蒔く
				if(m_State == FieldState.NONE)
				{
					ItemListParam param				= GameController.sInstance.m_ItemList;
					m_State							= FieldState.GROWING;
					// The parsed crop index also selects its WaitTime in the parameter table
					// below.
					m_GrowItem						= (ItemList)System.Enum.Parse(typeof(ItemList),name);
					PlayerController.AddItemCount(m_GrowItem,-1);
					UIController.SetHarvestItemCount(m_GrowItem);
					SetSprite(m_GrowItem, "00");
					m_GrowTime						= param.Param[(int)m_GrowItem].WaitTime;
					m_GrowFlag						= true;
					m_PlantTime						= GameController.GetNowTime();
					_OnSeed();
					TutorialController.OnSeed(this, m_GrowItem);
				}
				break;
		}
	}
	
	//作物が成長を開始
	public void Growth()
	{
		// 毎フレーム更新
		m_DeltaTime = GameController.GetDiffTime(m_PlantTime);
		//floatだからdeltatimeの誤差が出るのでFixedTimeを代用
		m_FixedTime = GameController.GetDiffTime(m_PlantTime);
		// A negative elapsed time, from a clock earlier than the plant time, restarts growth from
		// now.
		if(m_DeltaTime < 0.0f){
			m_PlantTime			= GameController.GetNowTime(); 
		}
		// 育っていく･･･
		if(m_DeltaTime > (m_GrowTime/3.0f)*(m_GrowCount+1))
		{
			// Stages fall at thirds of the grow time: with a WaitTime of 90 they occur after 30,
			// 60 and 90. The next atlas index after the "00" frame is used, and at most one stage
			// advances per frame.
			m_Index++;
			SetSprite(m_GrowItem, m_Index);
			m_GrowCount++;
			// 育ち終わったら
			if(m_GrowCount == 3){
				m_GrowFlag		= false;
				m_State			= FieldState.FINISH;
				m_DeltaTime		= 0.0f;
				m_GrowCount		= 0;
				// Removes the plot from the static growing set; harvest does not touch that set.
				_OnFinishedGrowth();
			}
		}
	}

	// 時間をスキップさせるとき
	public void SkipTime()
	{
		// 時間を進める
		if(!m_GrowFlag) return;
		ItemListParam param				= GameController.sInstance.m_ItemList;
		// Backdates the plant time by the crop's full wait so the next Growth calls see the whole
		// time elapsed and step through the remaining stages.
		m_PlantTime						= GameController.GetNowTime() - ((long)param.Param[(int)m_GrowItem].WaitTime * 10000000);
	}

	// すべての農地の時間をスキップさせるとき
	public void SkipTimeAll()
	{
		// Plots are matched on the enum's string name; SkipTime itself ignores plots that are not
		// growing.
		foreach(Transform child in GameController.sInstance.m_FieldBox.transform){
			FieldManager		fm	= child.GetComponent<FieldManager>();
			if(fm != null){
				if(fm.m_GrowItem.ToString() == m_GrowItem.ToString()){
					fm.SkipTime();
				}
			}
		}
	}
	
	public void SendSkipTimeActionLog(bool isSkipAll, string useRuby)
	{
		// Counts the plots with the same crop and time still left, this one included; a single
		// skip always logs 1.
		int isSkipAllNum = 0;
		
		if (isSkipAll) {
			foreach (Transform child in GameController.sInstance.m_FieldBox.transform) {
				FieldManager fm	= child.GetComponent<FieldManager>();
				if (fm != null) {
					if (m_GrowItem.ToString() == fm.m_GrowItem.ToString()) {					
						int remainingTime = fm.GetRemainingTime();
						if (remainingTime > 0) {
							isSkipAllNum++;
						}
					}
				}
			}
		} else {
			isSkipAllNum = 1;
		}
		
		string targetName = m_GrowItem.ToString();
		string ruby = useRuby;
		
		string touchPoint = ItemList.FIELD.ToString();
		WebRequest.sInstance.sendSkiptimeActionLog(UseRubyType.skiptime_crops.ToString(), targetName, touchPoint, isSkipAllNum, ruby);
	}
	
	/// <summary>
	/// Truncates toward zero: a grow time of 90 and a fixed time of 30.7 give 59. A finished plot
	/// can give zero or a negative value, and an empty plot gives 0.
	/// </summary>
	public int GetRemainingTime()
	{
		if (m_State != FieldState.NONE) {
			int remainingTime = (int)(m_GrowTime - m_FixedTime);
			return remainingTime;
		} else {
			return 0;
		}
	}
	
	// ゆれるアニメーションやパーティクルを出したりする
	private float m_LuckyExpRate = 0.1f;
	/// <summary>
	/// With both thresholds at 0.2, a roll below 0.2 plays the sway and also starts particles
	/// unless easy drawing is on.
	/// </summary>
	private float m_ParticleRate = 0.2f;
	public void Animate()
	{
		m_CheckAnimationTime += Time.deltaTime;
		// One roll per second while the plot is finished.
		if(m_CheckAnimationTime > 1.0f){
			m_CheckAnimationTime	= 0.0f;
			float random			= Random.value;
			if(random < 0.2f){
				transform.FindChild("Texture").GetComponent<Animation>().Play("MoveCrops_0");
			}
			if(random < m_ParticleRate){
				if (!PrefsAccessor.GetEasyDraw()) {
					m_EmittionFlag	= true;
					m_StarEmitter.emit	= true;
				    m_StarEmitter.gameObject.SetActive(true);
				}
			}
		}
		
	}
	
	public void EmitterTimer()
	{
		if (!PrefsAccessor.GetEasyDraw()) {
		    m_StarAnimationTime += Time.deltaTime;
			// New particles stop after 3 seconds; the emitter object is switched off and the timer
			// reset at 5 seconds.
			if(m_StarAnimationTime >= 3.0f && m_StarEmitter.emit){
				m_StarEmitter.emit = false;
			}else if(m_StarAnimationTime >= 5.0f){
				m_EmittionFlag			= false;
				m_StarAnimationTime		= 0.0f;
				m_StarEmitter.gameObject.SetActive(false);
			}
		} else {
			// In easy-draw mode an emitter that is still active is shut off at once.
			if (m_StarEmitter.gameObject.activeInHierarchy) {
				m_EmittionFlag = false;
				m_StarAnimationTime = 0.0f;
				m_StarEmitter.gameObject.SetActive(false);
			}
		}
	}
	
	public void NotActiveHarvest(){
		gameObject.SetActive(false);
	}
	
	public void StartSet()
	{
		// Puts the plot straight into a finished wheat crop with the last growth sprite;
		// m_GrowFlag stays false, so Growth does not run.
		m_State					= FieldState.FINISH;
		m_GrowItem				= ItemList.WHEAT;
		m_PlantTime				= GameController.GetNowTime() - 600000000;
		SetSprite(m_GrowItem, "03");
		m_FirstActiveFlag		= true;
	}

	private void SetSprite(ItemList _item, string no)
	{
		exSprite sprite = switchSprite(_item);
		// Stores the atlas index so Growth can step to the following frames from it.
		m_Index = sprite.atlas.GetIndexByName("farm_" + _item.ToString() + no);
		sprite.SetSprite(sprite.atlas, m_Index, false);
	}
	
	private void SetSprite(ItemList _item, int _index)
	{
		exSprite sprite = switchSprite(_item);
		sprite.SetSprite(sprite.atlas, _index, false);
	}
	
	private exSprite switchSprite(ItemList _item)
	{
		exSprite sprite;
		// Pumpkin and onion draw on the separate sprite; whichever sprite is unused is hidden.
		if(_item == ItemList.PUMPKINCROP ||
			_item == ItemList.ONION)
		{
			sprite = m_otherCropSprite;
			m_Texture.gameObject.SetActive(false);
		}
		else
		{
			sprite = m_Texture;
			m_otherCropSprite.gameObject.SetActive(false);
		}
		
		sprite.gameObject.SetActive(true);
		return sprite;
	}
	
	// ①ある作物タイプごとの畑を集約する静的なディクショナリ
	static Dictionary<ItemList, HashSet<FieldManager>> item2growingFieldSet = new Dictionary<ItemList, HashSet<FieldManager>>();
	
	// 管理するデータをリセット
	public static void ResetStaticValues()
	{
		item2growingFieldSet.Clear();
	}
	
	// 種を植えられた時のハンドラ
	void _OnSeed()
	{
		_OnSeed(this);
	}
	
	/// 畑を、生長中の畑集合へ登録
	static void _RegisterFieldManager(FieldManager field)
	{
		ItemList itemType = field.m_GrowItem;
		HashSet<FieldManager> set;
		// Creates each crop's set on first use; the HashSet ignores a plot that is added twice.
		if(!item2growingFieldSet.TryGetValue(itemType, out set)){
			set = new HashSet<FieldManager>();
			item2growingFieldSet.Add(itemType, set);
		}
		set.Add(field);
	}
	
	/// 畑へ種が植えられた時
	static void _OnSeed(FieldManager field)
	{
		_RegisterFieldManager(field);
		// Passes the plot's local position and crop to CatController after registering.
		CatController.Farm(field.transform.localPosition, field.m_GrowItem);
	}
	
	/// 畑を全走査して、生育中の畑のリストを作り直す
	public static void ReloadFieldList()
	{
		// Collects each crop type once so the cat is resumed only once per type.
		HashSet<ItemList> restPjtTypeSet = new HashSet<ItemList>();
		foreach (Transform child in GameController.sInstance.m_FieldBox.transform)
		{
			FieldManager fm = child.GetComponent<FieldManager>();
			ItemListParam param = GameController.sInstance.m_ItemList;
			int itemMax = (int)fm.m_GrowItem;
			// Skips plots whose crop value is not a valid index into the parameter table.
			if (itemMax < 0 || param.Param.Length <= itemMax)
				continue;
			// Still growing when the elapsed time is below the crop's WaitTime; sets are not
			// cleared first, so plots already registered stay.
			if(GameController.GetDiffTime(fm.m_PlantTime) < param.Param[itemMax].WaitTime)
			{
				_RegisterFieldManager(fm);
				restPjtTypeSet.Add(fm.m_GrowItem);
			}
		}
		// 走査し終わったら、介助者の猫を起動
		foreach(ItemList type in restPjtTypeSet){
			CatController.ResumeFarmCare(type);
		}
	}
	
	/// 畑で生長が終了したとき
	void _OnFinishedGrowth()
	{
		ItemList itemType = m_GrowItem;
		HashSet<FieldManager> set;
		if(!item2growingFieldSet.TryGetValue(itemType, out set)){
			return;
		}
		set.Remove(this);
	}
	
	/// <summary>
	/// Returns the live shared set, not a copy, or null when the crop was never registered.
	/// </summary>
	public static HashSet<FieldManager> GetGrowingField(ItemList type)
	{
		HashSet<FieldManager> set;
		if(item2growingFieldSet.TryGetValue(type, out set)){
			return set;
		}else{
			return null;
		}
	}
}
