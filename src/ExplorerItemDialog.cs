using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the explorer brought back ("DialogExplorerItem"): a row for each kind of item found with its
/// count, and a row of rubies when the ruby lottery sent with the collection wins. The finds were
/// given already; the dialog only shows them, and its button closes it.
/// </summary>
public class ExplorerItemDialog : DialogBase
{
	/// <summary>The row copied for each kind: an ItemIconSprite and a TextMeshHelper for the count.</summary>
	[SerializeField]
	private GameObject m_ItemRow = null;
	[SerializeField]
	private float m_RowHeight = 80.0f;

	private List<GameObject> m_Rows = new List<GameObject>();
	private bool m_WaitRuby = false;

	/// <summary>Takes the ExplorerManager; its finds are read now, as it clears them once collected.</summary>
	public override void SetParameter(params object[] args)
	{
		ExplorerManager explorer = args[0] as ExplorerManager;
		foreach (GameObject row in m_Rows)
		{
			Destroy(row);
		}
		m_Rows.Clear();

		List<ItemList> kinds = new List<ItemList>();
		Dictionary<ItemList, int> counts = new Dictionary<ItemList, int>();
		foreach (ItemList item in explorer.m_DeliverableItems)
		{
			if (!counts.ContainsKey(item))
			{
				kinds.Add(item);
				counts.Add(item, 0);
			}
			counts[item]++;
		}
		foreach (ItemList item in kinds)
		{
			AddRow(item, counts[item]);
		}
		// The lottery is drawn only once the tutorial is over (ExplorerManager.GetDeliverables).
		m_WaitRuby = TutorialController.IsTutorialEnd("LetsExplorer");
	}

	private void AddRow(ItemList item, int count)
	{
		GameObject row = Instantiate(m_ItemRow) as GameObject;
		row.name = item.ToString();
		row.transform.parent = m_ItemRow.transform.parent;
		row.transform.localPosition = m_ItemRow.transform.localPosition + new Vector3(0, -m_RowHeight * m_Rows.Count, 0);
		row.transform.localScale = m_ItemRow.transform.localScale;
		row.SetActive(true);
		row.GetComponentInChildren<ItemIconSprite>().SetSprite(item);
		row.GetComponentInChildren<TextMeshHelper>().SetText("x" + count);
		m_Rows.Add(row);
	}

	protected override void Opened()
	{
		if (m_WaitRuby && ExplorerController.GetRequestFinished())
		{
			m_WaitRuby = false;
			if (ExplorerController.GetLotteryRubyResult())
			{
				AddRow(ItemList.RUBY, ExplorerController.GetLotteryRubyCount());
			}
		}
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		if (iButton.name == "CloseButton")
		{
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonClose);
			UIController.CloseDialog(name);
		}
	}
}
