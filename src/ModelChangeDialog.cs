/*
 * Runs a login dialog whose views are switched by turning child objects on and off: a first view,
 * a mail and password view, and a forget view that serves either as a password inquiry or, with
 * its register part, as account creation. Each button release comes into ButtonReleased and is
 * routed by the button object's name to keyboard input, validation or a view change. Two pieces of
 * state are shared: m_CurrentKeyboard holds the keyboard that is open until its callback clears
 * it, and m_QuestionsNum holds the chosen secret question, with -1 meaning none. Every opening
 * starts on the mail view. LoginCheck validates input before it either shows the register view or
 * authenticates, and a successful login sends the game back home on the new data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アドバンス版ログイン画面
/// </summary>
public class ModelChangeDialog : DialogBase
{
	[SerializeField]
	public GameObject m_First = null;

	[SerializeField]
	public GameObject m_Mail = null;

	[SerializeField]
	public GameObject m_Forget = null;

	[SerializeField]
	public GameObject m_Inquiry = null;

	[SerializeField]
	public GameObject m_Register = null;

	/// <summary>
	/// Set when a keyboard opens and set back to null in each keyboard callback in this class,
	/// whatever the result.
	/// </summary>
	Keyboard m_CurrentKeyboard = null;

	[SerializeField]
	public Keyboard m_MailInputButton = null;

	[SerializeField]
	public Keyboard m_PassWordInputButton = null;

	[SerializeField]
	public Keyboard m_ConfirmPassWordInputButton = null;

	[SerializeField]
	public TextMeshHelper m_MailButtonText = null;

	[SerializeField]
	public TextMeshHelper m_PassWordText1 = null;

	[SerializeField]
	public TextMeshHelper m_PassWordText2 = null;

	[SerializeField]
	public TextMeshHelper m_PassWordText3 = null;

	[SerializeField]
	public Keyboard m_ForgetMailInputButton = null;

	[SerializeField]
	public Keyboard m_ForgetQuestionAnswerInputButton = null;

	[SerializeField]
	public TextMeshHelper m_QuestionText = null;

	/// <summary>
	/// The secret question index, 0 to 3 for Question1 to Question4; ForgetUISet resets it to -1,
	/// which SendMail rejects.
	/// </summary>
	int m_QuestionsNum = 0;

	[SerializeField]
	public GameObject m_Questions = null;

	[SerializeField]
	public exSpriteBorder m_QuestionButton = null;

	/// <summary>
	/// Pulldown heights: index 0 is the open height (250) used by PulldownOn, and index 1 is the
	/// closed height (35) used by PulldownOff.
	/// </summary>
	float[] m_BorderVal = new float[] { 250f, 35f };

	/*********************
	開始時に呼ばれる
	**********************/
	protected override void StartOpen()
	{
		TextSet();
		// Each opening shows the mail view with both inputs cleared, so a reopened dialog shows no
		// earlier mail or password.
		MailUISet();
	}

	/*********************
	開いている途中で呼ばれる
	**********************/
	protected override void Open()
	{
		// 特に無し
	}

	/*********************
	開き終わった時に呼ばれる
	**********************/
	protected override void FinishOpen()
	{
		// 特に無し
	}

	/*********************
	開いている時に毎フレーム呼ばれる
	**********************/
	protected override void Opened()
	{
		CheckTouch();
	}

	/*********************
	閉じ始めに呼ばれる
	**********************/
	protected override void StartClose()
	{
		// 特に無し
	}

	/*********************
	閉じている途中に呼ばれる
	**********************/
	protected override void Close()
	{
		// 特に無し
	}

	/*********************
	閉じ終わった時に呼ばれる
	**********************/
	protected override void FinishClose()
	{
		gameObject.SetActive(false);
	}
	/*********************
	ボタンが押された時に呼ばれる
	**********************/
	public override void ButtonReleased(ButtonManager iButton)
	{
		// Cases match the released button's GameObject name, so renaming a button in the scene
		// cuts it off from its case; names with no case do nothing.
		switch (iButton.name)
		{
			//閉じる
			case "CloseButton":
				UIController.CloseDialog(name);
				break;

			//まだメールを登録したことが無いボタン
			case "MailButton":
				MailUISet();
				break;

			case "MailInputButton":

				//バーチャルキーボードを呼び出す
				m_CurrentKeyboard = m_MailInputButton.GetComponent<Keyboard>();

				// The typed text stays in the keyboard and is read back later with GetText, as
				// LoginCheck does, not taken from this callback.
				m_CurrentKeyboard.Open((Keyboard.RESULT result, string text) =>
				{
					if (result == Keyboard.RESULT.SUCCESS)
					{

					}
					m_CurrentKeyboard = null;
				});

				break;

			case "PassWordInputButton":

				//バーチャルキーボードを呼び出す
				m_CurrentKeyboard = m_PassWordInputButton.GetComponent<Keyboard>();

				m_CurrentKeyboard.Open((Keyboard.RESULT result, string text) =>
				{
					if (result == Keyboard.RESULT.SUCCESS)
					{

					}
					m_CurrentKeyboard = null;
				});

				break;

			//ログイン処理
			case "LoginButton":
				LoginCheck();
				break;

			// A mail and password that the log-in takes lead on to the register view.
			case "RegisterButton":
				LoginCheck(true);
				break;

			case "ConfirmPassWordInputButton":
				// This uses the field directly, with no GetComponent lookup like the other inputs.
				m_CurrentKeyboard = m_ConfirmPassWordInputButton;
				m_CurrentKeyboard.Open((Keyboard.RESULT result, string text) => m_CurrentKeyboard = null);
				break;

			// The typed mail and password, with the confirmation, question and answer of the register
			// view, make the account, which then takes the island's backup.
			case "CreateAccountButton":
				// No field is checked before this call; the question index goes as its string, for
				// example "2" for Question3, or "-1" if no question was picked after the register
				// view opened.
				GameController.CreateAdvancedAccount(m_MailInputButton.GetText(), m_PassWordInputButton.GetText(), m_ConfirmPassWordInputButton.GetText(), m_QuestionsNum.ToString(), m_ForgetQuestionAnswerInputButton.GetText(), GameController.AdvancedBackup);
				break;

			//パスワード忘れた方ボタン
			case "InquiryButton":
				ForgetUISet();
				break;

			case "MailForgetInputButton":

				//バーチャルキーボードを呼び出す
				m_CurrentKeyboard = m_ForgetMailInputButton.GetComponent<Keyboard>();

				m_CurrentKeyboard.Open((Keyboard.RESULT result, string text) =>
				{
					if (result == Keyboard.RESULT.SUCCESS)
					{

					}
					m_CurrentKeyboard = null;
				});

				break;

			case "QuestionForgetButton":
				PulldownOn();
				break;

			case "Question1":
				// The four question buttons map to indexes 0 to 3 and show their own question
				// text, then close the pulldown and shrink its border.
				m_QuestionsNum = 0;
				m_QuestionText.SetTextByKeyString("ADVANCED_SECRET_Q1");
				PulldownOff();
				break;
			case "Question2":
				m_QuestionsNum = 1;
				m_QuestionText.SetTextByKeyString("ADVANCED_SECRET_Q2");
				PulldownOff();
				break;

			case "Question3":
				m_QuestionsNum = 2;
				m_QuestionText.SetTextByKeyString("ADVANCED_SECRET_Q3");
				PulldownOff();
				break;
			case "Question4":
				m_QuestionsNum = 3;
				m_QuestionText.SetTextByKeyString("ADVANCED_SECRET_Q4");
				PulldownOff();
				break;

			case "QuestionAnswerForgetInputButton":

				//バーチャルキーボードを呼び出す
				m_CurrentKeyboard = m_ForgetQuestionAnswerInputButton.GetComponent<Keyboard>();

				m_CurrentKeyboard.Open((Keyboard.RESULT result, string text) =>
				{
					if (result == Keyboard.RESULT.SUCCESS)
					{

					}
					m_CurrentKeyboard = null;
				});
				break;

			case "SendMailButton":
				SendMail();
				break;
		}
	}

	/// <summary>
	/// 表示をファーストに合わせる
	/// </summary>
	public void FirstUISet()
	{
		// This leaves m_Inquiry and m_Register as they are, since they only show inside the forget
		// view.
		m_First.SetActive(true);
		m_Mail.SetActive(false);
		m_Forget.SetActive(false);
	}

	/// <summary>
	/// 表示をメールに合わせる
	/// </summary>
	public void MailUISet()
	{
		m_First.SetActive(false);
		m_Mail.SetActive(true);
		m_Forget.SetActive(false);

		// Clears any earlier mail and password, so LoginCheck only sees what is typed after this
		// view opens.
		m_MailInputButton.Clear();
		m_PassWordInputButton.Clear();
	}

	/// <summary>
	/// 表示をパスワード忘れた方に合わせる
	/// </summary>
	public void ForgetUISet()
	{
		m_First.SetActive(false);
		m_Mail.SetActive(false);
		m_Forget.SetActive(true);
		m_Inquiry.SetActive(true);
		m_Register.SetActive(false);

		// -1 means no question has been chosen; it stays until a Question button is pressed, and
		// SendMail refuses it.
		m_QuestionsNum = -1;
		m_QuestionText.SetText(string.Empty);
		m_ForgetMailInputButton.Clear();
		m_ForgetQuestionAnswerInputButton.Clear();
	}

	/// <summary>
	/// The register view: the forget view's question and answer with the password's confirmation
	/// in place of the inquiry's parts.
	/// </summary>
	public void RegisterUISet()
	{
		// ForgetUISet runs first so its resets of the question and answer apply. Its settings of
		// m_Inquiry on and m_Register off are then reversed.
		ForgetUISet();
		m_Inquiry.SetActive(false);
		m_Register.SetActive(true);
		m_ConfirmPassWordInputButton.Clear();
	}

	/// <summary>
	/// テキストのセット
	/// </summary>
	public void TextSet()
	{
		m_MailButtonText.SetTextByKeyString("ADVANCED_LOGIN_QUIZ_TITLE");
		m_PassWordText1.SetTextByKeyString("ADVANCED_LOGIN_PASSWORD_FORGET_01");
		m_PassWordText2.SetTextByKeyString("ADVANCED_LOGIN_PASSWORD_FORGET_02");
		m_PassWordText3.SetTextByKeyString("ADVANCED_LOGIN_PASSWORD_FORGET_03");
	}

	/*********************
	ログインのチェック
	**********************/
	public void LoginCheck(bool register = false)
	{
		// Checks run in this order, and the first failure shows one OK dialog and returns: empty
		// mail, mail failing isAtMarkCheck, empty password, then a password shorter than 6
		// characters. For example, "abc12" has 5 characters and fails the last check.
		string mail = m_MailInputButton.GetText();
		string passWord = m_PassWordInputButton.GetText();

		if (string.IsNullOrEmpty(mail))
		{
			StartCoroutine(UIController.OpenOkDialog(string.Empty, GameString.GetString("ADVANCED_ERROR_MAIL"), null, null, false));
			return;
		}

		if (!GameController.isAtMarkCheck(mail))
		{
			StartCoroutine(UIController.OpenOkDialog(string.Empty, GameString.GetString("ADVANCED_ERROR_MAIL"), null, null, false));
			return;
		}

		if (string.IsNullOrEmpty(passWord))
		{
			StartCoroutine(UIController.OpenOkDialog(string.Empty, GameString.GetString("ADVANCED_ERROR_PASSWORD_0001"), null, null, false));
			return;
		}

		if (passWord.Length < 6)
		{
			StartCoroutine(UIController.OpenOkDialog(string.Empty, GameString.GetString("ADVANCED_ERROR_PASSWORD"), null, null, false));
			return;
		}

		// Registration stops before authentication. The mail and password stay in their keyboards
		// until CreateAccountButton reads them.
		if (register)
		{
			RegisterUISet();
			return;
		}

		// The failure callback ignores the returned list and only logs through FaildAction.
		GameController.AuthAdvancedAccount(mail, passWord,
		() =>
		{
			SuccessdAction();
		},
		(List<string> result) =>
		{
			FaildAction();
		});
	}

	/*********************
	ログインのチェックが成功した時
	**********************/
	public void SuccessdAction()
	{
		UIController.CloseDialog(name);

		// These flags mark the device as an advanced account, not a first play, and set
		// m_CreateFlag before the return home.
		PrefsAccessor.SetAdvanced(true);
		BootController.m_IsFirstPlay = false;
		WebRequest.sInstance.m_CreateFlag = true;

		// The island running until now is not saved over the restored data; the game starts
		// again on it.
		SaveDataManager.LoadFinishFlag = false;
		FriendIslandController.BackToHome(false);
	}

	/*********************
	ログインのチェックが失敗した時
	**********************/
	public void FaildAction()
	{
		Debug.Log("Faild");
	}

	/// <summary>
	/// プルダウンを表示
	/// </summary>
	public void PulldownOn()
	{
		Debug.Log("pulldown");
		m_Questions.SetActive(true);
		m_QuestionText.SetTextByKeyString("ADVANCED_SECRET_TITLE_2");

		// In a game scene the UI camera is used; otherwise the camera on the object named
		// "TitleCamera" is used. The pulldown border renders with that camera.
		Camera camera = null;
		if (GameController.IsInGameScene())
		{
			camera = UIController.sInstance.m_UICamera;
		}
		else
		{
			camera = GameObject.Find("TitleCamera").GetComponent<Camera>();
		}
		m_QuestionButton.renderCamera = camera;
		// The border grows to 250 so the question list fits, and PulldownOff shrinks it back to
		// 35.
		m_QuestionButton.height = m_BorderVal[0];
	}

	/// <summary>
	/// プルダウンを非表示
	/// </summary>
	public void PulldownOff()
	{
		m_Questions.SetActive(false);
		m_QuestionButton.height = m_BorderVal[1];
	}

	/// <summary>
	/// メールを送信する
	/// </summary>
	public void SendMail()
	{
		string mailAddress = m_ForgetMailInputButton.GetText();
		string questNum = m_QuestionsNum.ToString();
		string userAnswer = m_ForgetQuestionAnswerInputButton.GetText();

		if (string.IsNullOrEmpty(mailAddress))
		{
			StartCoroutine(UIController.OpenOkDialog(string.Empty, GameString.GetString("ADVANCED_LOGIN_PASSWORD_FORGET_ERROR"), null, null, false));
			return;
		}
		if (!GameController.isAtMarkCheck(mailAddress))
		{
			StartCoroutine(UIController.OpenOkDialog(string.Empty, GameString.GetString("ADVANCED_LOGIN_PASSWORD_FORGET_ERROR"), null, null, false));
			return;
		}
		// The index is compared as a string, so only the "-1" set by ForgetUISet is refused here.
		if (questNum == "-1")
		{
			StartCoroutine(UIController.OpenOkDialog(string.Empty, GameString.GetString("ADVANCED_LOGIN_PASSWORD_FORGET_ERROR"), null, null, false));
			return;
		}
		if (string.IsNullOrEmpty(userAnswer))
		{
			StartCoroutine(UIController.OpenOkDialog(string.Empty, GameString.GetString("ADVANCED_LOGIN_PASSWORD_FORGET_ERROR"), null, null, false));
			return;
		}

		// Once all four checks pass, a body is built with the mail as {0} and the answer as {1},
		// then passed to Native.OpenMail with a subject and recipient from the string table.
		Debug.Log("email:" + mailAddress);
		Debug.Log("secretQuestionType:" + questNum);

		// メール本文
		string mailString = GameString.GetString("ADVANCED_LOGIN_PASSWORD_FORGET_MAIL_BODY");

		// 書式設定
		// 1つ目 {0}：メールアドレス
		// 2つ目 {1}：秘密の質問の答え
		mailString = string.Format(mailString, mailAddress, userAnswer);

		// メーラ起動
		Native.OpenMail(
			GameString.GetString("MAIL_ADVANCED_SUBJECT"),	//メールのタイトル
			mailString,										//メールの本文
			GameString.GetString("MAIL_ADDRESS")
		);
	}

	/// <summary>
	/// This dialog returns false to DialogBase for this query in every case.
	/// </summary>
	public override bool IsMoneyEnable()
	{
		return false;
	}
}
