/*
 * Shows a shop dialog of six currency packs and runs an in-app purchase through a chain of server
 * checks. SetItemList blanks the price and amount labels and asks the server for the item list. On
 * success it stores the list and fills the labels through SetViewModel, which also plays the open
 * animation and turns on particle emitters; a failed request closes the dialog. A pack button
 * starts the chain: user age, then user setting, then the age-band and monthly-limit checks, then
 * an optional password, and finally the static Purchase, which hands the product to native code.
 * The stored item list and the exchange rate set while filling the labels are the state that later
 * purchase steps read.
 */
using System;
using UnityEngine;

/// <summary>
/// ルビー追加ダイアログ.
/// </summary>
public class AddRubyDialog : DialogBase
{
    #region 定数
    /// <summary>金額ストッパーリミット.</summary>
    private const int STOPPER_LIMIT_AMOUNT = 10000;
    /// <summary>購入はpurchaseから始まる.</summary>
    public const string PURCHASE_URL = "jp.brarovik.nyankoprivatechannel/purchase";
    #endregion //定数

    #region シングルトン
    /// <summary>Instance.</summary>
    public static AddRubyDialog sInstance;
    #endregion //シングルトン

    #region 変数
	/// <summary>ルビボタン01：ネダン.</summary>
    public TextMeshHelper m_Item01NedanFont;
    /// <summary>ルビボタン02：ネダン.</summary>
    public TextMeshHelper m_Item02NedanFont;
    /// <summary>ルビボタン03：ネダン.</summary>
    public TextMeshHelper m_Item03NedanFont;
    /// <summary>ルビボタン04：ネダン.</summary>
    public TextMeshHelper m_Item04NedanFont;
    /// <summary>ルビボタン05：ネダン.</summary>
    public TextMeshHelper m_Item05NedanFont;
    /// <summary>ルビボタン06：ネダン.</summary>
    public TextMeshHelper m_Item06NedanFont;
    /// <summary>ルビボタン01：カウント.</summary>
    public TextMeshHelper m_Item01AmountFont;
    /// <summary>ルビボタン02：カウント.</summary>
    public TextMeshHelper m_Item02AmountFont;
    /// <summary>ルビボタン03：カウント.</summary>
    public TextMeshHelper m_Item03AmountFont;
    /// <summary>ルビボタン04：カウント.</summary>
    public TextMeshHelper m_Item04AmountFont;
    /// <summary>ルビボタン05：カウント.</summary>
    public TextMeshHelper m_Item05AmountFont;
    /// <summary>ルビボタン06：カウント.</summary>
    public TextMeshHelper m_Item06AmountFont;
    /// <summary>ルビ画面：ルビボタン.</summary>
	public GameObject m_RubyButton;
    /// <summary>ルビ画面：ショキンボタン.</summary>
	public GameObject m_ShikinButton;
    /// <summary>ルビ画面：トクテイボタン.</summary>
	public GameObject m_TokuteiButton;
    /// <summary>ルビ画面：タイトルテキスト.</summary>
    public TextMeshHelper m_TitleText;
    /// <summary>プロテクト画面（上）.</summary>
    public GameObject m_PanalProtect2;

    /// <summary>ローディング時テキスト.</summary>
    private string m_LoadingText = "---";
    /// <summary>商品リスト.</summary>
    private PurchaseItemListModel m_ItemList;
    /// <summary>交換レート.</summary>
    private int m_exchangeRate;
    /// <summary>初回起動チェック完了フラグ.</summary>
    private bool FirstCheck = false;
    #endregion //変数

    #region ダイアログ
    /// <summary>ダイアログの開始処理.</summary>
    protected override void StartOpen()
    {
    }

