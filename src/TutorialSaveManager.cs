/// <summary>
/// The tutorial steps the save data records.
/// </summary>
public static class TutorialSaveManager
{
	/// <summary>
	/// The player's shop has been opened; saved at once.
	/// </summary>
	public static void SetShopOpenData()
	{
		SaveDataModel_2 data = SaveDataManager.GetSaveData();
		if (data == null)
		{
			return;
		}
		data.m_commonData.systemData.isShopOpened = true;
		AutoSave.SaveWhenNextFrame(true);
	}
}
