/// <summary>
/// The fish dictionary event that the server runs: none until SetServerModel hands over the
/// server's event (its name and the player's records on the server).
/// </summary>
public class EventFishDictionarySettings
{
	private static EventFishDictionarySettings m_Instance = null;

	private EventFishDictionaryServerModel m_ServerModel = null;

	private EventFishDictionarySettings()
	{
	}

	public static EventFishDictionarySettings I
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new EventFishDictionarySettings();
			}
			return m_Instance;
		}
	}

	/// <summary>The running event as the server gave it, or null.</summary>
	public EventFishDictionaryModel eventModel
	{
		get { return IsEventEnable() ? GetEventModelFromServer() : null; }
	}

	public void SetServerModel(EventFishDictionaryServerModel model)
	{
		m_ServerModel = model;
	}

	/// <summary>An event is running when the server has named one.</summary>
	public bool IsEventEnable()
	{
		return m_ServerModel != null && !string.IsNullOrEmpty(m_ServerModel.EventName);
	}

	/// <summary>A fresh copy of the server's event, its records keyed by fish name.</summary>
	public EventFishDictionaryModel GetEventModelFromServer()
	{
		EventFishDictionaryModel model = new EventFishDictionaryModel();
		if (m_ServerModel == null)
		{
			return model;
		}
		model.EventName = m_ServerModel.EventName ?? string.Empty;
		model.IsTransmitted = true;
		if (m_ServerModel.record == null)
		{
			return model;
		}
		foreach (EventFishDictionaryFishModel fish in m_ServerModel.record)
		{
			ItemListParam.InnerClass item = System.Array.Find(GameController.sInstance.m_ItemList.Param, c => c.ObjectId == fish.id);
			if (item == null)
			{
				continue;
			}
			FishingModel.FishRecord record = new FishingModel.FishRecord();
			record.count = fish.c;
			record.size = fish.s;
			record.achieve1_state = fish.a1s;
			record.achieve2_state = fish.a2s;
			record.achieve3_state = fish.a3s;
			record.isNew = fish.n;
			model.record[item.ObjectName.ToString()] = record;
		}
		return model;
	}
}
