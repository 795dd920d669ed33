/*
 * Runs one static open/close state machine shared by all dialog panels. PlayOpenAnimation or
 * PlayCloseAnimation set the shared state, and Update on whichever instance is m_CurrentPanel
 * steps it from START_OPEN to OPENED or from START_CLOSE to FINISH_CLOSE, calling the matching
 * virtual hook. Opening over another panel pushes that panel and its state onto two static stacks,
 * and finishing a close pops them so the covered panel resumes. Opening and closing also move a
 * shared background sprite behind the top panel, turn global touch input off and on, and retain or
 * release the panel's materials. Subclasses call CheckTouch to turn raycast touch or mouse input
 * into button callbacks, drags of UI objects, and scrolling with a decaying fling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Axis along which m_ScrollObj follows a drag; NONE leaves it still in CheckTouch, UpdateReverb
/// and OverLimitCheck.
/// </summary>
public enum ScrollState
{
	NONE,
	WIDTH,
	HEIGHT
}

/// <summary>
/// Stages in the order Update walks them; START_OPEN, FINISH_OPEN, START_CLOSE and FINISH_CLOSE
/// each last one frame, while OPEN and CLOSE wait on an animation.
/// </summary>
public enum PanelState
{
	START_OPEN,
	OPEN,
	FINISH_OPEN,
	OPENED,
	START_CLOSE,
	CLOSE,
	FINISH_CLOSE
}

public abstract class PanelManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to the panel that awoke last.
	/// </summary>
	public static PanelManager sInstance = null;

	/// <summary>
	/// Top panel; only its Update moves the state machine, and null means no panel is shown.
	/// </summary>
	public static PanelManager m_CurrentPanel = null;
	public static PanelState m_CurrentState;
	string m_NowPlayAnimName;
	System.Action m_AfterCloseAction = null;

	/// <summary>
	/// Panel name handed to UIController.CloseDialog once the current panel finishes closing; empty
	/// means nothing is reserved.
	/// </summary>
	public static string m_ReservePanel = string.Empty;

	/// <summary>
	/// Falls back to the title camera when UICamera.Get returns null.
	/// </summary>
	private Camera m_UICamera
	{
		get{
			Camera camera = UICamera.Get();
			if (camera != null)
			{
				return camera;
			}

			return TitleCamera.Get();
		}
	}

	exSpriteBorder uiSpriteBorder = null;
	/// <summary>
	/// Only the UIController background is cached; when there is no UIController, each access
	/// searches the scene by name again.
	/// </summary>
	private exSpriteBorder m_BackGround 
	{
		get { 
			if (uiSpriteBorder != null)
				return uiSpriteBorder;

			if (UIController.sInstance)
			{
				return uiSpriteBorder = UIController.sInstance.m_BackGround;
			}
			else
			{
				GameObject bgObj = GameObject.Find("BgParent/Bg");
				if (bgObj != null)
				{
					exSpriteBorder border = bgObj.GetComponent<exSpriteBorder>();
					if (border != null)
					{
						return border;
					}
				}
			}

			return null;
		}
	}
	/// <summary>
	/// Fling speed is multiplied by this on each UpdateReverb call, so 10 becomes 9, then 8.1.
	/// </summary>
	private float m_ReverbRate = 0.9f;
	private float m_AlphaTimer = 0.0f;
	private Vector3 m_PrevInputPosition;
	private Vector3 m_ScrollTouchBeganPos;
	private Vector3 m_ScrollTouchNowPos;
	private Vector3 m_TouchObjBeganPos;
	private Vector3 m_ScrollTouchOldNowPos;
	private float m_Reverb_X = 0.0f;
	private float m_Reverb_Y = 0.0f;
	/// <summary>
	/// Frames counted during a drag, plus 1000 for each near-still frame; the fling speed is the
	/// drag distance divided by this.
	/// </summary>
	private int m_TouchMoveCount = 0;
	private int m_TouchStayCount = 0;
	/// <summary>
	/// Far end of the scroll range: the lowest x allowed for WIDTH and the highest y for HEIGHT,
	/// with 0 as the other end.
	/// </summary>
	private float m_Limit = 0.0f;
	private bool m_ScrollFlag = false; //スクロールしたかどうか
	private bool m_ShowBg = false;
	private bool m_DialogEnable = false;

	private bool m_MoveUIFlag = false;
	private Vector3 m_MoveUIBeganPos;
	private Vector3 m_MoveUITouchNowPos;

	public GameObject m_LastTouchObj = null;
	public ScrollState m_ScrollState = ScrollState.NONE;
	public GameObject m_ScrollObj = null;
	public bool m_TutorialFlag = false; //チュートリアルダイアログかどうか

	/// <summary>
	/// Pushed together with m_OldStateList in PlayOpenAnimation, so the two stacks line up entry by
	/// entry.
	/// </summary>
	public static Stack<PanelManager> m_OldPanelList = new Stack<PanelManager>();
	public static Stack<PanelState> m_OldStateList = new Stack<PanelState>();
	/// <summary>
	/// Retained when the panel opens and released when it finishes closing.
	/// </summary>
	public Material[] m_usedMaterial;

	/// <summary>
	/// Child button created in Start so that OnEscape can pass a ButtonManager to ButtonReleased.
	/// </summary>
	private GameObject dummyBackKeyButton = null;
	float m_LongTouchUIObjectTimer = 0.0f;
	float m_LastAddUIObjectTime = 0.0f;

	/// <summary>
	/// True from START_OPEN until START_CLOSE.
	/// </summary>
	public bool Visiable { get; private set;}

	void Awake()
	{
		sInstance = this;
	}
	
	void Start()
	{
		// The dummy button's callback target is this panel, and parenting it here ties its
		// lifetime to the panel.
		dummyBackKeyButton = new GameObject("CloseButton");
		ButtonManager button = dummyBackKeyButton.AddComponent<ButtonManager>();
		button.CallBackClass = this.gameObject;

		dummyBackKeyButton.transform.parent = this.gameObject.transform;
	}

	public static bool IsVisible()
	{
		return m_CurrentPanel != null;
	}

	void Update()
	{
		// The state is static, so every panel instance sees it; each case returns unless this
		// instance is the current panel.
		switch(m_CurrentState)
		{
		case PanelState.START_OPEN:
			if(m_CurrentPanel != this.GetComponent<PanelManager>())
				return;

			#region チュートリアル
			// The background is placed 3 units behind the opening panel on z and made fully
			// transparent.
			if( m_TutorialFlag == false )
			{
				if( m_CurrentPanel != null && m_BackGround != null )
				{
					Vector3 pos = m_BackGround.transform.position;
					m_BackGround.transform.position = new Vector3(pos.x,pos.y,m_CurrentPanel.transform.position.z+3);

					m_BackGround.color = Color.clear;
				}

				if (BackGroundAnimation.sInstance != null)
				{
					BackGroundAnimation.sInstance.SetBg(true);
				}
			}
			#endregion

			// Touch input stays off until FINISH_CLOSE turns it back on.
			UIController.CloseShutter(true);
			TouchController.m_TouchableFlag = false;

			Visiable = true;

			StartOpen();
			ResetReverb(); //反動を止める
			SetState(PanelState.OPEN);
			break;
		case PanelState.OPEN:
			if(m_CurrentPanel != this.GetComponent<PanelManager>())
				return;

			Open();

			// OPEN repeats Open each frame until the clip named in m_NowPlayAnimName stops
			// playing.
			if(this.animation.IsPlaying(m_NowPlayAnimName) == false)
			{
				SetState(PanelState.FINISH_OPEN);
			}
			break;
		case PanelState.FINISH_OPEN:
			if(m_CurrentPanel != this.GetComponent<PanelManager>())
				return;

			FinishOpen();
			SetState(PanelState.OPENED);

			// The tutorial is told only after FinishOpen has run and the state is OPENED.
			TutorialController.OnFinishOpenDialog( this.gameObject.name );
			break;
		case PanelState.OPENED:
			if(m_CurrentPanel != this.GetComponent<PanelManager>())
				return;

			Opened();
			break;
		case PanelState.START_CLOSE:
			if(m_CurrentPanel != this.GetComponent<PanelManager>())
				return;

			Visiable = false;
			StartClose();


			#region チュートリアル
			if( m_TutorialFlag == false )
			{
				// If a panel lies underneath, the background moves to 3 units behind it; otherwise
				// it returns to local z 440 and the background animation is turned off.
				if(m_OldPanelList.Count > 0)
				{
					if( m_BackGround != null )
					{
						Vector3 pos = m_BackGround.transform.position;
						m_BackGround.transform.position = new Vector3(pos.x,pos.y,m_OldPanelList.Peek().transform.position.z+3);
					}
				}
				else
				{
					if( m_BackGround != null )
					{
						m_BackGround.transform.localPosition = new Vector3(0,0,440);
					}

					if (BackGroundAnimation.sInstance != null)
					{
						BackGroundAnimation.sInstance.SetBg(false);
					}
					
				}
			}
			#endregion
			


			SetState(PanelState.CLOSE);
			break;
		case PanelState.CLOSE:
			if(m_CurrentPanel != this.GetComponent<PanelManager>())
				return;

			Close();

			if(this.animation.IsPlaying(m_NowPlayAnimName) == false)
			{
				SetState(PanelState.FINISH_CLOSE);
			}
			break;
		case PanelState.FINISH_CLOSE:
			if(m_CurrentPanel != this.GetComponent<PanelManager>())
				return;

			// Touch comes back on unless speech is playing or the shop-extend purchase flag is
			// set.
			if (!SpeechManager.m_SpeechingFlag && !ShopDialog.m_BuyExtendShop)
			{
				TouchController.m_TouchableFlag = true;
			}

			FinishClose();
			m_CurrentPanel = null;

			// A covered panel is restored, so touch goes off again. DialogLoginBonus always
			// resumes as OPENED, and in that case m_OldStateList is not popped.
			if(m_OldPanelList.Count > 0)
			{
				TouchController.m_TouchableFlag = false;
				m_CurrentPanel = m_OldPanelList.Pop();

				if (m_CurrentPanel.name != "DialogLoginBonus")
				{
					m_CurrentState = m_OldStateList.Pop();
				}
				else
				{
					m_CurrentState = PanelState.OPENED;
				}
			}
			_UnloadTexture();

			// The reserved panel is closed after the covered panel has been restored.
			if (m_ReservePanel != string.Empty)
			{
				UIController.CloseDialog(m_ReservePanel,null);
				m_ReservePanel = string.Empty;
			}

			// The stored action runs once, then is cleared so a later close cannot run it again.
			if (m_AfterCloseAction != null)
			{
				m_AfterCloseAction();
				m_AfterCloseAction = null;
			}
			break;
		}

	}

	/// <summary>
	/// 開きはじめに呼ぶ
	/// </summary>
	protected virtual void StartOpen() {}
	/// <summary>
	/// 開き終わるまでに呼ぶ
	/// </summary>
	protected virtual void Open() {}
	/// <summary>
	/// 開き終わった瞬間に呼ぶ
	/// </summary>
	protected virtual void FinishOpen() {}
	/// <summary>
	/// 開き終わった後呼ぶ
	/// </summary>
	protected virtual void Opened() {}
	/// <summary>
	/// 閉じはじめに呼ぶ
	/// </summary>
	protected virtual void StartClose() {}
	/// <summary>
	/// 閉じ終わるまでに呼ぶ
	/// </summary>
	protected virtual void Close() {}
	/// <summary>
	/// 閉じ終わった瞬間に呼ぶ
	/// </summary>
	protected virtual void FinishClose() {}
	/// <summary>
	/// ボタンが押され離した際に呼ぶ
	/// </summary>
	public virtual void ButtonReleased (ButtonManager iButton) {}

	public static void SetState(PanelState state)
	{
		m_CurrentState = state;
	}
	public static PanelState GetState()
	{
		return m_CurrentState;
	}
	/// <summary>
	/// Textures are loaded for every panel. DialogShopOrder plays no clip and pushes nothing, and
	/// an open DialogCaution is never pushed, so it is not returned to.
	/// </summary>
	public void PlayOpenAnimation(string animationName, PanelManager panel)
	{
		_LoadTexture();
		if (panel.name != "DialogShopOrder")
		{
			m_NowPlayAnimName = animationName;
			this.animation.Play(m_NowPlayAnimName);
			if(m_CurrentPanel != null && (m_CurrentPanel.name != "DialogCaution"))
			{
				m_OldPanelList.Push(m_CurrentPanel);
				m_OldStateList.Push(m_CurrentState);
			}
		}
		m_CurrentPanel = panel;

		SetState(PanelState.START_OPEN);
	}
	
	public void PlayCloseAnimation(string animationName, System.Action afterAct = null)
	{
		// A null argument keeps an action stored by an earlier call rather than clearing it.
		if (afterAct != null)
		{
			m_AfterCloseAction = afterAct;
		}

		m_NowPlayAnimName = animationName;
		this.animation.Play(m_NowPlayAnimName);
		SetState(PanelState.START_CLOSE);
	}

	/// <summary>
	/// No clip is played, so CLOSE waits only on whatever clip name was stored last and moves on
	/// once that clip is not playing.
	/// </summary>
	public void CloseNonAnimation(System.Action afterAct = null)
	{
		if (afterAct != null)
		{
			m_AfterCloseAction = afterAct;
		}
		SetState(PanelState.START_CLOSE);
		if (BackGroundAnimation.sInstance != null)
		{
			BackGroundAnimation.sInstance.SetBg(false);
		}
	}

	public static void ClosePanelReserve(string panelName)
	{
		m_ReservePanel = panelName;
	}
	
	/// <summary>
	/// Touch handling runs only when the ray from the pointer hits a collider; the Escape check
	/// below runs either way.
	/// </summary>
	protected void CheckTouch()
	{
		Ray ray = m_UICamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(ray, out hit))
		{
			// Canceled is the default, so a frame that matches no mouse or touch case takes none
			// of the branches below.
			TouchPhase touchPhase = TouchPhase.Canceled;
			Vector3 inputPosition = Vector3.zero;
			if(Input.touchCount > 0)
			{
				touchPhase =  Input.GetTouch(0).phase;
				inputPosition = Input.GetTouch(0).position;
			}
			else
			{
				// Mouse input is mapped onto touch phases. m_PrevInputPosition is set only on
				// press, so Moved means the cursor is away from the press point, and Stationary
				// means it is back on it.
				if(Input.GetMouseButtonDown(0))
				{
					touchPhase = TouchPhase.Began;
					m_PrevInputPosition = Input.mousePosition;
				}
				else
				{
					if(m_PrevInputPosition == Input.mousePosition && Input.GetMouseButton(0))
					{
						touchPhase = TouchPhase.Stationary;
						inputPosition = Input.mousePosition;
					}
					else if(m_PrevInputPosition != Input.mousePosition && Input.GetMouseButton(0))
					{
						touchPhase = TouchPhase.Moved;
						inputPosition = Input.mousePosition;
					}
					else if(Input.GetMouseButtonUp(0))
					{
						touchPhase = TouchPhase.Ended;
					}
				}
			}
			
			if(touchPhase == TouchPhase.Began)
			{
				ButtonManager button = hit.transform.GetComponent<ButtonManager>();
				m_LastTouchObj = hit.transform.gameObject;
				// With a finger down, the touch position replaces the mouse position so the world
				// start point below comes from the touch.
				if(Input.touchCount > 0)
					m_PrevInputPosition = inputPosition;
				m_ScrollTouchBeganPos = m_UICamera.ScreenToWorldPoint(m_PrevInputPosition);
				// The scroll object's start position lets later frames place it at start plus drag
				// offset.
				if(m_ScrollState != ScrollState.NONE && m_ScrollObj != null)
				{
					m_TouchObjBeganPos = m_ScrollObj.transform.localPosition;
				}

				switch(hit.transform.tag)
				{
				case "Button":
				case "ScrollerButton":
					if( button != null )
						ButtonCheck(button, "Began");
					break;
				case "NonAnimButton":
					if( button != null )
						ButtonCheck(button, "Began", true);
					break;
				case "TransparentButton":
					if( button != null )
						button.OnTouchBeganCallBack();
					break;
				case "UIObject":
					#region チュートリアル
					// During the order tutorial a UI object press starts no drag.
					if (!TutorialController.PlayingOrderTutorial())
					{
					#endregion
						m_MoveUIFlag = true;
						m_MoveUIBeganPos = m_LastTouchObj.transform.localPosition;
						m_LastTouchObj.animation.Play("SelectObjectAnimation");
						OrderUserItem orderUserObj = m_LastTouchObj.transform.GetComponent<OrderUserItem>();
						if(orderUserObj != null)
							orderUserObj.SetVisiblity(true);
					#region チュートリアル
					}
					#endregion
					break;
				}

				// The per-press counters are reset. m_LastAddUIObjectTime starts at 0.1, so the
				// first long-press add happens once the timer passes 0.2 s.
				m_TouchMoveCount = 0;
				m_TouchStayCount = 0;
				m_Reverb_X = 0.0f;
				m_Reverb_Y = 0.0f;
				m_ScrollFlag = false;
				m_LongTouchUIObjectTimer = 0.0f;
				m_LastAddUIObjectTime = 0.1f;
			}
			else if(touchPhase == TouchPhase.Moved || touchPhase == TouchPhase.Stationary)
			{
				if(m_MoveUIFlag)
				{
					// The drag is dropped if the pressed object no longer has the UIObject tag.
					if(m_LastTouchObj.tag != "UIObject")
					{
						m_MoveUIFlag = false;
					}
					else
					{
						m_MoveUITouchNowPos = m_UICamera.ScreenToWorldPoint(inputPosition);

						Vector3 vec = m_MoveUITouchNowPos - m_ScrollTouchBeganPos;

						float moveVecX = vec.x + m_MoveUIBeganPos.x;
						float moveVecY = vec.y + m_MoveUIBeganPos.y + 30f; //オブジェが指に隠れないよう30上げる

						if(m_LastTouchObj != null)
						{
							m_LongTouchUIObjectTimer += Time.deltaTime;
							m_LastTouchObj.transform.localPosition = new Vector3(moveVecX, moveVecY, m_MoveUIBeganPos.z);

							// While the finger stays within 100 units of the press point, one item
							// is added each time the timer passes the last add time plus 0.1, for
							// example at 0.2 s and then at 0.3 s.
							if(Vector3.Distance(m_MoveUITouchNowPos, m_ScrollTouchBeganPos) < 100f)
							{
								if(m_LongTouchUIObjectTimer > m_LastAddUIObjectTime + 0.1f) //long touch をした場合、100ms毎に人数+1する
								{
									OrderUserItem orderUserObj = m_LastTouchObj.GetComponent<OrderUserItem>();
									if(orderUserObj != null)
									{
										orderUserObj.AddItemSingle();
									}

									m_LastAddUIObjectTime = m_LongTouchUIObjectTimer;
								}
							}
						}
					}
				}
				else
				{
					ButtonManager button = hit.transform.GetComponent<ButtonManager>();
					m_ScrollTouchNowPos = m_UICamera.ScreenToWorldPoint(inputPosition);
					Vector2 vec = (Vector2)(m_ScrollTouchNowPos - m_ScrollTouchBeganPos);
					// Moving onto a different button in a scroller plays Release on the previous
					// one and gives focus to the new one.
					if (hit.transform.tag == "Scroller" || 
					    hit.transform.tag == "ScrollerButton" )
					{
						if( button != null )
						{
							if( m_LastTouchObj != hit.transform.gameObject )
							{
								if(m_LastTouchObj != null)
								{
									ButtonManager lastButton = m_LastTouchObj.GetComponent<ButtonManager>();
									if( lastButton != null )
										lastButton.StartAnimation("Release");
								}
								m_LastTouchObj = hit.transform.gameObject;
							}

							button.OnTouchMoveCallBack();
						}

						// The scroll object follows the drag along one axis only, starting from
						// where it was at the press.
						if(m_ScrollState == ScrollState.WIDTH && m_ScrollObj != null)
						{
							float moveVecX = vec.x + m_TouchObjBeganPos.x;
							m_ScrollObj.transform.localPosition = new Vector3(moveVecX, m_ScrollObj.transform.localPosition.y, m_ScrollObj.transform.localPosition.z);
						}
						else if(m_ScrollState == ScrollState.HEIGHT && m_ScrollObj != null)
						{
							float moveVecY = vec.y + m_TouchObjBeganPos.y;
							m_ScrollObj.transform.localPosition = new Vector3(m_ScrollObj.transform.localPosition.x, moveVecY, m_ScrollObj.transform.localPosition.z);
						}
					}
					else
					{
						// Sliding off the focused button clears m_LastTouchObj, so releasing
						// elsewhere cannot fire it. If FocusOutIsReleaseFlag is set, its Moved
						// callback and release run at once.
						if(m_LastTouchObj != hit.transform.gameObject)
						{
							if(m_LastTouchObj != null)
							{
								ButtonManager lastButton = m_LastTouchObj.GetComponent<ButtonManager>();
								if( lastButton != null )
								{
									m_LastTouchObj = null;
									if(lastButton.FocusOutIsReleaseFlag)
									{
									    ButtonCheck(lastButton, "Moved", lastButton.tag == "NonAnimButton");
									}
								}
							}
						}
					}
					
					m_TouchMoveCount++;
					
					// For example, after 5 moving frames, a still frame makes the count 1006. A
					// following jump over 1.0 units sets the count to the still-frame total, 1.
					if(Vector2.Distance(m_ScrollTouchOldNowPos, m_ScrollTouchNowPos) < 0.3f)
					{
						m_TouchMoveCount += 1000;
						m_TouchStayCount++;
					}
					if(Vector2.Distance(m_ScrollTouchOldNowPos, m_ScrollTouchNowPos) > 1.0f && m_TouchMoveCount > 1000)
					{
						m_TouchMoveCount = m_TouchStayCount;
					}

					// Once the drag passes 100 world units it counts as a scroll, so releasing
					// over a ScrollerButton or TransparentButton fires nothing.
					if(Vector2.Distance(m_ScrollTouchBeganPos, m_ScrollTouchNowPos) > 100f)
					{
						m_ScrollFlag = true;
					}
					
					m_ScrollTouchOldNowPos = m_ScrollTouchNowPos;
				}

			}
			else if(touchPhase == TouchPhase.Ended)
			{
				// Ending a drag adds one item, so even a short tap on the object counts once, and
				// then the object snaps back.
				if(m_MoveUIFlag)
				{
					//戻す
					if(m_LastTouchObj != null)
					{
						OrderUserItem orderUserObj = m_LastTouchObj.GetComponent<OrderUserItem>();
						if(orderUserObj != null)
						{
							orderUserObj.AddItemSingle();
							orderUserObj.ResetPosition();
							m_LastTouchObj.animation.Play("ReleaseObjectAnimation");
						}
					}
					m_MoveUIFlag = false;
				}
				else
				{
					ButtonManager button = hit.transform.GetComponent<ButtonManager>();
					if(!m_ScrollFlag)
					{
						switch(hit.transform.tag)
						{
						case "Button":
							// A Button fires only if the release lands on the same object that
							// took the press and still has focus.
							if(button != null && 
							   m_LastTouchObj != null && 
							   m_LastTouchObj == hit.transform.gameObject)
							{
								m_LastTouchObj = null;
								ButtonCheck(button, "Ended");
							}
							break;
						case "NonAnimButton":
							if(button != null && 
							   m_LastTouchObj != null && 
							   m_LastTouchObj == hit.transform.gameObject)
							{
								m_LastTouchObj = null;
								ButtonCheck(button, "Ended", true);
							}
							break;
						case "ScrollerButton":
							// A ScrollerButton fires on any release over it, because focus moves
							// between buttons while scrolling.
							if(button != null )
							{
								m_LastTouchObj = null;
								ButtonCheck(button, "Ended");
							}
							break;
						case "TransparentButton":
							if( button != null )
								button.OnTouchEndCallBack();
															
							break;
						case "UIObject":
							//戻す
							if(m_LastTouchObj != null)
							{
								OrderUserItem orderUserObj = m_LastTouchObj.GetComponent<OrderUserItem>();
								if(orderUserObj != null)
									orderUserObj.ResetPosition();
							}
							break;
						}
					}
					else
					{
						switch(hit.transform.tag)
						{
						case "Button":
							if(button != null && 
							   m_LastTouchObj != null && 
							   m_LastTouchObj == hit.transform.gameObject)
							{
								m_LastTouchObj = null;
								ButtonCheck(button, "Ended");
							}
							break;
						case "NonAnimButton":
							if(button != null && 
							   m_LastTouchObj != null && 
							   m_LastTouchObj == hit.transform.gameObject)
							{
								m_LastTouchObj = null;
								ButtonCheck(button, "Ended", true);
							}
							break;
						case "UIObject":
							//戻す
							if(m_LastTouchObj != null)
							{
								OrderUserItem orderUserObj = m_LastTouchObj.GetComponent<OrderUserItem>();
								if(orderUserObj != null)
									orderUserObj.ResetPosition();
							}
							break;
						}
					}

					// Any object still holding focus gets its pressed scale reset.
					if(m_LastTouchObj != null)
					{
						m_LastTouchObj.transform.localScale = Vector3.one;
						m_LastTouchObj = null;
					}
					
					// The fling is the average displacement per counted frame: 60 units over 6
					// frames gives 10, which UpdateReverb then decays to 9, then 8.1. A count of 0
					// leaves the fling at the 0 set on press.
					if(m_TouchMoveCount != 0)
					{
						m_Reverb_X = (m_ScrollTouchNowPos.x - m_ScrollTouchBeganPos.x) / (float)m_TouchMoveCount;
						m_Reverb_Y = (m_ScrollTouchNowPos.y - m_ScrollTouchBeganPos.y) / (float)m_TouchMoveCount;
					}
				}
			}
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnEscape();
		}
	}

	/// <summary>
	/// Each callback fires only when the matching method field on the button is set. nonAnim skips
	/// the Press and Release clips, and an unknown touchType does nothing.
	/// </summary>
	public void ButtonCheck(ButtonManager button, string touchType, bool nonAnim = false)
	{
		if(button != null)
		{
			switch(touchType)
			{
			case "Began":
				if(button.MethodToInvoke != null)
					button.OnTouchBeganCallBack();
				if(nonAnim == false)
					button.StartAnimation("Press");
				break;
			case "Moved":
				if(button.MethodToMoved != null)
					button.OnTouchMoveCallBack();
				if(nonAnim == false)
					button.StartAnimation("Release");
				break;
			case "Ended":
				if(button.MethodToEnded != null)
					button.OnTouchEndCallBack();
				if(nonAnim == false)
					button.StartAnimation("Release");
				break;
			}
		}
	}
	
	/// <summary>
	/// Meant to be called each frame. It moves the scroll object by the fling on its active axis
	/// and decays only that axis.
	/// </summary>
	protected void UpdateReverb()
	{
		//スクロールに反動をだす
		float x = 0.0f;
		float y = 0.0f;
		if(m_ScrollState == ScrollState.WIDTH && m_ScrollObj != null)
		{
			x = m_ScrollObj.transform.localPosition.x + m_Reverb_X;
			m_ScrollObj.transform.localPosition = new Vector3(x, m_ScrollObj.transform.localPosition.y, m_ScrollObj.transform.localPosition.z);
			m_Reverb_X *= m_ReverbRate;
		}
		else if(m_ScrollState == ScrollState.HEIGHT && m_ScrollObj != null)
		{
			y = m_ScrollObj.transform.localPosition.y + m_Reverb_Y;
			m_ScrollObj.transform.localPosition = new Vector3(m_ScrollObj.transform.localPosition.x, y, m_ScrollObj.transform.localPosition.z);
			m_Reverb_Y *= m_ReverbRate;
		}
	}

	protected void ResetReverb()
	{
		m_Reverb_X = 0.0f;
		m_Reverb_Y = 0.0f;
	}
	
	protected void SetLimit(float limit)
	{
		m_Limit = limit;
	}

	/// <summary>
	/// Pulls the scroll object back 30% of the way toward the range end it has passed on each call:
	/// x = 20 becomes 14, then 9.8. Inside each branch the Lerp condition is false, so the factor
	/// is always 0.3.
	/// </summary>
	protected void OverLimitCheck()
	{
		//上限値、下限値を超えた場合、戻す
		if(m_ScrollObj != null)
		{
			Vector3 prePos = m_ScrollObj.transform.localPosition;
			Vector3 afterPos = Vector3.zero;
			float upLimit = 0.0f;
			float downLimit = 0.0f;
			if(m_ScrollState == ScrollState.WIDTH)
			{
				upLimit	= m_Limit;
				if(m_ScrollObj.transform.localPosition.x > 0.1f)
				{
					afterPos = new Vector3(0, prePos.y, prePos.z);
					m_ScrollObj.transform.localPosition = Vector3.Lerp(prePos, afterPos, prePos.x < 0.1f ? 1.0f : 0.3f);
				}
				else if(m_ScrollObj.transform.localPosition.x < upLimit)
				{
					afterPos = new Vector3(upLimit, prePos.y, prePos.z);
					m_ScrollObj.transform.localPosition = Vector3.Lerp(prePos, afterPos, prePos.x > upLimit ? 1.0f : 0.3f);
				}
			}
			else if(m_ScrollState == ScrollState.HEIGHT)
			{
				downLimit = m_Limit;
				if(m_ScrollObj.transform.localPosition.y < -0.1f)
				{
					afterPos = new Vector3(prePos.x, 0, prePos.z);
					m_ScrollObj.transform.localPosition = Vector3.Lerp(prePos, afterPos, prePos.y > -0.1 ? 1.0f : 0.3f);
				}
				else if(m_ScrollObj.transform.localPosition.y > downLimit)
				{
					afterPos = new Vector3(prePos.x, downLimit, prePos.z);
					m_ScrollObj.transform.localPosition = Vector3.Lerp(prePos, afterPos, prePos.y < downLimit ? 1.0f : 0.3f);
				}
			}
		}
	}
	
	/// <summary>
	/// Walks every descendant recursively. IndexOf is not 0 unless the name starts with "Tutorial",
	/// so only those planes are left out.
	/// </summary>
	protected void Clipping(exClipping clipObj, Transform clipping)
	{
		foreach(Transform transf in clipping)
		{
			exPlane plane = transf.GetComponent<exPlane>();
			if(plane != null)
			{
				if(plane.name.IndexOf("Tutorial") != 0) //チュートリアルを除外
					clipObj.AddPlane(plane);
			}
			
			Clipping(clipObj, transf);
		}
	}
	
	/// <summary>
	/// Each open calls this and each finished close calls _UnloadTexture, keeping retains and
	/// releases in pairs.
	/// </summary>
	protected void _LoadTexture()
	{
		foreach(Material material in m_usedMaterial)
			TextureManager.Retain(material);
	}
	
	protected void _UnloadTexture()
	{
		foreach(Material material in m_usedMaterial)
			TextureManager.Release(material);
	}

	/// <summary>
	/// By default the Escape key acts like a press of the dummy close button.
	/// </summary>
	public virtual void OnEscape()
	{
		ButtonReleased(dummyBackKeyButton.GetComponent<ButtonManager>());
	}
}