    /// <summary>リストのセット.</summary>
    public void SetItemList()
    {
        //日本語以外だった場合はボタンを強制的に消す
        if (Property.LanguageIndex != 0)
        {
            // Each button has its own null check, so a layout that lacks one of them still loads;
            // this method has no branch that shows them again, so for index 0 they stay as the
            // scene left them.
            if (m_RubyButton != null)
            {
                m_RubyButton.SetActive(false);
            }
            if (m_ShikinButton != null)
            {
                m_ShikinButton.SetActive(false);
            }
            if (m_TokuteiButton != null)
            {
                m_TokuteiButton.SetActive(false);
            }
        }

        // The native layer gets the host and the main token before either native restore call in
        // this method is made.
        NetworkNative.setHost();
        NetworkNative.setSidToken(Singleton<CookieManager>.I.MainToken);
        Native.RestorePurchasedItem(false);

        m_TitleText.SetTextByKeyString("RUBYSHOP");

        // Every label shows the loading text until the list arrives, so values from an earlier
        // opening are not shown while the request is pending.
        m_Item01NedanFont.text = m_LoadingText;
        m_Item02NedanFont.text = m_LoadingText;
        m_Item03NedanFont.text = m_LoadingText;
        m_Item04NedanFont.text = m_LoadingText;
        m_Item05NedanFont.text = m_LoadingText;
        m_Item06NedanFont.text = m_LoadingText;
        m_Item01AmountFont.text = m_LoadingText;
        m_Item02AmountFont.text = m_LoadingText;
        m_Item03AmountFont.text = m_LoadingText;
        m_Item04AmountFont.text = m_LoadingText;
        m_Item05AmountFont.text = m_LoadingText;
        m_Item06AmountFont.text = m_LoadingText;
        // Clearing the stored list makes PurchaseItem(int) refuse any press until the new list has
        // been received.
        m_ItemList = null;

        // The list is stored first and then shown; PurchaseItem(int) reads this stored copy, so a
        // pack button only works after this callback has run.
        Action<PurchaseItemListModel> successAction = (result) => 
        {
            m_ItemList = result;
            SetViewModel(result);
        };
        // A failed list request shows the network error dialog and closes this dialog through
        // FinishClose, which stops the particles and deactivates the object, so the shop is not
        // left open showing the loading text.
        Action errorAction = () => 
        {
            UIController.OpenNetworkErrorDialog(null, null);
            FinishClose();
        };
        // 商品リスト取得
        WebRequest.sInstance.GetPurchaseItemList(
            successAction, 
            errorAction);

        // 設定情報取得
        WebRequest.sInstance.GetUserData(null, null, false);

        Native.RestorePurchasedItem(false);
    }

