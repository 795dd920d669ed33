/*
 * Registration response: result text, new user id and an advanced-user recommendation flag.
 */
using System;

[Serializable]
public class RegisterModel : BaseModel<RegisterModel>
{
	public string result;
	public int userId;
	public bool isRecommendedAdvancedUser;
}
