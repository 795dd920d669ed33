/*
 * Serializable settings shape of two strings, plus a BaseModel subclass with no fields.
 */
using System;

[Serializable]
public class SettingModel
{
	public string      stopper;	
    public string      safety;	
}

[Serializable]
public class UserSettingResModel : BaseModel<UserSettingResModel>
{
}
