using System;
using UnityEngine;

/// <summary>
/// Base for the dialogs that DialogManager stacks. Each dialog keeps its own state; only the dialog
/// in front advances through Update, the ones it covers wait with the state they had. The hooks run
/// as in PanelManager: StartOpen, Open until the open animation ends, FinishOpen, Opened every frame,
/// then StartClose, Close until the close animation ends and FinishClose.
/// </summary>
public abstract class DialogBase : MonoBehaviour
{
	/// <summary>
	/// Paging of the scroll object on release. Page i rests at x = i * m_PageSize, so m_PageSize is
	/// negative when later pages lie to the right.
	/// </summary>
	[Serializable]
	public class FlickParam
	{
		public bool m_IsFlickEnable = false;
		/// <summary>A release within this many counted moves turns the page.</summary>
		public int m_EnableFlickCount = 10;
		/// <summary>How far from its rest the page must be dragged to turn.</summary>
		public float m_EnableFlickTravel = 30.0f;
		public float m_PageSize = 0.0f;
		public int m_PageIndex = 0;
		public int m_MaxPageNum = 1;
		public float m_TargetPos = 0.0f;
		public float m_StoreTime = 0.0f;
	}

	private const float FLICK_TIME = 0.3f;
	private const float REVERB_RATE = 0.9f;
	private const string CLOSE_ANIMATION = "CloseDialog";

	/// <summary>The dialog in front, or null when none is open.</summary>
	public static DialogBase sInstance
	{
		get { return Singleton<DialogManager>.I.ForefrontPanel; }
	}

	public GameObject m_LastTouchObj = null;
	public ScrollState m_ScrollState = ScrollState.NONE;
	public GameObject m_ScrollObj = null;
	public bool m_TutorialFlag = false; //チュートリアルダイアログかどうか
	public Material[] m_usedMaterial = new Material[0];

	[SerializeField]
	protected FlickParam m_Flick = new FlickParam();

	protected Vector3 m_PrevInputPosition;
	protected Vector3 m_ScrollTouchBeganPos;
	protected Vector3 m_ScrollTouchNowPos;
	protected Vector3 m_TouchObjBeganPos;
	protected Vector3 m_ScrollTouchOldNowPos;
	protected float m_Reverb_X = 0.0f;
	protected float m_Reverb_Y = 0.0f;
	protected int m_TouchMoveCount = 0;
	protected int m_TouchStayCount = 0;
	protected bool m_ScrollFlag = false;
	protected bool m_MoveUIFlag = false;
	protected Vector3 m_MoveUIBeganPos;
	protected Vector3 m_MoveUITouchNowPos;
	protected float m_LongTouchUIObjectTimer = 0.0f;
	protected float m_LastAddUIObjectTime = 0.0f;
	/// <summary>Set by dialogs while they scroll by themselves; touches wait meanwhile.</summary>
	protected bool m_IsAutoScrolling = false;

	private PanelState m_State = PanelState.FINISH_CLOSE;
	private bool m_IsOpen = false;
	private bool m_Touching = false;
	private string m_NowPlayAnimName = string.Empty;
	private Action m_AfterCloseAction = null;
	private ButtonManager m_BackKeyButton = null;

	protected Camera m_UICamera
	{
		get
		{
			Camera camera = UICamera.Get();
			if (camera != null)
			{
				return camera;
			}
			return TitleCamera.Get();
		}
	}

	public PanelState GetState()
	{
		return m_State;
	}

	/// <summary>True from the start of opening until closing has finished.</summary>
	public bool IsOpening()
	{
		return m_IsOpen && gameObject.activeInHierarchy;
	}

	/// <summary>Whether the money display stays up over this dialog.</summary>
	public virtual bool IsMoneyEnable()
	{
		return false;
	}

	/// <summary>Whether the dark background is laid behind this dialog.</summary>
	public virtual bool IsBackgroundEnable()
	{
		return true;
	}

	/// <summary>Takes what UIController.OpenDialog was given for this dialog.</summary>
	public virtual void SetParameter(params object[] args)
	{
	}

	protected virtual void StartOpen() {}
	protected virtual void Open() {}
	protected virtual void FinishOpen() {}
	protected virtual void Opened() {}
	protected virtual void StartClose() {}
	protected virtual void Close() {}
	protected virtual void FinishClose() {}
	public virtual void ButtonReleased(ButtonManager iButton) {}