    /// <summary>値のセット.</summary>
    /// <param name="model">Model.</param>
    public void SetViewModel(PurchaseItemListModel model)
    {
        // 通貨の種類を分けるかどうか
        if (Property.LanguageIndex == 0)
        {
            // 金額の文字列を「￥」に設定
            m_Item01NedanFont.text = GameString.GetString("DENOMINATION") + model.goldItems[0].priceTaxInclude.ToString();
            // Prices here are shown unconverted after the denomination string, for example a
            // priceTaxInclude of 120 shows as the denomination followed by 120; the model must
            // hold at least six gold items, since indexes 0 to 5 are read without a count check.
            m_Item02NedanFont.text = GameString.GetString("DENOMINATION") + model.goldItems[1].priceTaxInclude.ToString();
            m_Item03NedanFont.text = GameString.GetString("DENOMINATION") + model.goldItems[2].priceTaxInclude.ToString();
            m_Item04NedanFont.text = GameString.GetString("DENOMINATION") + model.goldItems[3].priceTaxInclude.ToString();
            m_Item05NedanFont.text = GameString.GetString("DENOMINATION") + model.goldItems[4].priceTaxInclude.ToString();
            m_Item06NedanFont.text = GameString.GetString("DENOMINATION") + model.goldItems[5].priceTaxInclude.ToString();
        }
        else
        {
            // 交換レートを取得して、通貨計算を行い、金額の文字列を「＄」にして設定する
            m_exchangeRate = model.goldItems[0].exchangeRate;
            // The rate of the first item is used for all six prices; a rate of 0 becomes 1, which
            // keeps the divisions below and in CheckAgeLimit from dividing by zero and leaves
            // prices unconverted.
            if (m_exchangeRate == 0) //無くても
            {
                m_exchangeRate = 1;
            }

            // Integer division truncates: with a rate of 100, a priceTaxInclude of 120 shows as 1
            // and 250 shows as 2, so no fractional amount is displayed.
            m_Item01NedanFont.text = GameString.GetString("DENOMINATION") + (model.goldItems[0].priceTaxInclude / m_exchangeRate).ToString();
            m_Item02NedanFont.text = GameString.GetString("DENOMINATION") + (model.goldItems[1].priceTaxInclude / m_exchangeRate).ToString();
            m_Item03NedanFont.text = GameString.GetString("DENOMINATION") + (model.goldItems[2].priceTaxInclude / m_exchangeRate).ToString();
            m_Item04NedanFont.text = GameString.GetString("DENOMINATION") + (model.goldItems[3].priceTaxInclude / m_exchangeRate).ToString();
            m_Item05NedanFont.text = GameString.GetString("DENOMINATION") + (model.goldItems[4].priceTaxInclude / m_exchangeRate).ToString();
            m_Item06NedanFont.text = GameString.GetString("DENOMINATION") + (model.goldItems[5].priceTaxInclude / m_exchangeRate).ToString();
        }

        // Amounts need no conversion and are shown the same way in every language.
        m_Item01AmountFont.text = model.goldItems[0].goldCount.ToString();
        m_Item02AmountFont.text = model.goldItems[1].goldCount.ToString();
        m_Item03AmountFont.text = model.goldItems[2].goldCount.ToString();
        m_Item04AmountFont.text = model.goldItems[3].goldCount.ToString();
        m_Item05AmountFont.text = model.goldItems[4].goldCount.ToString();
        m_Item06AmountFont.text = model.goldItems[5].goldCount.ToString();

        // The open animation only starts once the list is in, so it plays after the labels already
        // hold real values.
        PlayOpenAnimation("OpenDialog", this);
        // Emitters are turned on for every descendant of this object; FinishClose and
        // SwitchEmmitterReset turn them off again.
        SwitchEmmitter( true, transform );
    }
    
    /// <summary>DialogBase.Openで終了時に呼ばれるメソッド.</summary>
    protected override void Open()
    {
    }
    
    /// <summary>DialogBase.Openの最後で呼ばれるメソッド.</summary>
    protected override void FinishOpen()
    {
    }
    
    /// <summary>Syncで同期開始時に呼ばれるメソッド.</summary>
    protected override void Opened()
    {
        CheckTouch();
    }    
    
    /// <summary>Syncで同期終了時に呼ばれるメソッド.</summary>
    protected override void StartClose()
    {
    }
    
    /// <summary>DialogBase.Closeで開始時に呼ばれるメソッド.</summary>
    protected override void Close()
    {
    }
    
    /// <summary>DialogBase.Closeの最後で呼ばれるメソッド.</summary>
    protected override void FinishClose()
    {
		// outparticle
		SwitchEmmitter( false, transform );
        // Emitters are stopped before deactivation; the object is hidden rather than destroyed.
        gameObject.SetActive(false);
    }

    /// <summary>パーティクルエミッターをオフにする.</summary>
    public void SwitchEmmitterReset()
    {
        // Turns every emitter off without closing the dialog.
        SwitchEmmitter(false, transform);
    }

