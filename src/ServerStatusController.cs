/// <summary>
/// Reads the server's game parameters (campaigns, events, badges) and hands them to the game;
/// without an answer the parameters fall back to their defaults.
/// </summary>
public class ServerStatusController
{
	private const string API_SERVER_PARAMETER = "/server/parameter";

	public static readonly ServerStatusController sInstance = new ServerStatusController();

	private bool m_Requesting = false;

	public void SetServerStatus()
	{
		if (m_Requesting)
		{
			return;
		}
		m_Requesting = true;
		// The shop's shelves as the game lays them out; the server's answer names no others.
		ShopLayoutSettings.I.SetServerShopLayoutParameters();
		Singleton<HTTPRequest2>.I.RequestAPI<ServerParameterModel>(API_SERVER_PARAMETER, delegate(ServerParameterModel result)
		{
			m_Requesting = false;
			ServerParamManager manager = EL_Singleton<ServerParamManager>.GetInstance();
			manager.SetParam(result);
			if (EventController.sInstance != null)
			{
				EventController.sInstance.SetServerParameters(result);
			}
			manager.OnLoadComplete(true);
		}, delegate
		{
			m_Requesting = false;
			ServerParamManager manager = EL_Singleton<ServerParamManager>.GetInstance();
			manager.SetDefault();
			manager.OnLoadComplete(false);
		}, null, false);
	}
}
