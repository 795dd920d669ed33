using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks to spend rubies ("DialogUseRuby") on a skip of the wait of a target object or a slot added
/// to a facility. OK sends the spend to the server's ruby check; when the server has taken the
/// rubies, UseRubyResult carries out what was paid for: the skip, the slot, or the tools that a
/// shop purchase stored here (m_TargetItemList, m_ToolCount). Without enough rubies OK opens the
/// ruby shop.
/// </summary>
public class UseRubyDialog : DialogBase
{
	public const string DIALOG_NAME = "DialogUseRuby";

	/// <summary>A spend is waiting for the server; further spends are refused meanwhile.</summary>
	public bool m_IsPushOkButton = false;
	/// <summary>Set when the wait being skipped has ended by itself; the dialog then closes.</summary>
	public bool m_FinishTimerFlag = false;
	public List<ItemList> m_TargetItemList = new List<ItemList>();
	public int m_ToolCount = 0;
	public UseRubyType m_UseRubyType = UseRubyType.shortage_tools;

	[SerializeField]
	private TextMeshHelper m_RubyCountText = null;
	[SerializeField]
	private GameObject m_AllSkipButton = null;
	[SerializeField]
	private TextMeshHelper m_AllRubyCountText = null;

	private GameObject m_Target = null;
	private CautionDetailType m_DetailType = CautionDetailType.SKIPTIME;
	private int m_RubyCount = 0;
	private int m_AllRubyCount = 0;
	private bool m_IsSkipAll = false;
	private int m_UsingRuby = 0;

	/// <summary>Sets up a skip of target's wait for rubyCount rubies (allRubyCount skips all of its kind).</summary>
	public void SetUp(int rubyCount, GameObject target, CautionDetailType type, int allRubyCount, int count)
	{
		m_Target = target;
		m_DetailType = type;
		m_RubyCount = rubyCount;
		m_AllRubyCount = allRubyCount;
		m_FinishTimerFlag = false;
		if (m_RubyCountText != null)
		{
			m_RubyCountText.SetText(rubyCount.ToString());
		}
		if (m_AllSkipButton != null)
		{
			m_AllSkipButton.SetActive(allRubyCount > 0);
		}
		if (m_AllRubyCountText != null)
		{
			m_AllRubyCountText.SetText(allRubyCount.ToString());
		}
	}

	protected override void StartOpen()
	{
		m_FinishTimerFlag = false;
	}

