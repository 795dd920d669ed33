/*
 * Shows one processing facility's panel. UISet binds the panel to a ProcessingFacilityManager,
 * lights queue frames up to the player's unlocked space count, and sets balloon icons to the items
 * that facility makes. Each frame, Update redraws the head item's remaining time from the manager
 * and, while baking, the countdown and meter. The ruby buttons go through ButtonReleased and open
 * dialogs priced with whatever UISet and the latest time refresh stored. A fog effect sits on the
 * first queue frame while the queue holds items.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProcessingFacilityUI : MonoBehaviour 
{	
	public  ProcessingFacilityManager m_Manager;//管理者
	private int m_FacilityId;//自身のID
		
	public  GameObject m_Balloon;//ふきだしサイズ大判用
	public  GameObject[] m_SetCompletionItem;//セット完了時の追加アイテム
	public  exSprite[] m_BalloonIcon;//ふきだしのアイコン3種
	public  GameObject[] m_WaitFrame;//待ち行列9つのスプライトフレーム
	private List<ItemList> m_ItemList;//このIDで処理できるアイテムリスト
	private bool[] m_WaitFrameEnptyFlag;//待ち行列スプライトの要素のフラグ
	public  GameObject[] m_Emitters;
	public  GameObject m_Fog;
	public  exSpriteFont m_FontTime;//時間テキスト
	public  exSpriteBorder m_TimeMeter;//時間メーター
	/// <summary>
	/// Set by SetWaitFrame when the head item's WaitTime exceeds 3600 seconds.
	/// </summary>
	private bool m_OverOneHour;//時間が1時間以上を超えているかどうか
	public  GameObject m_ShortTimeBtn;//時間短縮ボタン
	public  exSpriteFont m_ShortTimeBtnFont;//時間短縮に必要なルビー数
	private int m_ShortTimeRubyCount;//消費ルビー数
	public  GameObject m_AddSpace;//施設スペース追加ボタン
	public  exSpriteFont m_AddSpaceBtnFont;//必要なルビー数
	private int m_AddSpaceRubyCount;
	private	float m_AnimationTimer = 0.05f;
	private	float m_AnimationRate = 0.955f;
	private float m_DeltaTime;
	
	/// <summary>
	/// UISet lights frames only below this index; from this index on, it hides the add-space button
	/// instead.
	/// </summary>
	private static int m_MaxFacilitySpace = 9;
	
	public Camera m_GameCamela;//カメラの参考用
	public Camera m_TouchAssistCamera;//タッチアシスト用
	Vector3 m_CameraFirstPos;//移動前カメラ位置
	public Vector3 m_CameraGoalPos;//移動先カメラ位置
	float m_CameraFirstSize;//移動前カメラ画角
	
	void Start () 
	{	
	
	}
	
	void Update () 
	{
		// The open panel counts down the head of the queue and shows its ruby button while it is made.
		if(m_Manager != null)
		{
			SetWaitTime(m_Manager.m_WaitTimeList);
			if(m_Manager.IsBaking)
			{
				// Remaining time is the total minus the elapsed m_FixedTime. This runs after
				// SetWaitTime, so its text and ruby cost replace the ones set from the list.
				SetCountDownWaitTime(m_Manager.m_WaitTime - m_Manager.m_FixedTime, m_Manager.m_WaitTime);
			}
		}
	}
	
	 public void ButtonReleased(ButtonManager iButton)
	 {	
		// Buttons are matched by GameObject name; any other name is ignored.
		switch (iButton.name) {
		case "RubyBase":UseShortTime();break;
		case "AddSpace":UseAddSpace();break;
		}
	 }
	/// <summary>
	/// UIの設定
	/// </summary>
	public void UISet(ProcessingFacilityManager facility)
	{
		m_Manager = facility;						//ProcessingFecilityManagerの持つ情報をもらう
		m_FacilityId = m_Manager.m_ProcessingFacilityId;
		
		for (int i = 0; i < m_WaitFrame.Length; i++) {
			m_WaitFrame[i].SetActive(false);
		}
		// The loop runs one step past the unlocked count, and that extra frame is the locked slot.
		// For example, with count 4, frames 0 to 3 are white and frame 4 is greyed. The add-space
		// button sits under frame 4 and costs 4*3 = 12 rubies.
		for (int i = 0; i <= PlayerController.GetFacilityCount(m_FacilityId); i++) {
			if(i < m_MaxFacilitySpace){
				m_WaitFrame[i].SetActive(true);
				m_WaitFrame[i].GetComponent<exSpriteBorder>().color = Color.white;
				if(i == PlayerController.GetFacilityCount(m_FacilityId) && i < m_WaitFrame.Length){
					m_WaitFrame[i].GetComponent<exSpriteBorder>().color = new Color(0.3f,0.3f,0.3f,0.8f);
					// Frames 0 to 4 form the upper row, so the button drops to -145; later frames
					// put it at -250.
					m_AddSpace.transform.localPosition = new Vector3(m_WaitFrame[i].transform.localPosition.x,i < 5 ? -145.0f : -250.0f,-6.0f);
					m_AddSpaceRubyCount = i * 3;
					m_AddSpaceBtnFont.text = m_AddSpaceRubyCount.ToString();
					m_AddSpace.SetActive(true);
				}
			} else {
				// Reached once the unlocked count is 9 or more, which leaves no locked slot to
				// buy.
				m_AddSpace.SetActive(false);	
			}
		}
		
		ItemListParam list = GameController.sInstance.m_ItemList;
		// An item's sprite index is the index of "Item000" plus its ItemList value, so the atlas
		// must hold item sprites consecutively in enum order.
		int itemIndex = m_BalloonIcon[0].atlas.GetIndexByName("Item000");//アイテムアトラス用の[0]番  
		m_ItemList = new List<ItemList>();
		//このIDで処理できるアイテムをスプライトに設定
		for (int i = 0; i < list.Param.Length; i++) {
			//このIDならきたぞ
			if(list.Param[i].FacilityId == m_FacilityId)
			{
				// Items are collected in Param order, and that order sets which balloon shows
				// which item.
				m_ItemList.Add(list.Param[i].ObjectName);
			}
		}
		for (int i = 0; i < m_BalloonIcon.Length; i++) {
			m_BalloonIcon[i].gameObject.SetActive(false);
		} 
		// The facility must not make more items than there are balloon icons.
		for (int i = 0; i < m_ItemList.Count; i++) {
			m_BalloonIcon[i].gameObject.SetActive(true);
			m_BalloonIcon[i].SetSprite(m_BalloonIcon[i].atlas,itemIndex + (int)(m_ItemList[i]), false);
		} 
		// The queue shown is this facility's as it is now.
		SetWaitFrame(m_Manager.GetWaitItemList());
	}
	/// <summary>
	/// 行列の画像を管理する
	/// </summary>
	/// <param name="itemList">Item list.</param>
	public void SetWaitFrame(List<ItemList> itemList)
	{	
		if(itemList.Count >= 0)
		{
			for(int i = 0;i < m_WaitFrame.Length;i++)
			{
                // Hiding every icon first keeps frames beyond the queue's length empty.
                m_WaitFrame[i].transform.FindChild("Icon").GetComponent<exSprite>().gameObject.SetActive(false);//一旦全部false
			}
		//exSpriteの情報
		exAtlas atlas = m_Balloon.GetComponent<exSprite>().atlas;
			int itemIndex = atlas.GetIndexByName("Item000");//アイテムアトラス用の[0]番  
		// The queue must not be longer than m_WaitFrame.
		for (int i = 0; i <itemList.Count; i++) {
                m_WaitFrame[i].transform.FindChild("Icon").GetComponent<exSprite>().gameObject.SetActive(true);
                m_WaitFrame[i].transform.FindChild("Icon").GetComponent<exSprite>().SetSprite(atlas, itemIndex + (int)(itemList[i]), false);
			}
			if(itemList.Count > 0)
			{
				ItemListParam list = GameController.sInstance.m_ItemList;
				// Param is indexed by the ItemList value, so its order must match the enum.
				if(list.Param[(int)itemList[0]].WaitTime > 3600.0f)
				{
					m_OverOneHour = true;
				}else {
					m_OverOneHour = false;
				}
				// The fog appears while the queue holds an item and is removed when the queue is
				// empty.
				InstantiateFog();
			} else {
				DestroyFog();
			}
		} else {
			for (int i = 1; i < m_WaitFrame.Length; i++) {
                GameObject waitFrame = m_WaitFrame[i].transform.FindChild("Icon").gameObject;
				waitFrame.SetActive(false);
			}
		}
	}
	/// <summary>
	/// IDの残り待ち時間表示
	/// </summary>
	/// <param name="waitTime">Wait time.</param>
	public void SetWaitTime(List<float> waitTimeList)
	{
		if(waitTimeList.Count >= 1)
		{
			// Example: 3725 seconds gives hour 1, minutes 62 % 60 = 2 and sec 3725-3600-120 = 5,
			// shown as "1:2:5" without zero padding.
			int hour = (int)(waitTimeList[0]/3600);
			int minitus = (int)(waitTimeList[0]/60) % 60;
			int sec = (int)( waitTimeList[0] - hour * 3600 - minitus * 60);
			m_FontTime.gameObject.SetActive(true);
			m_FontTime.text = hour + ":" + minitus + ":" + sec;
			m_TimeMeter.gameObject.SetActive(true);
			m_ShortTimeBtn.SetActive(true);
			SetShortTimeBtn(waitTimeList[0]);
		} else {
			m_FontTime.gameObject.SetActive(false);
			m_TimeMeter.gameObject.SetActive(false);
			m_ShortTimeBtn.SetActive(false);
		}
	}
	/// <summary>
	/// 残り時間のカウントダウン
	/// </summary>
	/// <param name="time">Time.</param>
	/// <param name="meter">Meter.</param>
	public void SetCountDownWaitTime(float time,float maxTime)
	{	
		m_FontTime.text = GameController.sInstance.ConvertTimer((int)time);
		// The meter fills as time runs out. For example, 30 seconds left of 120 gives an x scale
		// of 0.75.
		m_TimeMeter.scale = new Vector2(1.0f-time/maxTime, 1.0f);
		SetShortTimeBtn(time);
	}
	/// <summary>
	/// 時間短縮ボタンの設定
	/// </summary>
	private void SetShortTimeBtn(float time)
	{
		// Cost is the ceiling of sqrt((minutes + 4) / 5). For example, 0 seconds gives 1, 21
		// minutes gives ceil(2.24) = 3, and one hour gives ceil(3.58) = 4.
		m_ShortTimeRubyCount = (int)Mathf.Ceil(Mathf.Sqrt((time/60 + 4.0f)/5.0f));
		m_ShortTimeBtnFont.text = m_ShortTimeRubyCount.ToString();
	}
	/// <summary>
	/// 時間短縮ボタンを使用
	/// </summary>
	private void UseShortTime()
	{
		UIController.OpenUseRubyDialog(m_ShortTimeRubyCount, m_Manager.gameObject, CautionDetailType.SKIPTIME);
	}
	/// <summary>
	/// 空き枠追加ボタンを使用
	/// </summary>
	private void UseAddSpace()
	{
		UIController.OpenUseRubyDialog(m_AddSpaceRubyCount, m_Manager.gameObject, CautionDetailType.ADDSPACE);
	}
	/// <summary>
	/// ふきだしの完成したものを表す
	/// </summary>
	/// <param name="itemIndex">Item index.</param>
	public void SetCompletionItem(int itemIndex)
	{
		
	}
	public void InstantiateFog()
	{
		if(m_Fog == null)
		{
			// The null check on m_Fog keeps at most one fog, built from m_Emitters[0] and parented
			// to the first queue frame.
			GameObject fog = (GameObject)GameObject.Instantiate(m_Emitters[0]);
			fog.transform.parent = m_WaitFrame[0].transform;
			fog.transform.localPosition = new Vector3(0.0f,50.0f,-1.0f);
			m_Fog = fog;
		}
	}
	public void DestroyFog()
	{
		if(m_Fog != null)
		{
			// m_Fog is not cleared here. Once Unity has destroyed the object, the field compares
			// equal to null, which lets InstantiateFog create a new one later.
			GameObject.Destroy(m_Fog);
		}
	}
}
