/// <summary>
/// The dialogs that can be opened by a command from the web view, by class name.
/// </summary>
public enum DialogName
{
	ShopDialog,
	AccessoryShopDialog,
}
