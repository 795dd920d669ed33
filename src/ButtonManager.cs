using UnityEngine;

/// <summary>
/// A tappable object. Its touch steps are sent as messages (ButtonPressed, ButtonMoved,
/// ButtonReleased by default) with the button as argument to CallBackClass, or up its parents when
/// no receiver is set. Dialogs feed the buttons inside them from their own CheckTouch; the buttons
/// outside any dialog (the screen's buttons, and objects on the island) are fed here, by a ray from
/// the UI camera and then, when touch is free, from the game camera.
/// </summary>
public class ButtonManager : MonoBehaviour
{
	private const float PRESS_SCALE = 0.9f;

	public GameObject CallBackClass = null;
	public string MethodToInvoke = "ButtonPressed";
	public string MethodToMoved = "ButtonMoved";
	public string MethodToEnded = "ButtonReleased";
	/// <summary>Leaving the button while held lets it go (release animation and moved message).</summary>
	public bool FocusOutIsReleaseFlag = true;
	/// <summary>No press animation.</summary>
	public bool m_NonAnimFlag = false;

	private Vector3 m_DefaultScale = Vector3.one;
	private bool m_HasDefaultScale = false;

	private static int s_CheckedFrame = -1;
	private static ButtonManager s_PressedButton = null;

	void Awake()
	{
		if (!m_HasDefaultScale)
		{
			m_DefaultScale = transform.localScale;
			m_HasDefaultScale = true;
		}
	}

	void Update()
	{
		// One ray a frame serves every free button.
		if (s_CheckedFrame == Time.frameCount)
		{
			return;
		}
		s_CheckedFrame = Time.frameCount;
		CheckFreeButtons();
	}

	/// <summary>The scale the press animation returns to.</summary>
	public void SetDefaultScale(Vector3 scale)
	{
		m_DefaultScale = scale;
		m_HasDefaultScale = true;
		transform.localScale = scale;
	}

	/// <summary>"Press" shrinks the button a little, "Release" gives back its scale.</summary>
	public void StartAnimation(string name)
	{
		if (m_NonAnimFlag)
		{
			return;
		}
		Animation anim = GetComponent<Animation>();
		if (anim != null && anim.GetClip(name) != null)
		{
			anim.Play(name);
			return;
		}
		switch (name)
		{
		case "Press":
			transform.localScale = new Vector3(m_DefaultScale.x * PRESS_SCALE, m_DefaultScale.y * PRESS_SCALE, m_DefaultScale.z);
			break;
		case "Release":
			transform.localScale = m_DefaultScale;
			break;
		}
	}

	public void OnTouchBeganCallBack()
	{
		Send(MethodToInvoke);
	}

	public void OnTouchMoveCallBack()
	{
		Send(MethodToMoved);
	}

	public void OnTouchEndCallBack()
	{
		Send(MethodToEnded);
	}

	private void Send(string method)
	{
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		if (CallBackClass != null)
		{
			CallBackClass.SendMessage(method, this, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			gameObject.SendMessageUpwards(method, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>A button inside a dialog is driven by that dialog.</summary>
	private bool IsInDialog()
	{
		return GetComponentInParent<DialogBase>() != null || GetComponentInParent<PanelManager>() != null;
	}

	private static void CheckFreeButtons()
	{
		// An open dialog covers the screen and reads the touches itself.
		if (Singleton<DialogManager>.I.ForefrontPanel != null || PanelManager.IsVisible())
		{
			if (s_PressedButton != null)
			{
				s_PressedButton.StartAnimation("Release");
				s_PressedButton = null;
			}
			return;
		}

		TouchPhase phase;
		Vector3 position;
		if (!ReadTouch(out phase, out position))
		{
			return;
		}

		switch (phase)
		{
		case TouchPhase.Began:
			s_PressedButton = HitButton(position);
			if (s_PressedButton != null)
			{
				s_PressedButton.OnTouchBeganCallBack();
				s_PressedButton.StartAnimation("Press");
			}
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			if (s_PressedButton != null && s_PressedButton.FocusOutIsReleaseFlag && HitButton(position) != s_PressedButton)
			{
				ButtonManager left = s_PressedButton;
				s_PressedButton = null;
				left.OnTouchMoveCallBack();
				left.StartAnimation("Release");
			}
			break;
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			if (s_PressedButton != null)
			{
				ButtonManager pressed = s_PressedButton;
				s_PressedButton = null;
				pressed.StartAnimation("Release");
				if (phase == TouchPhase.Ended && HitButton(position) == pressed)
				{
					pressed.OnTouchEndCallBack();
				}
			}
			break;
		}
	}

	/// <summary>The first touch, or the left mouse button when nothing touches the screen.</summary>
	private static bool ReadTouch(out TouchPhase phase, out Vector3 position)
	{
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			phase = touch.phase;
			position = touch.position;
			return true;
		}
		position = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			phase = TouchPhase.Began;
			return true;
		}
		if (Input.GetMouseButtonUp(0))
		{
			phase = TouchPhase.Ended;
			return true;
		}
		if (Input.GetMouseButton(0))
		{
			phase = TouchPhase.Moved;
			return true;
		}
		phase = TouchPhase.Canceled;
		return false;
	}

	/// <summary>
	/// The free button under a screen point. What the UI camera sees comes first and hides the
	/// island; the island answers only while touch is free.
	/// </summary>
	private static ButtonManager HitButton(Vector3 screenPos)
	{
		RaycastHit hit;
		Camera uiCamera = UICamera.Get();
		if (uiCamera != null && Physics.Raycast(uiCamera.ScreenPointToRay(screenPos), out hit) && UIController.IsUIObject(hit.transform))
		{
			return FreeButton(hit);
		}
		Camera gameCamera = GameCamera.Get();
		if (gameCamera != null && TouchController.m_TouchableFlag && Physics.Raycast(gameCamera.ScreenPointToRay(screenPos), out hit))
		{
			return FreeButton(hit);
		}
		return null;
	}

	private static ButtonManager FreeButton(RaycastHit hit)
	{
		ButtonManager button = hit.transform.GetComponent<ButtonManager>();
		if (button == null || !button.enabled || button.IsInDialog())
		{
			return null;
		}
		return button;
	}
}
