/*
 * Serializable payload carrying only a status string and no other fields.
 */
using System;

[Serializable]
public class UserSettingCheckPasswordModel : BaseModel<UserSettingCheckPasswordModel> 
{
	public string	status;
}
