using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of players found by a search: each row (MeowingFriendList) shows a player's level and
/// island name, and tapping it visits that island. The players come as the dialog's parameter.
/// </summary>
public class SearchMeowingDialog : DialogBase
{
	/// <summary>A row; copies of it are laid out under m_ListRoot.</summary>
	[SerializeField]
	private MeowingFriendList m_RowPrefab = null;
	[SerializeField]
	private Transform m_ListRoot = null;
	[SerializeField]
	private float m_RowHeight = 100.0f;

	private List<GameObject> m_Rows = new List<GameObject>();
	private bool m_Moving = false;

	/// <summary>args[0]: the players to list (IEnumerable of FriendListInfoModel).</summary>
	public override void SetParameter(params object[] args)
	{
		IEnumerable<FriendListInfoModel> users = (args != null && args.Length > 0) ? args[0] as IEnumerable<FriendListInfoModel> : null;
		SetUsers(users);
	}

	private void SetUsers(IEnumerable<FriendListInfoModel> users)
	{
		foreach (GameObject row in m_Rows)
		{
			Destroy(row);
		}
		m_Rows.Clear();
		if (users == null || m_RowPrefab == null)
		{
			return;
		}
		Transform root = (m_ListRoot != null) ? m_ListRoot : transform;
		foreach (FriendListInfoModel user in users)
		{
			if (user == null || user.friendDetail == null)
			{
				continue;
			}
			MeowingFriendList row = (MeowingFriendList)Instantiate(m_RowPrefab);
			row.transform.parent = root;
			row.transform.localPosition = new Vector3(0.0f, -m_RowHeight * m_Rows.Count, -1.0f);
			row.transform.localScale = Vector3.one;
			row.gameObject.SetActive(true);
			row.SetParam(user);
			m_Rows.Add(row.gameObject);
		}
		m_ScrollObj = (m_ListRoot != null) ? m_ListRoot.gameObject : null;
		m_ScrollState = ScrollState.HEIGHT;
	}

	protected override void StartOpen()
	{
		m_Moving = false;
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		MeowingFriendList row = iButton.GetComponent<MeowingFriendList>();
		if (row != null)
		{
			Visit(row.FriendModel);
			return;
		}
		switch (iButton.name)
		{
		case "CloseButton":
			UIController.CloseDialog(name);
			break;
		}
	}

	private void Visit(FriendListInfoModel user)
	{
		if (m_Moving || user == null || user.friendDetail == null)
		{
			return;
		}
		m_Moving = true;
		FriendListDetailModel detail = user.friendDetail;
		UIController.CloseDialog(name, () => FriendIslandController.MoveIsland(detail.userId.ToString(), detail, false));
	}
}
