/*
 * Response listing receipt details per event: event id, new present count and whether it was
 * achieved; the list starts empty, not null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ItemGetCountEventRecvModel : BaseModel<ItemGetCountEventRecvModel>
{
	public List<RecvDetailModel> recevedList = new List<RecvDetailModel>();
	public class RecvDetailModel
	{
		public string eventId;
		public int newPresentCount;
		public bool hasAchieved;

		public RecvDetailModel()
		{
		}

		/// <summary>
		/// A call with no arguments binds to the parameterless constructor instead, so new
		/// RecvDetailModel() leaves eventId null, not "".
		/// </summary>
		public RecvDetailModel(string eventId = "", int newPresentCount = 0, bool hasAchieved = false)
		{
			this.eventId = eventId;
			this.newPresentCount = newPresentCount;
			this.hasAchieved = hasAchieved;
		}

	}
}