	protected virtual void Update()
	{
		if (!m_IsOpen || !Singleton<DialogManager>.I.IsForefront(this))
		{
			return;
		}

		switch (m_State)
		{
		case PanelState.START_OPEN:
			if (!m_TutorialFlag && IsBackgroundEnable())
			{
				exSpriteBorder bg = (UIController.sInstance != null) ? UIController.sInstance.m_BackGround : null;
				if (bg != null)
				{
					// Three units behind the dialog: in front of what lies beneath.
					Vector3 pos = bg.transform.position;
					bg.transform.position = new Vector3(pos.x, pos.y, transform.position.z + 3);
					bg.color = Color.clear;
				}
				if (BackGroundAnimation.sInstance != null)
				{
					BackGroundAnimation.sInstance.SetBg(true);
				}
			}
			UIController.CloseShutter(true);
			TouchController.m_TouchableFlag = false;

			StartOpen();
			m_Reverb_X = 0.0f;
			m_Reverb_Y = 0.0f;
			m_State = PanelState.OPEN;
			break;
		case PanelState.OPEN:
			Open();
			if (!IsPlayingAnimation())
			{
				m_State = PanelState.FINISH_OPEN;
			}
			break;
		case PanelState.FINISH_OPEN:
			FinishOpen();
			m_State = PanelState.OPENED;
			TutorialController.OnFinishOpenDialog(gameObject.name);
			break;
		case PanelState.OPENED:
			Opened();
			UpdateScroll();
			break;
		case PanelState.START_CLOSE:
			StartClose();
			if (!m_TutorialFlag && IsBackgroundEnable())
			{
				exSpriteBorder bg = (UIController.sInstance != null) ? UIController.sInstance.m_BackGround : null;
				DialogBase under = Singleton<DialogManager>.I.CoveredPanel;
				if (under != null)
				{
					if (bg != null)
					{
						Vector3 pos = bg.transform.position;
						bg.transform.position = new Vector3(pos.x, pos.y, under.transform.position.z + 3);
					}
				}
				else
				{
					if (bg != null)
					{
						bg.transform.localPosition = new Vector3(0, 0, 440);
					}
					if (BackGroundAnimation.sInstance != null)
					{
						BackGroundAnimation.sInstance.SetBg(false);
					}
				}
			}
			m_State = PanelState.CLOSE;
			break;
		case PanelState.CLOSE:
			Close();
			if (!IsPlayingAnimation())
			{
				m_State = PanelState.FINISH_CLOSE;
				FinishClosing();
			}
			break;
		}
	}

	/// <summary>
	/// Starts opening this dialog in front of the others; DialogShopOrder opens without animation.
	/// </summary>
	public void PlayOpenAnimation(string animationName, DialogBase panel)
	{
		if (panel == null)
		{
			panel = this;
		}
		_LoadTexture();
		if (!panel.gameObject.activeSelf)
		{
			panel.gameObject.SetActive(true);
		}
		if (panel.name != "DialogShopOrder")
		{
			PlayAnimation(animationName);
		}
		panel.m_IsOpen = true;
		panel.m_State = PanelState.START_OPEN;
		Singleton<DialogManager>.I.PushDialog(panel);
	}

	/// <summary>Starts closing; a null action keeps one set earlier.</summary>
	public void PlayCloseAnimation(string animationName, Action afterAct = null)
	{
		if (afterAct != null)
		{
			m_AfterCloseAction = afterAct;
		}
		PlayAnimation(animationName);
		m_State = PanelState.START_CLOSE;
	}

	public void CloseNonAnimation(Action afterAct = null)
	{
		if (afterAct != null)
		{
			m_AfterCloseAction = afterAct;
		}
		m_NowPlayAnimName = string.Empty;
		m_State = PanelState.FINISH_CLOSE;
		FinishClosing();
	}

	/// <summary>Closes this dialog with its close animation.</summary>
	public void CloseDialog(Action afterAct = null)
	{
		if (!m_IsOpen || m_State == PanelState.START_CLOSE || m_State == PanelState.CLOSE)
		{
			if (afterAct != null && !m_IsOpen)
			{
				afterAct();
			}
			return;
		}
		PlayCloseAnimation(CLOSE_ANIMATION, afterAct);
	}