    /// <summary>パーティクル切り替え.</summary>
    /// <param name="visible">表示フラグ.</param>
    /// <param name="parent">親トランスフォーム.</param>
    private void SwitchEmmitter( bool visible, Transform parent )
    {
        // Walks the whole hierarchy depth-first: each direct child is checked for a
        // ParticleEmitter and then its own children through the recursive call, so emitters at any
        // depth are switched, while the parent itself is never checked.
        foreach( Transform child in parent )
        {
            ParticleEmitter dddParticle = child.GetComponent<ParticleEmitter>();
            if( dddParticle != null )
                dddParticle.emit = visible;
            SwitchEmmitter( visible, child );
        }
    }
    #endregion // ダイアログ

    #region コールバック
    /// <summary>ボタンが押された.</summary>
    /// <param name="iButton">ボタン.</param>
    public void ButtonPressed(ButtonManager iButton)
    {
    }
    
    /// <summary>ボタンが離された.</summary>
    /// <param name="iButton">ボタン.</param>
    public override void ButtonReleased(ButtonManager iButton)
    {
        // Buttons are told apart by GameObject name, so a button renamed in the scene no longer
        // matches its case; a name with no case does nothing.
        switch(iButton.name)
        {
        // 閉じる
        case "CloseButton":
            UIController.CloseDialog(base.name);
            break;
        // 商品購入処理
        case "Button_item01":
            // Each pack button first records a page view and sends a one-element JSON array log
            // built by LogController, then starts the purchase with the list index; Button_item01
            // maps to index 0, and so on up to Button_item06 at index 5.
            Native.TrackPageView("/RubyShop/item01");
            WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                        7, 0, 0, "/RubyShop/item01", null) + "]");
            PurchaseItem(0);
            break;
        case "Button_item02":
            Native.TrackPageView("/RubyShop/item02");
            WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                        7, 0, 0, "/RubyShop/item02", null) + "]");
            PurchaseItem(1);
            break;
        case "Button_item03":
            Native.TrackPageView("/RubyShop/item03");
            WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                        7, 0, 0, "/RubyShop/item03", null) + "]");
            PurchaseItem(2);
            break;
        case "Button_item04":
            Native.TrackPageView("/RubyShop/item04");
            WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                        7, 0, 0, "/RubyShop/item04", null) + "]");
            PurchaseItem(3);
            break;
        case "Button_item05":
            Native.TrackPageView("/RubyShop/item05");
            WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                        7, 0, 0, "/RubyShop/item05", null) + "]");
            PurchaseItem(4);
            break;
        case "Button_item06":
            Native.TrackPageView("/RubyShop/item06");
            WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                        7, 0, 0, "/RubyShop/item06", null) + "]");
            PurchaseItem(5);
            break;
        // 特定商取引ボタン
        case "TokuteiButton":
            // In all three help cases the server log is sent only inside the game scene, while the
            // page view is tracked and the help web view is opened in every scene.
            if (GameController.IsInGameScene())
            {
                WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                            7, 0, 0,
                            "/Ruby/commercialtransactions", null) + "]");
            }
            Native.TrackPageView("/Ruby/commercialtransactions");
            UIController.OpenWebView("/help/commercialtransactions");
            break;
        // 支払い方法案内
        case "ShikinButton":
            if (GameController.IsInGameScene())
            {
                WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                            7, 0, 0,
                            "/Ruby/paymenthelp", null) + "]");
            }
            Native.TrackPageView("/Ruby/paymenthelp");
            UIController.OpenWebView("/help/paymenthelp");
            break;
        // ルビとは?
        case "RubyButton":
            if (GameController.IsInGameScene())
            {
                WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                            7, 0, 0,
                            "/Ruby/termsgold", null) + "]");
            }
            Native.TrackPageView("/Ruby/termsgold");
            UIController.OpenWebView("/help/termsgold");
            break;
        }
    }
    #endregion //コールバック

    /// <summary>生年月日入力ダイアログを開く.</summary>
    /// <param name="item">Its purchase goes on once the birth date is stored.</param>
    public void OpneBirthDialog(PurchaseItemModel item)
    {
        // The callback given to the birth dialog restarts PurchaseItem(model) from the age
        // request, so the age band that follows from the new birth date is fetched again before
        // any limit check.
        UIController.OpenDialog("DialogBirth", (Action)(() => PurchaseItem(item)));
    }
    
    #region 内部メソッド
    /// <summary>アプリ内課金開始.</summary>
    /// <param name="itemIndex">商品リストのインデックス.</param>
    private void PurchaseItem(int itemIndex)
    {
        // nullチェック
        if (m_ItemList == null || m_ItemList.goldItems == null)
        {
            // A press before the list has loaded ends here with only a log line.
            Debug.Log("ItemList is null");
            return;
        }
        // インデックスが定義範囲内か
        if (m_ItemList.goldItems.Count <= itemIndex)
        {
            // Guards against a list shorter than six items; an index equal to Count is already out
            // of range, so with Count 5 the index 5 is rejected.
            Debug.Log("ItemList out of range");
            return;
        }
        // 商品情報の取得
        PurchaseItem(m_ItemList.goldItems[itemIndex]);
    }

    /// <summary>The purchase of an item, from its age check on.</summary>
    /// <param name="model">取得商品.</param>
    private void PurchaseItem(PurchaseItemModel model)
    {
        // Each step of the chain is a request whose success callback starts the next one: user age
        // here, then the user setting, then the checks. A failure only shows the network error
        // dialog, and the shop stays open.
        Action<UserAgeMyModel> successAction = (result) =>
        {
            GetUserSettingModel(result, model);
        };
        Action errorAction = () =>
        {
            UIController.OpenNetworkErrorDialog(null, null);
        };
        WebRequest.sInstance.GetUserAge(successAction, errorAction);
    }
    
    /// <summary>ユーザ設定情報取得.</summary>
    /// <param name="userAge">年齢制限情報情報.</param>
    /// <param name="item">取得情報.</param>
    private void GetUserSettingModel(UserAgeMyModel userAge, PurchaseItemModel item)
    {
        // The age model fetched in the previous step is carried in the closure, so both models
        // reach CheckAgeLimit together.
        Action<UserSettingModel> successAction = (result) =>
        {
            CheckAgeLimit(result, userAge, item);
        };
        Action errorAction = () =>
        {
            UIController.OpenNetworkErrorDialog(null, null);
        };
        WebRequest.sInstance.GetUserSetting(successAction, errorAction);
    }
   
    /// <summary>年齢制限チェック.</summary>
    /// <param name="setting">ユーザ設定情報.</param>
    /// <param name="userAge">年齢制限情報情報.</param>
    /// <param name="item">取得商品.</param>
    private void CheckAgeLimit(
        UserSettingModel setting, 
        UserAgeMyModel userAge, 
        PurchaseItemModel item)
    {
        // Without age data the purchase stops with a log line and no dialog.
        if (userAge == null || userAge.ageLimit == null)
        {
            // 年齢制限情報がNULL
            Debug.Log("UserAge is null");
            return;
        }

        // "notset" means no birth date is registered; the birth-date dialog opens, and once it is
        // stored the purchase starts again from the age check.
        if (userAge.ageLimit.name.CompareTo("notset") == 0)
        {
            // 生年月日未登録
            if (setting.setting.safety.CompareTo("on") == 0)
            {
                // With safety on, the password dialog comes before the birth dialog; the restarted
                // chain later reaches CheckPassword, which asks for the password again while
                // safety is on.
                Debug.Log("aaa");
                //パスワード必要
                UIController.OpenPasswordDialog(() => OpneBirthDialog(item));
            }
            else
            {
                OpneBirthDialog(item);
            }
        }
        else if (userAge.ageLimit.charge == false)
        {
            // この年齢隔離では課金不可
            UIController.OpenOkDialogStartCoroutine(
                GameString.GetString("AGELIMIT_SHOP_TITLE"),
                GameString.GetString("CHILD_LOCK"),
                null, null, false);
        }
        else
        {
            // Only an age band that allows charging reaches the monthly-limit check; that check
            // shows its own dialog whenever it returns false, so this caller just stops.
            if (CheckAgeLimit(userAge, item) == false)
            {
                return;
            }

            // Passing the limit leads to the password step and then to the native purchase.
            CheckPassword(setting, item);
        }
    }

    /// <summary>年齢制限チェック.</summary>
	/// <param name="userAge">年齢制限情報情報.</param>
    /// <param name="item">取得商品.</param>
    /// <returns>年齢制限を超えていないか.</returns>
    private bool CheckAgeLimit(UserAgeMyModel userAge, PurchaseItemModel item)
    {
        // もし解除カードを使っていたら額は以下のようになる
        int chargeableAmount = userAge.unlockLimit ? 
            userAge.unlockLimitYen : 
            userAge.ageLimit.chargeLimit;
        // もし支払額が年齢上限額を超えていた場合
        if ( chargeableAmount < (userAge.thisMonthYen + item.priceTaxInclude) )
        {
            // 今月利用額可能額を超えています。
            string message = string.Empty;

            // chargeableAmount is the unlock limit when an unlock is active, otherwise the limit
            // of the age band. A purchase is refused when this month's spending plus the price
            // exceeds it: with a limit of 5000, spending of 4500 and a price of 1000, 5500 is over
            // 5000. Equality still passes: 4000 plus 1000 against 5000 is allowed.
            if (Property.LanguageIndex == 0)
            {
                //日本は表記変更
                message = string.Format(
                GameString.GetString("STOPPER_SHOP_BODY"),
                chargeableAmount.ToString());
                // 今回の支払で上限金額に達するかどうか
                if (userAge.thisMonthYen < chargeableAmount)
                {
                    // 今回の支払で上限金額に達します。
                    int shortYen = chargeableAmount - userAge.thisMonthYen;
                    // With spending of 4500 below a limit of 5000, the remaining 500 is added on a
                    // new line; when spending has already reached the limit, the added text
                    // depends on whether the age band starts at 20 or more.
                    message += "\n" + string.Format(
                    GameString.GetString("PURCHASE_OVER_BODY"),
                    shortYen.ToString());
                }
                else if (chargeableAmount <= userAge.thisMonthYen)
                {
                    // もう支払はできません
                    // 20歳過ぎているかどうか
                    if (20 <= userAge.ageLimit.fromAge)
                    {
                        // 大人用
                        message += "\n" + GameString.GetString("PURCHASE_OVER_BODY_ADULT");
                    }
                    else
                    {
                        // 大人用以外
                        message += "\n" + GameString.GetString("PURCHASE_OVER_BODY_TEEN");
                    }
                }

                // 解除カードを使われていないか、20歳過ぎているかどうか
                if (!userAge.unlockLimit && 20 <= userAge.ageLimit.fromAge)
                {
                    // Adults without an active unlock get the hard protection dialog, which is
                    // given the unlock limit amount, instead of the plain OK dialog; they return
                    // here without the page view tracked below.
                    UIController.OpenHardProtectionDialog(message, userAge.unlockLimitYen);
                    return false;
                }

                UIController.OpenOkDialogStartCoroutine(null, message, null, null, false);
            }
            else
            {
                //japan以外は表記変更
                message = string.Format(
                GameString.GetString("STOPPER_SHOP_BODY"),
                     (chargeableAmount / m_exchangeRate).ToString());
                // 今回の支払で上限金額に達するかどうか
                if (userAge.thisMonthYen < chargeableAmount)
                {
                    // 今回の支払で上限金額に達します。
                    int shortYen = (chargeableAmount - userAge.thisMonthYen) / m_exchangeRate;
                    // Amounts in this branch are divided by the rate set in SetViewModel, which is
                    // at least 1 once the list has loaded in a non-Japanese language; a remaining
                    // 500 at a rate of 100 shows as 5. Unlike the Japanese branch, no line break
                    // is inserted before the added texts.
                    message += string.Format(
                    GameString.GetString("PURCHASE_OVER_BODY"),
                    shortYen.ToString());
                }
                else if (chargeableAmount <= userAge.thisMonthYen)
                {
                    // もう支払はできません
                    // 20歳過ぎているかどうか
                    if (20 <= userAge.ageLimit.fromAge)
                    {
                        // 大人用
                        message += GameString.GetString("PURCHASE_OVER_BODY_ADULT");
                    }
                    else
                    {
                        // 大人用以外
                        message += GameString.GetString("PURCHASE_OVER_BODY_TEEN");
                    }
                }


                // Here the last argument is true, while both other OK dialogs in this file pass
                // false; this branch never uses the hard protection dialog.
                UIController.OpenOkDialogStartCoroutine(null, message, null,null,true);
            }
            // Both refusal paths that reach this point log a page view whose path holds this
            // month's spending and the price, for example /UpperLimit/4500/1000.
            Native.TrackPageView("/UpperLimit/" + userAge.thisMonthYen.ToString() + "/" + item.priceTaxInclude.ToString());

            return false;
        }
		
        // True only when spending plus the price stays within the chargeable amount.
        return true;
    }
    
    /// <summary>ストッパーチェック.</summary>
    /// <param name="model">ユーザ設定情報.</param>
    /// <param name="item">取得商品.</param>
    /// <param name="thisMonthYen">今月支払い額.</param>
    private void CheckStopper(UserSettingModel model, PurchaseItemModel item, int thisMonthYen)
    {
    }
    
    /// <summary>パスワードチェック.</summary>
    /// <param name="model">ユーザ設定情報.</param>
    /// <param name="item">取得商品.</param>
    private void CheckPassword(UserSettingModel model, PurchaseItemModel item)
    {
        // パスワード入力が必要かどうか判定する
        if (model.setting.safety.CompareTo("on") == 0)
        {
            //パスワード必要
            UIController.OpenPasswordDialog(() => Purchase(item));
        }
        else
        {
            //パスワードなし
            Purchase(item);
        }
    }
    #endregion // 内部メソッド

    #region 外部メソッド
    /// <summary>商品購入.</summary>
    /// <param name="item">商品情報.</param>
    public static void Purchase(PurchaseItemModel item)
    {
        // Removes the bundle identifier followed by a dot wherever it occurs in the product ID;
        // with a bundle identifier of app, the product app.item1 gives item1. Replace removes
        // every occurrence, not only a leading one.
        string prductId = item.productId.Replace(Property.BundleIdentifier + ".", string.Empty);
        Debug.Log(prductId);
        Debug.Log(item.productId);

        Debug.Log(PURCHASE_URL);

        // natveに投げるproductIDは別の処理に指定したIDになる
        prductId = item.productId.Replace(Property.BundleIdentifier + ".", string.Empty);
        // Native code receives the short ID, the full ID and the purchase URL; the protect panel
        // is shown only when it accepts the request.
        if (Native.RequestPurchase(prductId, item.productId, PURCHASE_URL))
        {
            // Purchase is static, so it looks up the dialog instance through UIController by its
            // registered name; if nothing is found, the purchase request has still gone out, just
            // without the panel.
            AddRubyDialog dialog = UIController.GetDialog<AddRubyDialog>("DialogAddRuby");
            if (dialog != null)
            {
                dialog.SetProtectActive(true);
            }
        }
    }

    /// <summary>プロテクト画面（上）の表示制御.</summary>
    /// <param name="value">表示制御.</param>
    public void SetProtectActive(bool value)
    {
        // m_PanalProtect2 has to be assigned in the scene, because it is not null-checked here.
        m_PanalProtect2.SetActive(value);
    }

    /// <summary>お金を持っているかどうか.</summary>
    /// <returns>お金を持っているかどうか.</returns>
    public override bool IsMoneyEnable()
    {
        return false;
    }
    #endregion // 外部メソッド
}
