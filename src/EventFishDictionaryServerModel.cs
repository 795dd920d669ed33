/*
 * Serializable payload for an event's fish records: an event name plus a list of per-fish entries.
 * Both fields start non-null, so an object built without data still has an empty name and an empty
 * list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EventFishDictionaryServerModel : BaseModel<EventFishDictionaryServerModel>
{
	public string EventName = string.Empty;
	public List<EventFishDictionaryFishModel> record = new List<EventFishDictionaryFishModel>();

	public EventFishDictionaryServerModel() {}
}

[Serializable]
public class EventFishDictionaryFishModel
{
	public int		id;		// アイテムＩＤ
	public int		c;		// 魚の数
	public float	s;		// 魚のサイズ
	public int		a1s;	// 1位のサイズ
	public int		a2s;	// 2位のサイズ
	public int		a3s;	// 3位のサイズ
	public bool		n;		// 初釣りかどうか
}
