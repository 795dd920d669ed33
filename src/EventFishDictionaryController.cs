/*
 * Keeps the player's fish records for the current fishing event as one model, saves it as JSON in
 * PlayerPrefs under EVENT_KEY, and sends it to the server. Each call reloads the model through
 * GetEventFishDictionaryModel. That method falls back to the server's model when nothing is saved
 * or the saved event name differs, so records of another event are ignored rather than merged. The
 * writers update count, best size and achievement state, then save at once. While
 * EventFishDictionarySettings reports the event disabled, the writers do nothing and the readers
 * return null or false.
 */
using System.Collections.Generic;
using UnityEngine;
using Nyanko;

[System.Serializable]
public class EventFishDictionaryModel
{
    public bool IsTransmitted = false;
    public string EventName = string.Empty;
    public Dictionary<string, FishingModel.FishRecord> record = new Dictionary<string, FishingModel.FishRecord>();
}

public class EventFishDictionaryController
{
    public const string EVENT_KEY = "EventFD";

    #region Singleton
    private static EventFishDictionaryController m_Instance;

    public static EventFishDictionaryController I
    {
        get
        {
            return EventFishDictionaryController.GetInstance();
        }
    }

    /// <summary>
    /// Created on first access; every later access returns the same instance.
    /// </summary>
    private static EventFishDictionaryController GetInstance()
    {
        if (EventFishDictionaryController.m_Instance == null)
        {
            EventFishDictionaryController.m_Instance = new EventFishDictionaryController();
        }

        return EventFishDictionaryController.m_Instance;
    }
    #endregion

    /// <summary>
    /// 保存されたデータ
    /// </summary>
    Dictionary<string, EventFishDictionaryModel> m_SaveData = new Dictionary<string, EventFishDictionaryModel>();

    /// <summary>
    /// 記録をセット
    /// </summary>
    /// <param name="record"></param>
    /// <param name="fish"></param>
    public void SetFishRecord(FishingModel.FishRecord record, ItemList fish, bool isSendData = false)
    {
        if (!EventFishDictionarySettings.I.IsEventEnable())
        {
            return;
        }

        EventFishDictionaryModel model = GetEventFishDictionaryModel();

        string fishName = fish.ToString();
        // Only a fish already in the record is overwritten, and only while the saved event is the
        // current one; an unknown fish is not added here, and IsTransmitted is left unchanged.
        if (HasEnableEventName(model.EventName))
        {
            if (model.record.ContainsKey(fishName))
            {
                model.record[fishName] = record;
                var settingJSONString = JSONSerializer.Serialize(model);
                PlayerPrefs.SetString(EVENT_KEY, settingJSONString);
            }
        }
        // Sending happens even when nothing was stored above, for example for a fish with no
        // earlier record.
        if (isSendData)
        {
            SendData();
        }
    }

    /// <summary>
    /// 記録をセット
    /// </summary>
    /// <param name="fishInfo"></param>
    /// <param name="fishSize"></param>
    public void SetFishRecord(FishListParam.InnerClass fishInfo, float fishSize, int missCount)
    {
        if (!EventFishDictionarySettings.I.IsEventEnable())
        {
            return;
        }

        EventFishDictionaryModel model = GetEventFishDictionaryModel();

        string fishName = fishInfo.Name.ToString();

        if (model.record.ContainsKey(fishName))
        {
            // The size keeps the largest catch: a record of 30 stays 30 after a 25 catch, while
            // its count still rises, for example from 2 to 3.
            if (fishSize > model.record[fishName].size)
            {
                model.record[fishName].size = fishSize;
            }
        }
        else
        {
            // A first catch creates the record with isNew set, and the increment below then counts
            // this catch.
            FishingModel.FishRecord record = new FishingModel.FishRecord();
            record.size = fishSize;
            record.isNew = true;
            model.record.Add(fishName, record);
        }

        // The count rises before the achievement check, so the check sees this catch included, and
        // the record the check returns replaces the stored one.
        model.record[fishName].count += 1;

        //アチーブメント条件を満たしているかを判定する
        model.record[fishName] = FishingAchievement.CheckAchievement(model.record[fishName], fishInfo, FishingController.GetEquipRod(), missCount);

        //送信済みフラグを折る
        model.IsTransmitted = false;

        //保存
        var settingJSONString = JSONSerializer.Serialize(model);
        // Saving at once with IsTransmitted cleared leaves the new data marked as not yet sent.
        PlayerPrefs.SetString(EVENT_KEY, settingJSONString);
    }