	/// <summary>
	/// Reads the first touch (or the mouse) through the UI camera and drives the buttons, the scroll
	/// object and the UI objects that can be dragged. The Back key acts as the close button.
	/// </summary>
	protected virtual void CheckTouch()
	{
		if (m_IsAutoScrolling)
		{
			return;
		}

		Camera camera = m_UICamera;
		RaycastHit hit;
		if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
		{
			TouchPhase phase = TouchPhase.Canceled;
			Vector3 position = Vector3.zero;

			if (Input.touchCount > 0)
			{
				phase = Input.GetTouch(0).phase;
				position = Input.GetTouch(0).position;
			}
			else if (Input.GetMouseButtonDown(0))
			{
				phase = TouchPhase.Began;
				m_PrevInputPosition = Input.mousePosition;
			}
			else if (m_PrevInputPosition == Input.mousePosition && Input.GetMouseButton(0))
			{
				phase = TouchPhase.Stationary;
				position = Input.mousePosition;
			}
			else if (m_PrevInputPosition != Input.mousePosition && Input.GetMouseButton(0))
			{
				phase = TouchPhase.Moved;
				position = Input.mousePosition;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				phase = TouchPhase.Ended;
			}

			if (phase == TouchPhase.Began)
			{
				TouchBegan(hit, position, camera);
			}
			else if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
			{
				TouchMoved(hit, position, camera);
			}
			else if (phase == TouchPhase.Ended)
			{
				TouchEnded(hit);
			}
		}
		else if (!Input.GetMouseButton(0) && Input.touchCount == 0)
		{
			m_Touching = false;
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnEscape();
		}
	}

	private void TouchBegan(RaycastHit hit, Vector3 position, Camera camera)
	{
		ButtonManager button = hit.transform.GetComponent<ButtonManager>();
		m_LastTouchObj = hit.transform.gameObject;
		m_Touching = true;
		// A mouse press stored its position when the button went down.
		if (Input.touchCount > 0)
		{
			m_PrevInputPosition = position;
		}
		m_ScrollTouchBeganPos = camera.ScreenToWorldPoint(m_PrevInputPosition);
		m_ScrollTouchNowPos = m_ScrollTouchBeganPos;
		m_ScrollTouchOldNowPos = m_ScrollTouchBeganPos;
		if (m_ScrollState != ScrollState.NONE && m_ScrollObj != null)
		{
			m_TouchObjBeganPos = m_ScrollObj.transform.localPosition;
		}

		switch (hit.transform.tag)
		{
		case "Button":
		case "ScrollerButton":
			ButtonCheck(button, "Began");
			break;
		case "NonAnimButton":
			ButtonCheck(button, "Began", true);
			break;
		case "TransparentButton":
			if (button != null)
			{
				button.OnTouchBeganCallBack();
			}
			break;
		case "UIObject":
			if (!TutorialController.PlayingOrderTutorial())
			{
				m_MoveUIFlag = true;
				m_MoveUIBeganPos = m_LastTouchObj.transform.localPosition;
				Animation anim = m_LastTouchObj.GetComponent<Animation>();
				if (anim != null)
				{
					anim.Play("SelectObjectAnimation");
				}
				OrderUserItem orderUserObj = m_LastTouchObj.GetComponent<OrderUserItem>();
				if (orderUserObj != null)
				{
					orderUserObj.SetVisiblity(true);
				}
			}
			break;
		}

		m_TouchMoveCount = 0;
		m_TouchStayCount = 0;
		m_Reverb_X = 0.0f;
		m_Reverb_Y = 0.0f;
		m_ScrollFlag = false;
		m_LongTouchUIObjectTimer = 0.0f;
		m_LastAddUIObjectTime = 0.1f;
		ResetFlick();
	}

