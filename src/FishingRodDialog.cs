/*
 * Drives the rod pop-up: it lists the player's bought rods as pages of buttons, shows a detail
 * panel for the tapped rod, and routes equip, repair, ruby-skip and paging taps to
 * FishingController and FishingRodBox. The sInstance property builds the dialog from a prefab on
 * first use. SetDialog fills the buttons, and a full reset also clears the selection and collapses
 * the detail panel. While a button is selected, Update redraws every frame, either ticking the
 * repair timer or re-picking the normal or broken panel and refreshing buttons without a reset.
 * Item icons load in the background and stay hidden in m_SpriteList until loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

using DynamicAtlas;

public class FishingRodDialog : MonoBehaviour
{
    /// <summary>
    /// Chooses which Info children SetUpDetailInfo shows: stats and equip, the repair offer, or the
    /// running repair meter.
    /// </summary>
    private  enum DetailInfoMode
    {
        NORMAL = 0,
        BROKEN,
        REPAIRING,
    }

    public static FishingRodDialog _sInstance = null;
    private static float UPDATE_TIME_INTERVAL = 1;

    /// <summary>
    /// The button whose rod Info shows; null while nothing is selected, which also stops Update
    /// from refreshing the panel.
    /// </summary>
    private FacilityButton m_SelectingButton = null;
    private FishingModel.RodInfo m_SelectingRod = null;

    private exSpriteBorder m_TimerMeter;
    private TextMeshHelper m_TimeCounter;
    /// <summary>
    /// Repair end time parsed by SetTimer from the rod's time string; UpdateRepairTime measures
    /// against it.
    /// </summary>
    private long m_FinishTime = 0;
    private long m_RodRepairFullTime = 0;
    /// <summary>
    /// Rubies asked for to skip the remaining repair, recomputed on every timer update and passed
    /// to the ruby dialog.
    /// </summary>
    private int m_ShortageRubyCount = 0;
    private TextMeshHelper m_ShortageRubyCountText;

    /// <summary>
    /// Zero-based page; SetDialog skips m_Page * m_AllButtonCount bought rods before filling
    /// buttons.
    /// </summary>
    private int m_Page = 0;
    /// <summary>
    /// Buttons per page, taken from FrontPage's child count in Awake.
    /// </summary>
    private int m_AllButtonCount = 0;

    /// <summary>
    /// Icon sprites still loading; Update keeps their renderers off until each finishes.
    /// </summary>
    private List<exSprite> m_SpriteList = new List<exSprite>();

    private  float  m_IntervalCounter;



    public static FishingRodDialog sInstance {
        get {
            // Built lazily: it needs the UI object and the prefab, and if either is missing it
            // returns null so the next access tries again.
            if (null == _sInstance) {
                GameObject ui = GameObject.Find("UI");
                if (null == ui) {
                    return null;
                }

                UnityEngine.Object objRod = ResUtils.LoadResource("Dialog/FishingRodPopUp");
                if (null == objRod) {
                    return null;
                }

                GameObject go =Instantiate(objRod)as GameObject;
                if (null == go) {
                    return null;
                }
                // Assigning transform.parent keeps the world position, so the prefab's local
                // position is saved and restored to place it relative to UI.
                Vector3 pos = go.transform.localPosition;
                go.transform.parent = ui.transform;
                go.transform.localPosition = pos;
                go.name = "FishingRodPopUp";
                _sInstance = go.GetComponent<FishingRodDialog>();
            }

            return _sInstance;
        }
    }

    private void Awake()
    {
        m_TimerMeter = transform.FindChild("Info/TimeMeter/MeterBtm/MeterMid").GetComponent<exSpriteBorder>();
        m_TimeCounter = transform.FindChild("Info/TimeMeter/MeterBtm/Count").GetComponent<TextMeshHelper>();

        m_ShortageRubyCountText = transform.FindChild("Info/TimeMeter/ShortTimeBtn/RubyBase/Number").GetComponent<TextMeshHelper>();

        // The number of children under FrontPage sets the page size used by paging and filling.
        m_AllButtonCount = transform.FindChild("Menu/FrontPage").childCount;
    }

    private void Update()
    {
        for ( int i = 0; i < m_SpriteList.Count; i++ ) {
            exSprite sprite = m_SpriteList[i];
            if ( sprite.IsLoadComplete() ) {
                DynamicSpriteManager.NotifyBlitComplete( sprite );
                (sprite.GetComponent<Renderer>()).enabled = true;
                // Removing the finished sprite shifts the rest left, so i steps back to visit the
                // one now at this index.
                m_SpriteList.Remove( sprite );
                i--;
            } else {
                (sprite.GetComponent<Renderer>()).enabled = false;
            }
        }

        if (null != m_SelectingButton)
        {
            // With a selection, a repairing rod only ticks its timer; any other rod switches
            // between normal and broken by its count, and the buttons are redrawn without dropping
            // the selection.
            if (FishingController.IsRodRepairing(m_SelectingButton.GetItem().ToString()))
            {
                UpdateRepairTime();
            }
            else
            {
                ItemList itemList = GetSelectedRod();
                if (FishingController.GetRodCount(itemList.ToString()) > 0)
                {
                    SetUpDetailInfo(DetailInfoMode.NORMAL);
                }
                else
                {
                    SetUpDetailInfo(DetailInfoMode.BROKEN);
                }
                SetDialog(false);
            }
        }
        else
        {
            // Without a selection the buttons are still redrawn each frame, keeping badges and
            // icons current.
            SetDialog(false);
        }
    }

    public void ButtonPressed(ButtonManager iButton)
    {
        FacilityButton button = iButton.GetComponent<FacilityButton>();
        if (null != button)
        {
            _TapRodButton(button);
        }
    }

    public void ButtonReleased(ButtonManager iButton)
    {
        switch (iButton.name)
        {
            case "CloseButton":
                CloseUI();
                break;
            case "EquipButton":
                Tutorial_FishingEquipRod.OnTapEquipRod();     // チュートリアル判定
                _TapEquipButton();

                // The dialog closes half a second later through WaitCloseUI; meanwhile, if no cat
                // is at the fishing point, the bait pop-up opens.
                StartCoroutine( WaitCloseUI() );

		if ( !FishingController.sInstance.m_FishingPoint.HasCatSummoned() )
		{
			FishingController.sInstance.m_FishingPoint.OpenBaitPopUp();
		}


                break;
            case "RepairButton":
                Tutorial_FishingRepairRod.OnTapRepairButton();     // チュートリアル判定
                Tutorial_FishingBuyRod.OnNeedAnotherRod();          // 故障したロッドを修理しようとしたら、チュートリアールへ動線が移る
                _TapRepairButton();
                break;
            case "ShortTimeBtn":
                // Uses the ruby count last set by SetTimer or UpdateRepairTime.
                UIController.OpenUseRubyDialog(m_ShortageRubyCount, gameObject, CautionDetailType.SKIPTIME);
                break;
            case "AddPage":
                AddPage();
                break;
            case "DegPage":
                DegPage();
                break;
            default:
                break;
        }
    }

    IEnumerator WaitCloseUI()
    {
        yield return new WaitForSeconds( 0.5f );
        CloseUI();
    }


    public void CloseUI()
    {
        // When already hidden there is nothing to reset, and the fishing UI is left alone.
        if (!gameObject.activeSelf)
            return;

        foreach (Transform button in sInstance.transform.FindChild("Menu/FrontPage"))
        {
            button.GetComponent<FacilityButton>().ResetButtonStyle();
        }

        gameObject.SetActive(false);

        if (!FishingPoint.IsActive)
        {
            //釣りポイントが起動していない場合は釣りキャンセル
            UIController.SetFishingUI(false, false);
        }
    }

    private void AddPage()
    {
        // Moves forward until the rod list no longer fills the pages so far, then wraps to 0. With
        // 6 buttons and 8 rods, page 0 goes to 1 because 8 is not below 6, and page 1 goes back to
        // 0 because 8 is below 12. It counts every entry of m_RodList, while SetDialog only shows
        // bought rods.
        if (FishingController.sInstance.m_RodList.Count < m_AllButtonCount* (m_Page+1))
            m_Page = 0;
        else
            m_Page++;

        SetDialog();
    }

    private void DegPage()
    {
        // From page 0 it jumps to the rod count modulo the page size, minus one; otherwise it
        // steps back one page.
        if ((m_Page - 1) < 0)
            m_Page = (FishingController.sInstance.m_RodList.Count % m_AllButtonCount) - 1;
        else
            m_Page--;

        SetDialog();
    }

    public void SetDialog(bool resetUIStyle = true)
    {
        gameObject.SetActive(true);

        // A full reset collapses Info to zero scale and drops the selection, so SetInfoDialog
        // later sees Info as closed and plays OpenDialog.
        Transform info = sInstance.transform.FindChild("Info");
        if (resetUIStyle)
        {
            info.localScale = new Vector3(0, 0, 1);
            m_SelectingButton = null;
            m_SelectingRod = null;
        }

        Transform menu = sInstance.transform.FindChild("Menu");
        menu.FindChild("DegPage").gameObject.SetActive(m_Page > 0);
        // AddPage stays hidden unless the loop below finds a bought rod beyond the last button.
        menu.FindChild("AddPage").gameObject.SetActive(false);

        int enableButton = 0;
        int offsetPage = m_Page * m_AllButtonCount;

        // Walks rods in index order; only bought ones fill or skip a slot, and the first
        // offsetPage bought rods belong to earlier pages.
        foreach (KeyValuePair<string, FishingModel.RodInfo> pair in FishingController.sInstance.m_RodListIndexSorted)
        {
            if (pair.Value.isBuy)
            {
                if (offsetPage <= 0)
                {
                    if (enableButton < m_AllButtonCount)
                    {
                        ItemList rod = GameController.GetItemNameByName(pair.Key);
                        Transform button = menu.FindChild("FrontPage/Button_" + enableButton);
                        button.FindChild("Check").gameObject.SetActive((rod == FishingController.sInstance.m_UsingRod));
                        // A rod with a count of zero or less shows as broken: the cross is on and
                        // the background turns gray instead of the button's default color.
                        bool batsuFlg = (pair.Value.count <= 0) ? true : false;
                        Color defaultColor = button.GetComponent<FacilityButton>().DefaultColor; 
                        button.FindChild("Batsu").gameObject.SetActive(batsuFlg);
                        button.FindChild("Bg").GetComponent<exSpriteBorder>().color = (!batsuFlg) ? defaultColor : Color.gray;
                        // If nothing is equipped but rods exist, the first entry of m_RodList is
                        // equipped here, so the Check test on later buttons can match it.
                        if (FishingController.sInstance.m_UsingRod == ItemList.NONE && FishingController.sInstance.m_RodList.Count != 0)
                        {
                            FishingController.EquipRod(GameController.GetItemNameByName(FishingController.sInstance.m_RodList.First().Key));
                        }

                        // The New badge hides once a rod has been tapped or is the equipped one;
                        // the equipped rod's entry is then marked tapped.
                        if ( pair.Value.hasTapped || rod == FishingController.sInstance.m_UsingRod )
                        {
                            button.FindChild("New").gameObject.SetActive( false );
                            FishingController.sInstance.m_RodList[ FishingController.sInstance.m_UsingRod.ToString() ].hasTapped = true;
                        }
                        else
                        {
                            button.FindChild("New").gameObject.SetActive( true );
                        }

                        // ここから アイテムアイコン処理

                        ItemIconSprite icon = button.FindChild( "Item" ).GetComponent<ItemIconSprite>();
                        exSprite iconSprite = icon.GetComponent<exSprite>();
                        FishingRodParam.Param fishParam = FishingController.GetRodParam( rod );
                        ItemListParam.InnerClass itemParam = GameController.GetItemParam( rod );

                        // 釣竿が損壊しているか.
                        if ( batsuFlg )
                        {
                            // 損壊している場合は暗く表示させる.
                            icon.SetColor( new Color32( 255, 255, 255, 155 ) );
                            icon._SetupSprite2();
                            // Dropping the sprite from m_SpriteList keeps Update from turning this
                            // renderer off again after the break image is set.
                            if ( iconSprite != null )
                            {
                                if ( true == m_SpriteList.Contains( iconSprite ) )
                                {
                                    m_SpriteList.Remove( iconSprite );
                                }
                                // 損壊した釣竿の画像に差し替える.
                                SpriteUtility.SetSpriteFromName( iconSprite, fishParam.BreakImageKey );
                                iconSprite.GetComponent<Renderer>().enabled = true;
                            }
                        }
                        else
                        {
                            // 損壊していなければアイテム画像に差し替える.
                            icon.SetColor( new Color32( 255, 255, 255, 255 ) );
                            icon._SetupSprite2();
                            // A reload happens only when the texture name differs from "Item" plus
                            // the object id in four digits, e.g. id 12 gives Item0012. The
                            // renderer stays off until Update sees the load complete.
                            if ( iconSprite != null && !iconSprite.textureName.Equals("Item" + string.Format("{0:D4}",itemParam.ObjectId)))
                            {
                                iconSprite.CancelLoad();
                                SpriteUtility.SetItemSprite( iconSprite, rod );
                                iconSprite.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.M4);
                                iconSprite.GetComponent<Renderer>().enabled = false;
                                if ( false == m_SpriteList.Contains( iconSprite ) )
                                {
                                    m_SpriteList.Add( iconSprite );
                                }
                            }
                        }
                        // ここまで
                        if (resetUIStyle)
                        {
                            // Only a full reset binds the rod to the button; a refresh keeps the
                            // binding made earlier.
                            button.GetComponent<FacilityButton>().SetItem(rod);
                        }
                        enableButton++;
                    }
                    else
                    {
                        // Reaching here means a bought rod remains after the last button, so
                        // forward paging is offered and the loop ends.
                        menu.FindChild("AddPage").gameObject.SetActive(true);
                        break;
                    }
                }
                else
                {
                    offsetPage--;
                }
            }

            if (!FishingPoint.IsActive)
            {
                //釣りポイントが起動していない場合は釣りUIを有効にする
                UIController.SetFishingUI(true, true);
            }
        }

        if (resetUIStyle)
        {
            // Each button is laid out for the number filled, and buttons beyond that number are
            // hidden.
            for (int i = 0; i < m_AllButtonCount; i++)
            {
                Transform button = menu.FindChild("FrontPage/Button_" + i);
                if (null != button)
                {
                    button.GetComponent<FacilityButton>().SetDefaultPos(enableButton, i);
                    SetButtonOptionPosition(button, enableButton);
                    button.gameObject.SetActive(i < enableButton);
                }
            }
        }

        // The Menu open animation restarts from time zero whenever the dialog's own scale is not
        // exactly one.
        if (resetUIStyle && transform.localScale != new Vector3(1, 1, 1))
        {
            transform.FindChild("Menu").GetComponent<Animation>()["OpenPopUp"].time = 0.0f;
            transform.FindChild("Menu").GetComponent<Animation>().Play("OpenPopUp");
        }
    }
    private void SetButtonOptionPosition(Transform button, int count)
    {
        // Badges move inward as more buttons show: counts 0 and 1 use (60,-70), 2 and 3 use
        // (50,-60), and 4 and up use (30,-40); the cross uses mirrored offsets.
        button.FindChild("New").localPosition = (count >= 2) ? (count >= 4 ? new Vector3(30, -40, -2) : new Vector3(50, -60, -2)) : new Vector3(60, -70, -2);
        button.FindChild("Check").localPosition = (count >= 2) ? (count >= 4 ? new Vector3(30, -40, -2) : new Vector3(50, -60, -2)) : new Vector3(60, -70, -2);
        button.FindChild("Batsu").localPosition = (count >= 2) ? (count >= 4 ? new Vector3(-40, 60, -2) : new Vector3(-50, 80, -2)) : new Vector3(-60, 90, -2);
    }

    private void _TapRodButton(FacilityButton button)
    {
        Tutorial_FishingEquipRod.OnTapRod();     // チュートリアル判定
        Tutorial_FishingRepairRod.OnTapRod( button.GetItem() );        // 修理中かどうかの判定し、 次の場所へ動線を動かす

        // Tapping marks the rod as seen and hides its New badge whatever the selection outcome.
        FishingController.sInstance.m_RodList[ button.GetItem().ToString() ].hasTapped = true;
        button.transform.FindChild( "New" ).gameObject.SetActive(false);


        // Tapping with no selection selects this button, tapping the selected one deselects it,
        // and tapping another moves the selection; SetInfoDialog then opens, refreshes or closes
        // Info.
        if (null == m_SelectingButton)
        {
            button.ButtonSelect();
            m_SelectingButton = button;
            m_SelectingRod = FishingController.sInstance.m_RodList[button.GetItem().ToString()];
        }
        else if(m_SelectingButton == button)
        {
            button.ButtonUnSelect();
            m_SelectingButton = null;
            m_SelectingRod = null;
        }
        else
        {
            button.ButtonSelect();
            m_SelectingButton.ButtonUnSelect();
            m_SelectingButton = button;
            m_SelectingRod = FishingController.sInstance.m_RodList[button.GetItem().ToString()];
        }

        SetInfoDialog();
    }

    // 装備ボタン用
    private void _TapEquipButton()
    {
        // Needs a selected button, since GetSelectedRod reads m_SelectingButton; Check is then
        // cleared on every button and shown on the selected one alone.
        ItemList rod = GetSelectedRod();
        if (rod != ItemList.NONE)
        {
            FishingController.EquipRod(rod);

            foreach (Transform button in sInstance.transform.FindChild("Menu/FrontPage"))
            {
                button.FindChild("Check").gameObject.SetActive(false);
            }

            m_SelectingButton.transform.FindChild("Check").gameObject.SetActive(true);
            m_SelectingButton.transform.FindChild("Check").GetComponent<Animation>().Play("OpenPopUp");
        }
    }

    // 修理ボタン用
    private void _TapRepairButton()
    {
        ItemList rodItem = GetSelectedRod();
        // Only one rod may be repaired at a time, otherwise a caution names both rods. A repair
        // starts only if FishingRodBox got a cat; with none free, it opens its own dialog and
        // returns false.
        if (FishingController.IsRepairingRodExist())
        {
            UIController.OpenCautionDialogOfExistRepair(rodItem, FishingController.GetRepairingRod());
        }
        else
        {
            if (FishingRodBox.SummonCat(false))
            {
                FishingController.StartRepairRod(rodItem);
                SetInfoDialog();
            }
        }
    }

    private void SetInfoDialog()
    {
        Transform info = sInstance.transform.FindChild("Info");

        // Info counts as closed when its scale is within 0.1 of (0,0,1), the collapsed scale that
        // SetDialog sets.
        bool isCloseInfo = Vector3.Distance(info.localScale, new Vector3(0, 0, 1)) < 0.1f;

        if (null == m_SelectingButton)
        {
            if (!isCloseInfo && !info.GetComponent<Animation>().IsPlaying("CloseDialog"))
            {
                info.GetComponent<Animation>().Play("CloseDialog");
            }
        }
        else
        {
            string rod = GetSelectedRod().ToString();
            int rodCount = FishingController.GetRodCount(rod);
            bool isRodBroken = FishingController.IsRodBroken(rod);
            bool isRepairing = FishingController.IsRodRepairing(rod);

            TextMeshHelper name = info.FindChild("Name").GetComponent<TextMeshHelper>();
            name.SetTextByKeyString(m_SelectingButton.GetItem().ToString());

            // A rod that is repairing but not marked broken matches no branch, so the panels keep
            // their last state.
            if (!isRodBroken && !isRepairing)
            {
                SetUpDetailInfo(DetailInfoMode.NORMAL);
            }
            else if (isRodBroken && !isRepairing)
            {
                SetUpDetailInfo(DetailInfoMode.BROKEN);
            }
            else if (isRodBroken && isRepairing)
            {
                SetUpDetailInfo(DetailInfoMode.REPAIRING);
            }

            // OpenDialog plays only from the collapsed scale and not while it is already playing,
            // so repeated taps don't restart it.
            if (isCloseInfo && !info.GetComponent<Animation>().IsPlaying("OpenDialog"))
            {
                info.GetComponent<Animation>().Play("OpenDialog");
            }
        }
    }

    private void SetUpDetailInfo(DetailInfoMode mode)
    {
        Transform equip = sInstance.transform.FindChild("Info/EquipButton");
        Transform repair = sInstance.transform.FindChild("Info/RepairButton");
        Transform status = sInstance.transform.FindChild("Info/Status");
        Transform broken = sInstance.transform.FindChild("Info/BrokenText");
        Transform meter = sInstance.transform.FindChild("Info/TimeMeter");
        Transform count = sInstance.transform.FindChild("Info/Count");
        Transform time = sInstance.transform.FindChild("Info/RepairTime");

        // Each mode sets all seven Info children, so no panel from the previous mode stays
        // visible.
        switch (mode)
        {
            case DetailInfoMode.NORMAL:
                {
                    equip.gameObject.SetActive(true);
                    repair.gameObject.SetActive(false);
                    status.gameObject.SetActive(true);
                    broken.gameObject.SetActive(false);
                    meter.gameObject.SetActive(false);
                    count.gameObject.SetActive(true);
                    time.gameObject.SetActive(false);

                    RodStatus statusWrapper = status.GetComponent<RodStatus>();
                    statusWrapper.Init(FishingController.GetRodParam(GetSelectedRod()));

                    SetRodCountFont(GetSelectedRod().ToString());
                    break;
                }
            case DetailInfoMode.BROKEN:
                {
                    equip.gameObject.SetActive(false);
                    repair.gameObject.SetActive(true);
                    status.gameObject.SetActive(false);
                    broken.gameObject.SetActive(true);
                    meter.gameObject.SetActive(false);
                    count.gameObject.SetActive(false);
                    time.gameObject.SetActive(true);
                    SetRepairTimeFont(GetSelectedRod());
                    break;
                }
            case DetailInfoMode.REPAIRING:
                {
                    equip.gameObject.SetActive(false);
                    repair.gameObject.SetActive(false);
                    status.gameObject.SetActive(false);
                    broken.gameObject.SetActive(false);
                    meter.gameObject.SetActive(true);
                    count.gameObject.SetActive(false);
                    time.gameObject.SetActive(true);

                    SetRepairTimeFont(GetSelectedRod());
                    SetTimer(GetSelectedRod().ToString());
                    break;
                }
        }
    }

    private void SetRodCountFont(string selectingRod)
    {
        TextMeshHelper num = transform.FindChild("Info/Count/CounterFont").GetComponent<TextMeshHelper>();
        string rodCount = FishingController.GetRodCount(selectingRod).ToString();
        // The count is wrapped in a red color tag and inserted into the localized counter format.
        string textTmp = string.Format(GameString.GetString("FISHINGROD_DIALOG_COUNTER"), "<color='#ff0000'>" + rodCount + "</color>");
        num.SetText(textTmp);
    }

    private void SetRepairTimeFont(ItemList rodItem)
    {
        TextMeshHelper num = transform.FindChild("Info/RepairTime/CounterFont").GetComponent<TextMeshHelper>();

        // Looks up the item by name; its repair wait time is cast to int and formatted by
        // ConvertTime.
        ItemListParam.InnerClass itemParam = GameController.sInstance.m_ItemList.Param.FirstOrDefault(c => c.ObjectName == rodItem);
        string timeText = UIUtility.ConvertTime((int)itemParam.WaitTime);
        num.SetText(timeText);
    }

    private void SetTimer(string rodName)
    {
        // Caches the end time, the full wait and the ruby price when the repair panel opens;
        // UpdateRepairTime then relies on these fields.
        m_FinishTime = long.Parse(FishingController.sInstance.m_RodList[rodName].time);
        ItemListParam.InnerClass itemParam = GameController.sInstance.m_ItemList.Param.FirstOrDefault(c => c.ObjectName == GameController.GetItemNameByName(rodName));
        m_RodRepairFullTime = (long)itemParam.WaitTime;
        m_ShortageRubyCount = GameController.getShortageRubyCount(GameController.GetDiffTime(m_FinishTime));
        m_ShortageRubyCountText.SetText(m_ShortageRubyCount.ToString());
    }

    private void UpdateRepairTime()
    {
        // dt is the negated difference to the finish time, and the meter's x scale is 1 - dt /
        // full: dt 150 of 600 gives 0.75, and dt 0 gives 1.
        long dt = -GameController.GetDiffTime(m_FinishTime);

        m_TimeCounter.SetText(UIUtility.ConvertTime((int)dt, false));
        m_TimerMeter.scale = new Vector2(1f - (float)dt / (float)m_RodRepairFullTime, 1f);
        m_ShortageRubyCount = GameController.getShortageRubyCount(dt);
        m_ShortageRubyCountText.SetText(m_ShortageRubyCount.ToString());
    }

    public long GetDiffTime()
    {
        // Gives other code the same negated difference that drives the meter.
        return -GameController.GetDiffTime(m_FinishTime);
    }

    public long GetRepairFullTime()
    {
        return m_RodRepairFullTime;
    }

    public void SkipTime(ItemList rod)
    {
        // Delegates to FishingController; nothing in this dialog is refreshed here.
        FishingController.SkipRepairTime(rod);
    }

    public void SendSkipTimeActionLog(bool isSkipAll, string useRuby, ItemList rod)
    {
        int quantity = 1; //個数は1固定で送ります
        string itemKey = rod.ToString();

        // Logs a ruby-for-time action with the rod's name as the item key and a quantity of one.
        WebRequest.sInstance.sendSkiptimeActionLog(UseRubyType.skiptime_fishingrod.ToString(), itemKey, "", quantity, useRuby);
    }

    public ItemList GetSelectedRod()
    {
        // Requires a selected button; the rod comes from that button, not from m_SelectingRod.
        return m_SelectingButton.GetItem();
    }
}
