/*
 * Drives a two-tab friend dialog: one tab shows the player's invite code and remaining invite
 * count fetched through WebRequest, the other takes a friend's code typed into a Keyboard
 * component and submits it. StartOpen localizes labels, binds the tab buttons to a UI camera,
 * clears input and opens the invite tab; ButtonReleased then routes presses by GameObject name.
 * The invite info response sets m_AlreadyInputSerialFlag, which decides whether the serial tab
 * shows the input form or an already-entered notice. m_PushOkButtonFlag blocks a second submission
 * while FriendInvite is pending.
 */
using UnityEngine;

/// <summary>
/// „Éï„É¨„É≥„ÉâÊãõÂæÖ„ÉÄ„Ç§„Ç¢„É≠„Ç∞
/// </summary>
public class FriendDialog : PanelManager
{
    private const int FriendMaxCount = 10;

    //--------------------------------
    public GameObject m_InviteGameObject;
    
    /// <summary>
    /// These three panels are shown one at a time; each of the three UISet methods activates
    /// exactly one of them.
    /// </summary>
    public GameObject m_InputSerialGameObject;
    
    public GameObject m_AlreadyInputSerialGameObject;
    
    //--------------------------------
    public exSpriteBorder m_InviteButton;
    
    public exSpriteBorder m_InputSerialButton;
    
    public TextMeshHelper m_InviteButtonText;
    
    public TextMeshHelper m_InputSerialButtonText;
    
    public TextMeshHelper m_FriendTitle;
    
    public TextMeshHelper m_FriendSubTitle;
    
    public TextMeshHelper m_FriendCountText;
    
    public TextMeshHelper m_FiendCodeTitle;
    
    public TextMeshHelper m_FiendCodeText;

    public TextMeshHelper m_CopyText;
    
    public TextMeshHelper m_MailText;
    
    public TextMeshHelper m_TwitterText;
    
    public TextMeshHelper m_LineText;
    
    public TextMeshHelper m_FaceBookText;
    
    /// <summary>
    /// Set only while a keyboard opened from InputButton is showing, and cleared in its callback
    /// whatever the result.
    /// </summary>
    private Keyboard m_CurrentKeyboard;
    
    public Keyboard m_InputButton;
    
    public TextMeshHelper m_InputSubTitle;
    
    public TextMeshHelper m_InputAttentionText;
    
    public TextMeshHelper m_FailureText;
    
    public TextMeshHelper m_InputText;
    
    public TextMeshHelper m_FriendCode;
    
    public TextMeshHelper m_AlreadyInputText;
    
    //--------------------------------
    private string m_InviteCode = string.Empty;
    
    /// <summary>
    /// Tab highlight: the selected tab gets this colored border with white text, the other a white
    /// border with the dark text color below.
    /// </summary>
    private Color m_ActiveBgBorderColor = new Color(0.9f, 0.435f, 0.06f, 1.0f);
    
    private Color m_NonActiveBgBorderColor = Color.white;
    
    private Color m_ActiveTextColor = Color.white;
    
    private Color m_NonActiveTextColor = new Color(0.23f, 0.114f, 0.00f, 1.0f);
    
    //--------------------------------
    private bool m_PushOkButtonFlag = false;
    
    //--------------------------------
    private bool m_AlreadyInputSerialFlag = false;
    
    //--------------------------------
    public override void ButtonReleased( ButtonManager iButton )
	{
		// Cases must match GameObject names in the scene; names not listed fall to default and are
		// ignored.
		switch (iButton.name)
        {
            case "CloseButton":
              UIController.CloseDialog(base.name);
                break;

          case "InviteButton":
				InviteUISet();
                break;

            case "SerialInputButton":
                // This flag comes from the latest invite info response, so until one arrives it
                // keeps its false default and the input form is shown.
                if (m_AlreadyInputSerialFlag)
                {
                    AlreadyInputSerialUISet();
                }
                else
                {
                    InputSerialUISet();
                }
                break;

            case "CopyButton":
                Native.CopyText(m_InviteCode);
                break;

            case "MailButton":
                break;

            case "TwitterButton":
                break;

            case "LineButton":
                break;

            case "FaceBookButton":
                break;

            case "InputButton":
                m_CurrentKeyboard = m_InputButton.GetComponent<Keyboard>();
                // The callback does nothing with the typed text; InputCheck later reads the code
                // from m_InputButton.GetText().
                m_CurrentKeyboard.Open((Keyboard.RESULT result, string text) =>
                {
                    if (result == Keyboard.RESULT.SUCCESS)
                    {

                    }
                    m_CurrentKeyboard = null;
                });
                break;

            case "OkButton":
                // InputCheck ignores this press while an earlier submission is still awaiting its
                // callback.
                InputCheck();
                break;

            default:
                break;
        }
    }
    