	private void TouchMoved(RaycastHit hit, Vector3 position, Camera camera)
	{
		if (m_MoveUIFlag)
		{
			if (m_LastTouchObj == null || m_LastTouchObj.tag != "UIObject")
			{
				m_MoveUIFlag = false;
				return;
			}
			m_MoveUITouchNowPos = camera.ScreenToWorldPoint(position);
			// The object is held 30 above the finger and keeps its depth.
			Vector3 vec = m_MoveUITouchNowPos - m_ScrollTouchBeganPos;
			m_LongTouchUIObjectTimer += Time.deltaTime;
			m_LastTouchObj.transform.localPosition = new Vector3(vec.x + m_MoveUIBeganPos.x, vec.y + m_MoveUIBeganPos.y + 30.0f, m_MoveUIBeganPos.z);
			// Held near where it began, one more item every 0.1 seconds.
			if (Vector3.Distance(m_MoveUITouchNowPos, m_ScrollTouchBeganPos) < 100.0f &&
				m_LongTouchUIObjectTimer > m_LastAddUIObjectTime + 0.1f)
			{
				OrderUserItem orderUserObj = m_LastTouchObj.GetComponent<OrderUserItem>();
				if (orderUserObj != null)
				{
					orderUserObj.AddItemSingle();
				}
				m_LastAddUIObjectTime = m_LongTouchUIObjectTimer;
			}
			return;
		}

		ButtonManager button = hit.transform.GetComponent<ButtonManager>();
		m_ScrollTouchNowPos = camera.ScreenToWorldPoint(position);
		Vector2 vec2 = (Vector2)(m_ScrollTouchNowPos - m_ScrollTouchBeganPos);
		if (hit.transform.tag == "Scroller" || hit.transform.tag == "ScrollerButton")
		{
			if (button != null)
			{
				if (m_LastTouchObj != hit.transform.gameObject)
				{
					if (m_LastTouchObj != null)
					{
						ButtonManager lastButton = m_LastTouchObj.GetComponent<ButtonManager>();
						if (lastButton != null)
						{
							lastButton.StartAnimation("Release");
						}
					}
					m_LastTouchObj = hit.transform.gameObject;
				}
				button.OnTouchMoveCallBack();
			}

			if (m_ScrollState == ScrollState.WIDTH && m_ScrollObj != null)
			{
				Vector3 p = m_ScrollObj.transform.localPosition;
				m_ScrollObj.transform.localPosition = new Vector3(vec2.x + m_TouchObjBeganPos.x, p.y, p.z);
			}
			else if (m_ScrollState == ScrollState.HEIGHT && m_ScrollObj != null)
			{
				Vector3 p = m_ScrollObj.transform.localPosition;
				m_ScrollObj.transform.localPosition = new Vector3(p.x, vec2.y + m_TouchObjBeganPos.y, p.z);
			}
		}
		else if (m_LastTouchObj != hit.transform.gameObject && m_LastTouchObj != null)
		{
			// The finger left the button it pressed.
			ButtonManager lastButton = m_LastTouchObj.GetComponent<ButtonManager>();
			if (lastButton != null)
			{
				m_LastTouchObj = null;
				if (lastButton.FocusOutIsReleaseFlag)
				{
					ButtonCheck(lastButton, "Moved", lastButton.tag == "NonAnimButton");
				}
			}
		}

		// A resting frame adds 1000, so a pause before release makes the fling small; moving on
		// after a pause counts again from the paused frames.
		m_TouchMoveCount++;
		if (Vector2.Distance(m_ScrollTouchOldNowPos, m_ScrollTouchNowPos) < 0.3f)
		{
			m_TouchMoveCount += 1000;
			m_TouchStayCount++;
		}
		if (Vector2.Distance(m_ScrollTouchOldNowPos, m_ScrollTouchNowPos) > 1.0f && m_TouchMoveCount > 1000)
		{
			m_TouchMoveCount = m_TouchStayCount;
		}
		// Past 100 units from the start the touch is a scroll.
		if (Vector2.Distance(m_ScrollTouchBeganPos, m_ScrollTouchNowPos) > 100.0f)
		{
			m_ScrollFlag = true;
		}
		m_ScrollTouchOldNowPos = m_ScrollTouchNowPos;
	}

