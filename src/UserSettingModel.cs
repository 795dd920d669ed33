/*
 * Serializable payload with a settings object, a password flag, and a result string.
 */
using System;

[Serializable]
public class UserSettingModel : BaseModel<UserSettingModel>
{
	public	SettingModel	setting;
	public	bool			password;
	public	string			result;
}
