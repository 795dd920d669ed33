/// <summary>
/// One entry of a drop table: its weight, the item and how many are given.
/// </summary>
public class DropPerItem
{
	public int Per;
	public ItemList Item = ItemList.NONE;
	public int Qua;

	public DropPerItem()
	{
	}

	public DropPerItem(int per, ItemList item, int qua)
	{
		Per = per;
		Item = item;
		Qua = qua;
	}
}