    /// <summary>
    /// (漁業)記録をセット
    /// </summary>
    /// <param name="fishInfo"></param>
    /// <param name="fishSize"></param>
    public void SetFisheryFishRecord(FishListParam.InnerClass fishInfo, float fishSize)
    {
        if (!EventFishDictionarySettings.I.IsEventEnable())
        {
            return;
        }

        EventFishDictionaryModel model = GetEventFishDictionaryModel();

        string fishName = fishInfo.Name.ToString();

        if (model.record.ContainsKey(fishName))
        {
            if (fishSize > model.record[fishName].size)
            {
                model.record[fishName].size = fishSize;
            }
        }
        else
        {
            FishingModel.FishRecord record = new FishingModel.FishRecord();
            record.size = fishSize;
            record.isNew = true;
            model.record.Add(fishName, record);
        }

        // Same flow as the catch overload, but achievements come from CheckFisheryAchievement,
        // which receives neither the equipped rod nor a miss count.
        model.record[fishName].count += 1;

        // アチーブメント条件を満たしているかを判定する
        model.record[fishName] = FishingAchievement.CheckFisheryAchievement(model.record[fishName], fishInfo);

        //送信済みフラグを折る
        model.IsTransmitted = false;

        //保存
        var settingJSONString = JSONSerializer.Serialize(model);
        PlayerPrefs.SetString(EVENT_KEY, settingJSONString);
    }


    /// <summary>
    /// セーブデータを削除する。
    /// </summary>
    public void DeleteSaveData()
    {
        // セーブデータの削除
        if (PlayerPrefs.HasKey(EVENT_KEY))
        {
            PlayerPrefs.DeleteKey(EVENT_KEY);
        }
    }

    /// <summary>
    /// If the saved data belongs to a different event than the server's, it is deleted instead of
    /// sent. The server answers its running event with the player's records of it; before any
    /// answer the empty name only asks for them.
    /// </summary>
    public void SendData()
    {
        EventFishDictionaryModel model = GetEventFishDictionaryModel();
        EventFishDictionaryModel eventModel = EventFishDictionarySettings.I.GetEventModelFromServer();
        if (!model.EventName.Equals(eventModel.EventName))
        {
            DeleteSaveData();
            return;
        }
        string eventName = model.EventName;
        // EventFishDictionaryFishModelクラスからJSON文字列へ
        List<EventFishDictionaryFishModel> list = new List<EventFishDictionaryFishModel>();
        foreach (KeyValuePair<string, FishingModel.FishRecord> kvp in model.record)
        {
            EventFishDictionaryFishModel fishModel = new EventFishDictionaryFishModel();
            // Each record key is resolved back to an item, and its ObjectId is sent as the id in
            // place of the name.
            ItemList item = GameController.GetItemNameByName(kvp.Key);
            int id = GameController.GetItemParam(item).ObjectId;

            fishModel.id = id;			//	サーバー側で使用する識別ID
            fishModel.c = kvp.Value.count;				//	釣った回数
            fishModel.s = kvp.Value.size;				//	釣った魚の大きさ
            fishModel.a1s = kvp.Value.achieve1_state;	//	アチーブ1をクリアしたか
            fishModel.a2s = kvp.Value.achieve2_state;	//	アチーブ2をクリアしたか
            fishModel.a3s = kvp.Value.achieve3_state;	//	アチーブ3をクリアしたか
            fishModel.n = kvp.Value.isNew;				//	アチーブクリアしたかの有無
            list.Add(fishModel);
        }
        var settingJSONString = JSONSerializer.Serialize(list);

        // SetServerModel on the settings is passed as the request's callback, with null as the
        // last argument.
        WebRequest.sInstance.setEventFishDictionaryData(eventName, settingJSONString, EventFishDictionarySettings.I.SetServerModel, null);
    }

