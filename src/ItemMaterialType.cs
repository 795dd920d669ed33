/// <summary>
/// Material an item sprite is drawn with.
/// </summary>
public enum ItemMaterialType
{
	Default,
}