	private void TouchEnded(RaycastHit hit)
	{
		m_Touching = false;
		if (m_MoveUIFlag)
		{
			if (m_LastTouchObj != null)
			{
				OrderUserItem orderUserObj = m_LastTouchObj.GetComponent<OrderUserItem>();
				if (orderUserObj != null)
				{
					orderUserObj.AddItemSingle();
					orderUserObj.ResetPosition();
					Animation anim = m_LastTouchObj.GetComponent<Animation>();
					if (anim != null)
					{
						anim.Play("ReleaseObjectAnimation");
					}
				}
			}
			m_MoveUIFlag = false;
			return;
		}

		ButtonManager button = hit.transform.GetComponent<ButtonManager>();
		bool sameObject = m_LastTouchObj != null && m_LastTouchObj == hit.transform.gameObject;
		switch (hit.transform.tag)
		{
		case "Button":
			if (button != null && sameObject)
			{
				m_LastTouchObj = null;
				ButtonCheck(button, "Ended");
			}
			break;
		case "NonAnimButton":
			if (button != null && sameObject)
			{
				m_LastTouchObj = null;
				ButtonCheck(button, "Ended", true);
			}
			break;
		case "ScrollerButton":
			// A scroll swallows the tap.
			if (button != null && !m_ScrollFlag)
			{
				m_LastTouchObj = null;
				ButtonCheck(button, "Ended");
			}
			break;
		case "TransparentButton":
			if (button != null && !m_ScrollFlag)
			{
				button.OnTouchEndCallBack();
			}
			break;
		case "UIObject":
			if (m_LastTouchObj != null)
			{
				OrderUserItem orderUserObj = m_LastTouchObj.GetComponent<OrderUserItem>();
				if (orderUserObj != null)
				{
					orderUserObj.ResetPosition();
				}
			}
			break;
		}

		if (m_LastTouchObj != null)
		{
			m_LastTouchObj.transform.localScale = Vector3.one;
			m_LastTouchObj = null;
		}

		if (m_TouchMoveCount != 0)
		{
			if (m_Flick.m_IsFlickEnable && m_ScrollObj != null)
			{
				if (m_TouchMoveCount < m_Flick.m_EnableFlickCount)
				{
					float localX = m_ScrollObj.transform.localPosition.x - m_Flick.m_PageIndex * m_Flick.m_PageSize;
					if (localX < 0 && Mathf.Abs(localX) > m_Flick.m_EnableFlickTravel)
					{
						m_Flick.m_PageIndex++;
					}
					else if (localX > 0 && Mathf.Abs(localX) > m_Flick.m_EnableFlickTravel)
					{
						m_Flick.m_PageIndex--;
					}
				}
				m_Flick.m_PageIndex = Mathf.Clamp(m_Flick.m_PageIndex, 0, Mathf.Max(0, m_Flick.m_MaxPageNum - 1));
				m_Flick.m_TargetPos = m_Flick.m_PageIndex * m_Flick.m_PageSize;
				m_Flick.m_StoreTime = 0.0f;
			}
			else
			{
				// Momentum is the average move per counted frame.
				m_Reverb_X = (m_ScrollTouchNowPos.x - m_ScrollTouchBeganPos.x) / m_TouchMoveCount;
				m_Reverb_Y = (m_ScrollTouchNowPos.y - m_ScrollTouchBeganPos.y) / m_TouchMoveCount;
			}
		}
	}

	/// <summary>Calls the button's callbacks for a touch step and plays its press animation.</summary>
	public void ButtonCheck(ButtonManager button, string touchType, bool nonAnim = false)
	{
		if (button == null)
		{
			return;
		}
		switch (touchType)
		{
		case "Began":
			if (button.MethodToInvoke != null)
			{
				button.OnTouchBeganCallBack();
			}
			if (!nonAnim)
			{
				button.StartAnimation("Press");
			}
			break;
		case "Moved":
			if (button.MethodToMoved != null)
			{
				button.OnTouchMoveCallBack();
			}
			if (!nonAnim)
			{
				button.StartAnimation("Release");
			}
			break;
		case "Ended":
			if (button.MethodToEnded != null)
			{
				button.OnTouchEndCallBack();
			}
			if (!nonAnim)
			{
				button.StartAnimation("Release");
			}
			break;
		}
	}

	/// <summary>Stops the page easing so the page follows the finger.</summary>
	protected void ResetFlick()
	{
		m_Flick.m_StoreTime = FLICK_TIME;
		if (m_ScrollObj != null)
		{
			m_Flick.m_TargetPos = m_ScrollObj.transform.localPosition.x;
		}
	}

