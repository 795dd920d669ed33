/*
 * Currency status for one event: event id, item id, a count and a running total.
 */
using System;

[Serializable]
public class EventCurrencyStatusModel : BaseModel<EventCurrencyStatusModel>
{
    public int eventId;
    public int itemId; // マスターデータで管理(ExplorerChara.csvのCONST_EVENT_ID_LISTとマスター側で合わせておく)これはEVENT側から
    public int count;
    public int totalCount;
}
