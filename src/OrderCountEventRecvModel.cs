/*
 * Order count event response: per-event entries with an event id and a received-present count; the
 * list starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class OrderCountEventRecvModel : BaseModel<OrderCountEventRecvModel>
{
	public List<CountedEventRecvModel> countedEventList = new List<CountedEventRecvModel>();

	public class CountedEventRecvModel
	{
		public string eid;
		public int alreadyGotPresentNum;

		public CountedEventRecvModel()
		{
		}

		/// <summary>
		/// Called with no arguments, the parameterless constructor is chosen instead, leaving eid
		/// null rather than "".
		/// </summary>
		public CountedEventRecvModel(string eid = "", int alreadyGotPresentNum = 0)
		{
			this.eid = eid;
			this.alreadyGotPresentNum = alreadyGotPresentNum;
		}
	}
}
