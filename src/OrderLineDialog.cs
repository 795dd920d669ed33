using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The order line list: a line for each customer waiting in line with its order, then a timer
/// line for each customer still to come, under StartPoint/ScrollObj.
/// </summary>
public class OrderLineDialog : DialogBase
{
	public const string DIALOG_NAME = "DialogOrderLine";
	private const string SCROLL_PATH = "StartPoint/ScrollObj";

	/// <summary>The line made for each entry of the list.</summary>
	[SerializeField] private OrderLineDialogBase m_LinePrefab;
	[SerializeField] private float m_LineHeight = 130.0f;

	private Transform ScrollRoot
	{
		get { return transform.FindChild(SCROLL_PATH); }
	}

	protected override void StartOpen()
	{
		Transform root = ScrollRoot;
		if (root != null)
		{
			m_ScrollObj = root.gameObject;
			m_ScrollState = ScrollState.HEIGHT;
			Vector3 p = root.localPosition;
			root.localPosition = new Vector3(p.x, 0f, p.z);
		}
		UpdateOrderLineList();
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	/// <summary>Lays the lines out again from the shop line (sent when a customer comes or goes).</summary>
	public void UpdateOrderLineList()
	{
		Transform root = ScrollRoot;
		ShopLineManager line = ShopLineManager.sInstance;
		if (root == null || line == null)
		{
			return;
		}
		var lines = new List<OrderLineDialogBase>();
		foreach (Transform child in root)
		{
			var orderLine = child.GetComponent<OrderLineDialogBase>();
			if (orderLine != null)
			{
				lines.Add(orderLine);
			}
		}
		int needed = line.m_VisitCats.Count + line.m_CatWaitTimeList.Count;
		while (lines.Count < needed && m_LinePrefab != null)
		{
			var created = (OrderLineDialogBase)Instantiate(m_LinePrefab);
			created.transform.parent = root;
			created.transform.localScale = Vector3.one;
			created.name = m_LinePrefab.name + "_" + lines.Count;
			var button = created.GetComponent<ButtonManager>();
			if (button != null)
			{
				button.CallBackClass = created.gameObject;
			}
			lines.Add(created);
		}

		int index = 0;
		foreach (var cat in line.m_VisitCats)
		{
			if (index >= lines.Count)
			{
				break;
			}
			Place(lines[index], index);
			lines[index].SetOrderLineMenu(cat);
			index++;
		}
		for (int i = 0; i < line.m_CatWaitTimeList.Count && index < lines.Count; i++)
		{
			long revisit = line.m_CatWaitTimeList[i];
			long remaining = System.Math.Max(1L, -GameController.GetDiffTime(revisit));
			Place(lines[index], index);
			lines[index].SetOrderLineWait(i, revisit, remaining);
			index++;
		}
		for (; index < lines.Count; index++)
		{
			lines[index].gameObject.SetActive(false);
		}
	}

	private void Place(OrderLineDialogBase orderLine, int index)
	{
		orderLine.gameObject.SetActive(true);
		orderLine.transform.localPosition = new Vector3(0f, -index * m_LineHeight, -1f);
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		if (iButton.name == "CloseButton")
		{
			UIController.CloseDialog(DIALOG_NAME);
		}
	}
}
