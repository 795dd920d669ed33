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
		// param is used without a null check, so the default null makes this throw.
		ORDER_LISTPARTS = param.ORDER_LISTPARTS;
		if (ORDER_LISTPARTS != null)
		{
			DumpOrderListParts();
		}
	}

	void DumpOrderListParts()
	{
		
	}
}
