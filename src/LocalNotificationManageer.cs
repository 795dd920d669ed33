using UnityEngine;

/// <summary>
/// On the way to the background, tells the device when the island's work will be done (crops,
/// animals, trees, facilities, buildings), from the times the save has just recorded; the texts
/// are the message keys NOTIFICATION_*.
/// </summary>
public class LocalNotificationManageer : MonoBehaviour
{
	private enum NotificationId
	{
		CROP = 1,
		ANIMAL,
		TREE,
		FACILITY,
		BUILDING,
	}

	public void AllLocalNotificationSend()
	{
		LocalNotificationPlugin.CancelAll();
		if (!PrefsAccessor.GetUsePush() || FriendIslandController.In() || PlayerController.sInstance == null)
		{
			return;
		}
		SaveDataManager.IslandObjectTime times = SaveDataManager.GetTimerList(PlayerController.sInstance.GetMapType());
		if (times == null || times.isNothing)
		{
			return;
		}
		Send(NotificationId.CROP, "NOTIFICATION_CROP", times.cropLongTime);
		Send(NotificationId.ANIMAL, "NOTIFICATION_ANIMAL", times.animalLongTime);
		Send(NotificationId.TREE, "NOTIFICATION_TREE", times.treeLongTime);
		Send(NotificationId.FACILITY, "NOTIFICATION_FACILITY", times.facilityLongTime);
		long building = 0;
		foreach (long time in times.buildingTimeList)
		{
			building = (time > building) ? time : building;
		}
		Send(NotificationId.BUILDING, "NOTIFICATION_BUILDING", building);
	}

	// Work that ends later than now is notified when it ends.
	private void Send(NotificationId id, string bodyKey, long endTime)
	{
		if (endTime <= 0)
		{
			return;
		}
		long seconds = -GameController.GetDiffTime(endTime);
		if (seconds <= 0)
		{
			return;
		}
		LocalNotificationPlugin.Register((int)id, GameString.GetString("NOTIFICATION_TITLE", false, true), GameString.GetString(bodyKey, false, true), (int)Mathf.Min(seconds, int.MaxValue));
	}
}
