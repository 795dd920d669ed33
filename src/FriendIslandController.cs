using UnityEngine;

/// <summary>
/// A visit to another player's island. MoveIsland saves the player's own island, fetches the other
/// island's data and loads the scene again, which then shows that island (SaveDataManager reads
/// IslandData while In() answers true); BackToHome loads the player's own island again. While on
/// a friend's island the tutorials stop, and the island's level and pages (cat food, butterflies)
/// come from the fetched data.
/// </summary>
public static class FriendIslandController
{
	private const string API_FRIEND_ISLAND = "/friend/getislandpartial";

	private static bool s_In = false;
	private static bool s_Moving = false;
	private static int s_MyLevel = 0;

	/// <summary>The visited player's id.</summary>
	public static string UserId { get; private set; }

	/// <summary>The visited island's summary (name, level, likes ...).</summary>
	public static FriendListDetailModel Detail { get; private set; }

	/// <summary>The visited island's data, for loading it.</summary>
	public static FriendIslandPartialModel IslandData { get; private set; }

	/// <summary>The visited island is an official one (from the news).</summary>
	public static bool IsOfficial { get; private set; }

	/// <summary>The visited island has a cat food page: cat food is put out there.</summary>
	public static bool IsCatFood { get; private set; }

	/// <summary>The visited island has a butterfly page: flower seeds and butterflies are there.</summary>
	public static bool IsButterfly { get; private set; }

	public static bool In()
	{
		return s_In;
	}

	/// <summary>The level of the player's own island, also while visiting.</summary>
	public static int GetLevelFromMyIsland()
	{
		return s_In ? s_MyLevel : PlayerController.GetLevel();
	}

	/// <summary>Goes to the island of userId; a failed fetch leaves the player where they are.</summary>
	public static void MoveIsland(string userId, FriendListDetailModel detail, bool official)
	{
		if (s_Moving || string.IsNullOrEmpty(userId))
		{
			return;
		}
		s_Moving = true;
		Singleton<HTTPRequest2>.I.RequestAPI<FriendIslandPartialModel>(API_FRIEND_ISLAND, HTTP.MakePostParams2(new string[]
		{
			"friendUserId",
			userId
		}), new APISuccess<FriendIslandPartialModel>(delegate(FriendIslandPartialModel result)
		{
			s_Moving = false;
			if (result == null || string.IsNullOrEmpty(result.common))
			{
				UIController.OpenNetworkErrorDialog(null, null);
				return;
			}
			if (!s_In)
			{
				s_MyLevel = PlayerController.GetLevel();
				SaveDataManager.Save();
			}
			s_In = true;
			UserId = userId;
			Detail = detail;
			IslandData = result;
			IsOfficial = official;
			IsCatFood = result.isCatfood;
			IsButterfly = result.isButterfly;
			TutorialLine.StopTutorial = true;
			ReloadScene();
		}), delegate
		{
			s_Moving = false;
			UIController.OpenNetworkErrorDialog(null, null);
		}, null, true);
	}

	/// <summary>
	/// Loads the player's own island again. Coming from a friend's island the islands' dialog
	/// opens then, unless dontOpenDialog (the visit failed).
	/// </summary>
	public static void BackToHome(bool dontOpenDialog)
	{
		if (s_In)
		{
			s_In = false;
			UserId = null;
			Detail = null;
			IslandData = null;
			IsOfficial = false;
			IsCatFood = false;
			IsButterfly = false;
			GameController.BackToHome = true;
			GameController.DontOpenMoveFriendIslandDialog = dontOpenDialog;
		}
		ReloadScene();
	}

	private static void ReloadScene()
	{
		Application.LoadLevel(Application.loadedLevelName);
	}
}