    /// <summary>
    /// ÈñãÂßãÊôÇ
    /// </summary>
    //--------------------------------
    protected override void StartOpen()
	{
        // Labels and render cameras are set before InviteUISet shows the invite tab and requests
        // its data.
        TextSet();
        BorderCameraSet();
        m_InputButton.Clear();
        InviteUISet();
        // The serial tab button is hidden here and re-enabled by the invite info callback in
        // InviteUISet.
        m_InputSerialButton.gameObject.SetActive(false);
    }
    //--------------------------------
    protected override void Open()
	{
	
	}
    //--------------------------------
    protected override void FinishOpen()
	{
	
	}
    //--------------------------------
    protected override void Opened()
	{
        CheckTouch();
    }
    
    /// <summary>
    /// ÈñãÂßãÊôÇ
    /// </summary>
    //--------------------------------
    protected override void StartClose()
    {

    }
    //--------------------------------
    protected override void Close()
    {

    }
    //--------------------------------
    protected override void FinishClose()
    {
        // The dialog's GameObject is switched off once closing finishes.
        gameObject.SetActive(false);
    }
    
    //--------------------------------
    private void TextSet()
    {
        m_InputSerialButtonText.SetTextByKeyString("INPUT_SERIALCODE");
        m_InviteButtonText.SetTextByKeyString("INVITE_FRIEND");
        
        m_FriendTitle.SetTextByKeyString("FRIEND_TITLE");
        m_FriendSubTitle.SetTextByKeyString("FRIEND_SUBTITLE");
        m_FriendCode.SetTextByKeyString("INVITE_CODE_TITLE");
        m_CopyText.SetTextByKeyString("COPY");
        m_MailText.SetTextByKeyString("MAIL");
        m_TwitterText.SetTextByKeyString("TWITTER");
        m_LineText.SetTextByKeyString("LINE");
        m_FaceBookText.SetTextByKeyString("FACEBOOK");

        m_InputSubTitle.SetTextByKeyString("FRIEND_SERIALCODE_SUBTITLE");
        m_InputAttentionText.SetTextByKeyString("INPUT_ATTENTION");
        m_FailureText.SetTextByKeyString("INPUT_FAILURE");
        m_InputText.SetTextByKeyString("INPUT");
        m_AlreadyInputText.SetTextByKeyString("ALREADY_INPUT_FRIEND_SERIAL");
    }

    //--------------------------------
    private void InviteUISet()
    {
        m_InviteGameObject.SetActive(true);
        m_InputSerialGameObject.SetActive(false);
        m_AlreadyInputSerialGameObject.SetActive(false);

        m_InviteButton.color = m_ActiveBgBorderColor;
        m_InviteButtonText.SetColor(m_ActiveTextColor);
        m_InputSerialButton.color = m_NonActiveBgBorderColor;
        m_InputSerialButtonText.SetColor(m_NonActiveTextColor);

        // The selected tab's collider is turned off so it cannot be pressed again, the other tab's
        // is turned on; a button without a BoxCollider is still recolored.
        var inviteCollider = m_InviteButton.GetComponent<BoxCollider>();
        if (inviteCollider != null)
        {
            inviteCollider.enabled = false;
        }

        var inputCollider = m_InputSerialButton.GetComponent<BoxCollider>();
        if (inputCollider != null)
        {
            inputCollider.enabled = true;
        }

        // Each switch to this tab sends a new request; the callback fills in the count, code and
        // already-input flag when it returns.
        WebRequest.sInstance.GetFriendInviteInfo( result =>
        {
            // Remaining invites are max minus used: maxInviteCount 10 and inviteCount 3 put 7 into
            // the localized FRIEND_COUNT format string.
            m_FriendCountText.SetText(string.Format(GameString.GetString("FRIEND_COUNT", false, true), result.maxInviteCount - result.inviteCount));
            m_InviteCode = result.inviteCode;
            m_FiendCodeText.SetText(m_InviteCode);
			m_AlreadyInputSerialFlag = result.alreadyInvite;

            m_InputSerialButton.gameObject.SetActive(true);
        } );

        // Switching to this tab also clears the submit guard, so the OK button is accepted again.
        m_PushOkButtonFlag = false;
    }