    /// <summary>
    /// 記録を取得
    /// </summary>
    /// <param name="fish"></param>
    /// <returns></returns>
    public FishingModel.FishRecord GetFishRecord(ItemList fish)
    {
        if (!EventFishDictionarySettings.I.IsEventEnable())
        {
            return null;
        }

        EventFishDictionaryModel model = GetEventFishDictionaryModel();

        string fishName = fish.ToString();
        // Null while the event is off, when the fish has no record, or when the saved model
        // belongs to another event.
        if (model.record.ContainsKey(fishName) && HasEnableEventName(model.EventName))
        {
            return model.record[fishName];
        }
        return null;
    }

    /// <summary>
    /// Modelのイベント名とAPIより取ってきたイベント名をチェック
    /// </summary>
    /// <param name="eventName"></param>
    /// <returns></returns>
    private bool HasEnableEventName(string eventName)
    {
        bool hasEnable = false;
        if (!EventFishDictionarySettings.I.IsEventEnable())
        {
            return false;
        }
        // Compares against the settings' eventModel field rather than a fresh
        // GetEventModelFromServer result, which is what GetEventFishDictionaryModel uses.
        var eventModel = EventFishDictionarySettings.I.eventModel;
        hasEnable = eventName == eventModel.EventName;

        return hasEnable;
    }

    /// <summary>
    /// 魚辞典のイベント名を取得
    /// </summary>
    /// <returns></returns>
    public string GetEventName()
    {
        EventFishDictionaryModel model = GetEventFishDictionaryModel();
        return model.EventName;
    }

    /// <summary>
    /// NEWが残っているアチーブがあるかチェックする。
    /// </summary>
    public bool HasUnAcceptAchievement()
    {
        if (!EventFishDictionarySettings.I.IsEventEnable())
        {
            return false;
        }
        EventFishDictionaryModel model = GetEventFishDictionaryModel();
        var eventModel = EventFishDictionarySettings.I.eventModel;
        // Records of a different event never count as pending.
        if (!eventModel.EventName.Equals(model.EventName))
        {
            return false;
        }

        foreach (KeyValuePair<string, FishingModel.FishRecord> kvp in model.record)
        {
            FishingModel.FishRecord record = kvp.Value;

            if (record != null)
            {
                // A record is pending while isNew is set or any of its three achievement states is
                // 1 or 2; the first such record ends the scan.
                if (record.isNew == true
                || record.achieve1_state == 1
                || record.achieve1_state == 2
                || record.achieve2_state == 1
                || record.achieve2_state == 2
                || record.achieve3_state == 1
                || record.achieve3_state == 2)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private EventFishDictionaryModel GetEventFishDictionaryModel()
    {
        EventFishDictionaryModel model = null;

        string savingJSONString = PlayerPrefs.GetString(EVENT_KEY);
        EventFishDictionaryModel serverModel = EventFishDictionarySettings.I.GetEventModelFromServer();

        // With no saved string, as on first run or after DeleteSaveData, the server model is used
        // as it is.
        if (string.IsNullOrEmpty(savingJSONString))
        {
            model = serverModel;
        }
        else
        {
            EventFishDictionaryModel savingModel = JSONSerializer.Deserialize<EventFishDictionaryModel>(savingJSONString);
            // A saved model is used only when its EventName equals the server's. A saved model of
            // another event is not deleted here, only ignored until a writer saves over it.
            if (savingModel.EventName.Equals(serverModel.EventName))
            {
                model = savingModel;
            }
            else
            {
                model = serverModel;
            }
        }
        return model;
    }
}
