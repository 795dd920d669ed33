using System.Collections.Generic;

/// <summary>
/// The items that a fishing level opens.
/// </summary>
public static class RequiredFishingLevelItemInfo
{
	/// <summary>The function kinds of those items, each once.</summary>
	public static List<FunctionType> GetItemListFunctionType()
	{
		List<FunctionType> result = new List<FunctionType>();
		foreach (ItemListParam.InnerClass param in GameController.sInstance.m_ItemList.GetItemsRequiredFishingLv())
		{
			if (param.FunctionType != FunctionType.NONE && !result.Contains(param.FunctionType))
			{
				result.Add(param.FunctionType);
			}
		}
		return result;
	}
}
