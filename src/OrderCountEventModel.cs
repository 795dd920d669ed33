/*
 * Saved tally model: one entry per event id (eid) with its counted amount (c).
 */
using System;
using System.Collections.Generic;

[Serializable]
public class OrderCountEventModel {

	[Serializable]
	public class OrderCountEvent {
		public int eid;
		public int c;
	}

	public List<OrderCountEvent> OrderCountEventList = new List<OrderCountEvent>();
}
