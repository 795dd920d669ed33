using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The islands of the player's friends ("DialogMoveFriendIsland"), laid out in an IslandBox with
/// the player's own island first; tapping a friend's island visits it. It opens after a new
/// friendship and on coming back home (its parameter tells which; the islands are the same).
/// </summary>
public class MoveFriendIslandDialog : DialogBase
{
	[SerializeField]
	private IslandBox m_IslandBox = null;

	protected override void StartOpen()
	{
		IslandBox box = Box();
		if (box == null)
		{
			return;
		}
		box.ClearIslands();
		WebRequest.sInstance.GetFriendList(result =>
		{
			List<FriendListInfoModel> islands = new List<FriendListInfoModel>();
			islands.Add(result.myIsland);
			if (result.friends != null)
			{
				islands.AddRange(result.friends);
			}
			box.SetIslands(islands.ToArray(), 0);
			box.ShowIslandName(true);
		}, () =>
		{
			UIController.OpenNetworkErrorDialog(null, null);
		});
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "CloseButton":
			UIController.CloseDialog(name);
			break;
		}
	}

	private IslandBox Box()
	{
		return (m_IslandBox != null) ? m_IslandBox : GetComponentInChildren<IslandBox>(true);
	}
}