	/// <summary>
	/// The Back key acts as a press of the hidden "CloseButton", so dialogs handle it in
	/// ButtonReleased.
	/// </summary>
	public virtual void OnEscape()
	{
		if (m_BackKeyButton == null)
		{
			GameObject obj = new GameObject("CloseButton");
			obj.transform.parent = transform;
			m_BackKeyButton = obj.AddComponent<ButtonManager>();
			m_BackKeyButton.CallBackClass = gameObject;
		}
		ButtonReleased(m_BackKeyButton);
	}

	/// <summary>Eases a flicked page to its rest, or lets a released scroll run on and slow down.</summary>
	private void UpdateScroll()
	{
		if (m_Touching || m_ScrollObj == null)
		{
			return;
		}
		Vector3 pos = m_ScrollObj.transform.localPosition;
		if (m_Flick.m_IsFlickEnable)
		{
			if (m_Flick.m_StoreTime < FLICK_TIME)
			{
				m_Flick.m_StoreTime += Time.deltaTime;
				float x = (m_Flick.m_StoreTime >= FLICK_TIME) ? m_Flick.m_TargetPos : Mathf.Lerp(pos.x, m_Flick.m_TargetPos, 0.3f);
				m_ScrollObj.transform.localPosition = new Vector3(x, pos.y, pos.z);
			}
			return;
		}
		if (m_ScrollState == ScrollState.WIDTH && m_Reverb_X != 0.0f)
		{
			m_ScrollObj.transform.localPosition = new Vector3(pos.x + m_Reverb_X, pos.y, pos.z);
			m_Reverb_X = (Mathf.Abs(m_Reverb_X) < 0.01f) ? 0.0f : m_Reverb_X * REVERB_RATE;
		}
		else if (m_ScrollState == ScrollState.HEIGHT && m_Reverb_Y != 0.0f)
		{
			m_ScrollObj.transform.localPosition = new Vector3(pos.x, pos.y + m_Reverb_Y, pos.z);
			m_Reverb_Y = (Mathf.Abs(m_Reverb_Y) < 0.01f) ? 0.0f : m_Reverb_Y * REVERB_RATE;
		}
	}

	/// <summary>Takes the dialog away at once, as replaced by another: no close steps but its last.</summary>
	internal void Dismiss()
	{
		FinishClose();
		m_IsOpen = false;
		m_Touching = false;
		m_State = PanelState.FINISH_CLOSE;
		_UnloadTexture();
		gameObject.SetActive(false);
	}

	private void FinishClosing()
	{
		// Touch stays blocked while speech or an extended shop purchase runs.
		if (!SpeechManager.m_SpeechingFlag && !ShopDialog.m_BuyExtendShop)
		{
			TouchController.m_TouchableFlag = true;
		}

		FinishClose();
		m_IsOpen = false;
		m_Touching = false;
		Singleton<DialogManager>.I.PopDialog(this);
		if (Singleton<DialogManager>.I.ForefrontPanel != null)
		{
			TouchController.m_TouchableFlag = false;
		}
		_UnloadTexture();
		// The close animation took the dialog away; without it the closed dialog would still catch
		// touches.
		gameObject.SetActive(false);

		if (m_AfterCloseAction != null)
		{
			Action act = m_AfterCloseAction;
			m_AfterCloseAction = null;
			act();
		}
	}

	private void PlayAnimation(string animationName)
	{
		m_NowPlayAnimName = animationName;
		Animation anim = GetComponent<Animation>();
		if (anim != null && !string.IsNullOrEmpty(animationName))
		{
			anim.Play(animationName);
		}
	}

	private bool IsPlayingAnimation()
	{
		Animation anim = GetComponent<Animation>();
		return anim != null && !string.IsNullOrEmpty(m_NowPlayAnimName) && anim.IsPlaying(m_NowPlayAnimName);
	}

	protected void _LoadTexture()
	{
		foreach (Material material in m_usedMaterial)
		{
			TextureManager.Retain(material);
		}
	}

	protected void _UnloadTexture()
	{
		foreach (Material material in m_usedMaterial)
		{
			TextureManager.Release(material);
		}
	}
}
