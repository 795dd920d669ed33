using System.Collections.Generic;

/// <summary>
/// Local default drop tables of the pear collaboration event, used while no server values are
/// set. The weights of each table sum to 100.
/// </summary>
public class FunassyiParameterBase {

	// Pears a pear tree bears.
	public static List<DropPerItem> PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE = new List<DropPerItem> {
		new DropPerItem(	70, ItemList.PEARFUNASSYI,	1),
		new DropPerItem(	25, ItemList.PEARFUNASSYI,	2),
		new DropPerItem(	 5, ItemList.PEARFUNASSYI,	3),
	};

	// Pears a mole drops.
	public static List<DropPerItem> FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE = new List<DropPerItem> {
		new DropPerItem(	60, ItemList.PEARFUNASSYI,	1),
		new DropPerItem(	30, ItemList.PEARFUNASSYI,	2),
		new DropPerItem(	10, ItemList.PEARFUNASSYI,	3),
	};

	// Pears a big mole drops.
	public static List<DropPerItem> FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE = new List<DropPerItem> {
		new DropPerItem(	50, ItemList.PEARFUNASSYI,	3),
		new DropPerItem(	35, ItemList.PEARFUNASSYI,	5),
		new DropPerItem(	15, ItemList.PEARFUNASSYI,	10),
	};

	// Pears an order gives.
	public static List<DropPerItem> ORDER_PEARFUNASSYI_TYPE_RATE = new List<DropPerItem> {
		new DropPerItem(	5, ItemList.PEARFUNASSYI,	9),
		new DropPerItem(	10, ItemList.PEARFUNASSYI,	10),
		new DropPerItem(	15, ItemList.PEARFUNASSYI,	12),
		new DropPerItem(	10, ItemList.PEARFUNASSYI,	14),
		new DropPerItem(	20, ItemList.PEARFUNASSYI,	15),
		new DropPerItem(	10, ItemList.PEARFUNASSYI,	16),
		new DropPerItem(	15, ItemList.PEARFUNASSYI,	18),
		new DropPerItem(	10, ItemList.PEARFUNASSYI,	19),
		new DropPerItem(	 5, ItemList.PEARFUNASSYI,	20),
	};

}