    //--------------------------------
    private void BorderCameraSet()
    {

        Camera targetCamera = null;
        if (UIController.sInstance != null)
        {
            targetCamera = UIController.sInstance.m_UICamera;
        }
        else
        {
            // Without a UIController instance the camera is looked up by the object name
            // TitleCamera; if neither path yields a camera, the buttons keep their current
            // renderCamera.
            targetCamera = GameObject.Find("TitleCamera").camera;
        }

        if (targetCamera != null)
        {
            m_InviteButton.renderCamera = targetCamera;
            m_InputSerialButton.renderCamera = targetCamera;
        }

    }

    //--------------------------------
    private void InputSerialUISet()
    {
        m_InviteGameObject.SetActive(false);
        m_InputSerialGameObject.SetActive(true);
        m_AlreadyInputSerialGameObject.SetActive(false);

        m_InviteButton.color = m_NonActiveBgBorderColor;
        m_InviteButtonText.SetColor(m_NonActiveTextColor);
        m_InputSerialButton.color = m_ActiveBgBorderColor;
        m_InputSerialButtonText.SetColor(m_ActiveTextColor);

        var inviteCollider = m_InviteButton.GetComponent<BoxCollider>();
        if (inviteCollider != null)
        {
            inviteCollider.enabled = true;
        }

        var inputCollider = m_InputSerialButton.GetComponent<BoxCollider>();
        if (inputCollider != null)
        {
            inputCollider.enabled = false;
        }

        // Each visit to the input form hides the previous failure message and clears m_FriendCode,
        // which TextSet had filled from INVITE_CODE_TITLE.
        m_FailureText.gameObject.SetActive(false);
        m_FriendCode.SetText(string.Empty);
    }
    
    private void AlreadyInputSerialUISet()
    {
        m_InviteGameObject.SetActive(false);
        m_InputSerialGameObject.SetActive(false);
        m_AlreadyInputSerialGameObject.SetActive(true);

        m_InviteButton.color = m_NonActiveBgBorderColor;
        m_InviteButtonText.SetColor(m_NonActiveTextColor);
        // Highlights the serial tab like InputSerialUISet, but shows the already-entered panel and
        // leaves the failure label and typed text as they were.
        m_InputSerialButton.color = m_ActiveBgBorderColor;
        m_InputSerialButtonText.SetColor(m_ActiveTextColor);

        var inviteCollider = m_InviteButton.GetComponent<BoxCollider>();
        if (inviteCollider != null)
        {
            inviteCollider.enabled = true;
        }

        var inputCollider = m_InputSerialButton.GetComponent<BoxCollider>();
        if (inputCollider != null)
        {
            inputCollider.enabled = false;
        }
    }
    

    //--------------------------------
    private void InputCheck()
    {

        // The guard stays true from sending until either callback runs, so repeated OK presses
        // send only one request.
        if (!m_PushOkButtonFlag)
        {
            m_PushOkButtonFlag = true;
            
            // The submitted code is the Keyboard's current text; success requests the present
            // list, failure runs InputFailure.
            WebRequest.sInstance.FriendInvite(
                m_InputButton.GetText(),
                () =>
                {
                    m_PushOkButtonFlag = false;
                    WebRequest.sInstance.GetPresentList();
                    Debug.Log("invite!!!");
                },
                () =>
                {
                    m_PushOkButtonFlag = false;                    
                    Debug.Log("failer");
                    InputFailure();
                } );

        }

    }

    //--------------------------------
    private void InputSccess()
    {
    }

    //--------------------------------
    private void InputFailure()
    {
        // Clears the typed code and shows the failure label.
        m_InputButton.Clear();

        // Only visibility changes here; InputSerialUISet hides the label again on the next visit
        // to the input form.
        if (m_FailureText != null)
        {
            m_FailureText.gameObject.SetActive(true);
        }

    }
}