	protected override void Opened()
	{
		// The wait ended while the player was deciding: nothing is left to pay for.
		if (m_FinishTimerFlag)
		{
			m_FinishTimerFlag = false;
			UIController.CloseDialog(name);
			return;
		}
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "OkButton":
		case "YesButton":
			Spend(false);
			break;
		case "AllSkipButton":
			Spend(true);
			break;
		case "CloseButton":
		case "NoButton":
		case "CancelButton":
			UIController.CloseDialog(name);
			break;
		}
	}

	/// <summary>
	/// The server has taken the rubies (useRubyCount of them): the skip is made, or the stored
	/// tools are given.
	/// </summary>
	public void UseRubyResult(int useRubyCount)
	{
		m_IsPushOkButton = false;
		if (m_UseRubyType == UseRubyType.shortage_tools)
		{
			foreach (ItemList tool in m_TargetItemList)
			{
				PlayerController.AddItemCount(tool, m_ToolCount);
			}
			m_TargetItemList.Clear();
			m_ToolCount = 0;
			return;
		}
		if (m_DetailType == CautionDetailType.SKIPTIME && m_Target != null)
		{
			Skip(m_Target, m_IsSkipAll, (useRubyCount > 0 ? useRubyCount : m_UsingRuby).ToString());
		}
		else if (m_DetailType == CautionDetailType.ADDSPACE && m_Target != null)
		{
			ProcessingFacilityManager facility = m_Target.GetComponent<ProcessingFacilityManager>();
			facility.SendAddFacilityCountActionLog(m_UsingRuby.ToString());
			facility.AddFacilityCount();
			// The panel shows the new slot and the next, higher cost.
			UIController.SetFacility(facility);
		}
		m_Target = null;
	}

	/// <summary>The server refused the spend: the dialog can be used again.</summary>
	public void UseRubyFailed()
	{
		m_IsPushOkButton = false;
	}

	private void Spend(bool skipAll)
	{
		if (m_IsPushOkButton)
		{
			return;
		}
		int ruby = skipAll ? m_AllRubyCount : m_RubyCount;
		if (PlayerController.GetRuby() < ruby)
		{
			UIController.CloseDialog(name, () => UIController.OpenDialog("DialogAddRuby"));
			return;
		}
		m_IsPushOkButton = true;
		m_IsSkipAll = skipAll;
		m_UsingRuby = ruby;
		m_UseRubyType = (m_DetailType == CautionDetailType.ADDSPACE) ? UseRubyType.add_facility_count : SkipType(m_Target);
		WebRequest.sInstance.CheckRuby(m_UseRubyType.ToString(), ruby.ToString(), ItemList.NONE);
		UIController.CloseDialog(name);
	}

	private static UseRubyType SkipType(GameObject target)
	{
		if (target == null)
		{
			return UseRubyType.skiptime_crops;
		}
		if (target.GetComponent<FishingRodDialog>() != null)
		{
			return UseRubyType.skiptime_fishingrod;
		}
		if (target.GetComponent<OrderLineDialogIsland1Cat>() != null)
		{
			return UseRubyType.skiptime_visitor;
		}
		if (target.GetComponent<ExplorerManager>() != null)
		{
			return UseRubyType.skiptime_explorer;
		}
		if (target.GetComponent<ProcessingFacilityManager>() != null)
		{
			return UseRubyType.skiptime_facility;
		}
		return UseRubyType.skiptime_crops;
	}

	/// <summary>Ends the target's wait (all waits of its kind with skipAll) and logs the spend.</summary>
	private void Skip(GameObject target, bool skipAll, string useRuby)
	{
		FishingRodDialog rodDialog = target.GetComponent<FishingRodDialog>();
		if (rodDialog != null)
		{
			ItemList rod = rodDialog.GetSelectedRod();
			rodDialog.SkipTime(rod);
			rodDialog.SendSkipTimeActionLog(skipAll, useRuby, rod);
			return;
		}
		FieldManager field = target.GetComponent<FieldManager>();
		if (field != null)
		{
			// The log counts the plots still waiting, so it is sent before they are skipped.
			field.SendSkipTimeActionLog(skipAll, useRuby);
			if (skipAll)
			{
				field.SkipTimeAll();
			}
			else
			{
				field.SkipTime();
			}
			return;
		}
		OrderLineDialogIsland1Cat orderLine = target.GetComponent<OrderLineDialogIsland1Cat>();
		if (orderLine != null)
		{
			orderLine.SendSkipTimeActionLog(skipAll, useRuby);
			if (skipAll)
			{
				orderLine.SkipTimeAll();
			}
			else
			{
				orderLine.SkipTime();
			}
			return;
		}
		ProcessingFacilityManager facility = target.GetComponent<ProcessingFacilityManager>();
		if (facility != null)
		{
			facility.SendSkipTimeActionLog(skipAll, useRuby, m_UseRubyType);
			// A build ends at once; while cooking, the product at the head of the queue is finished.
			if (facility.IsBuilding)
			{
				facility.SkipTime();
			}
			else
			{
				facility.SetShortTimeFlag();
			}
			return;
		}
		ExplorerManager explorer = target.GetComponent<ExplorerManager>();
		if (explorer != null)
		{
			explorer.SendSkipTimeActionLog(skipAll, useRuby, m_UseRubyType);
			explorer.SkipTime();
			return;
		}
		// The other waits (animals, trees, extensions...) end through their own SkipTime.
		target.SendMessage("SkipTime", SendMessageOptions.DontRequireReceiver);
	}
}
