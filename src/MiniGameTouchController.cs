/*
 * Turns touch or mouse input into a card tap while MiniGameController.m_StartFlag is set. A press
 * raycasts from m_MainCamera and keeps the transform it hits. The release passes that transform to
 * MiniGameController.sInstance.CardOpen.
 */
using UnityEngine;

public class MiniGameTouchController : MonoBehaviour 
{
	private Vector3 m_PrevInputPosition;
	public Camera m_MainCamera;
	
	private Transform m_HitObj;
		
	void Start () 
	{

	}
	
	void Update () 
	{
		if(MiniGameController.m_StartFlag)
		{
			TouchCheck();
		}
	}
	
	public void TouchCheck()
	{
		Vector3 curInputPositoin = Vector3.zero;
		TouchPhase phase = TouchPhase.Canceled;
		// Touch input takes priority. The mouse branches map button states onto TouchPhase values
		// so both sources share the handling below.
		if(Input.touchCount > 0)//タッチ数が1以上だったら
		{
			curInputPositoin = Input.GetTouch(0).position;//タッチした場所を取得
			phase = Input.GetTouch(0).phase;//フェイズを取得
		}else if(Input.GetMouseButtonDown(0)){
			phase = TouchPhase.Began;//タップ
			m_PrevInputPosition = Input.mousePosition;
		}
		else if(m_PrevInputPosition == Input.mousePosition && Input.GetMouseButton(0)){
			phase = TouchPhase.Stationary;//停止
			curInputPositoin = Input.mousePosition;
		}else if(m_PrevInputPosition != Input.mousePosition && Input.GetMouseButton(0)){
			phase = TouchPhase.Moved;//移動
			curInputPositoin =  Input.mousePosition;
		}else if(Input.GetMouseButtonUp(0)){
			phase = TouchPhase.Ended;//終了
		}
		
		if(phase == TouchPhase.Began){//開始
			//入力数が1以上だったら
			if(Input.touchCount > 0){
				//最新位置を更新
				m_PrevInputPosition = curInputPositoin;
			}
			
			// For a mouse press, m_PrevInputPosition was just stored above; for a touch, it was
			// copied from the touch position.
			Ray ray = m_MainCamera.ScreenPointToRay(m_PrevInputPosition);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray,out hitInfo)) {
				m_HitObj = hitInfo.transform;
			}
		}else if(phase == TouchPhase.Ended){//終了
			// A release with no remembered hit does nothing. Clearing m_HitObj makes one press
			// open at most one card.
			if(m_HitObj != null)
			{
				MiniGameController.sInstance.CardOpen(m_HitObj);
				m_HitObj = null;
			}
		}
	}
}
