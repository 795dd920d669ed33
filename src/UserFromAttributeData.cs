/// <summary>
/// Where the app's install came from, read from the install referrer ("a=..&p=..&c=..").
/// </summary>
public class UserFromAttributeData
{
	public string fromAffiliate;
	public string fromParam;
	public string fromCode;
}
