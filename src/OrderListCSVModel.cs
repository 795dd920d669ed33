/*
 * Holds the order list parts taken from the server parameters.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class OrderListCSVModel
{
	public List<OrderListPartsModel> ORDER_LISTPARTS = new List<OrderListPartsModel>();

	public OrderListCSVModel()
	{

	}

	public void SetServerParameters(ServerParameterModel param = null, bool boot = false)
	{
		// A null param sets the list to null instead of throwing; the dump step runs only for a
		// non-null list.
		ORDER_LISTPARTS = (param != null) ? param.ORDER_LISTPARTS : null;
		if (ORDER_LISTPARTS != null)
		{
			DumpOrderListParts();
		}
	}

	void DumpOrderListParts()
	{
		
	}
}
