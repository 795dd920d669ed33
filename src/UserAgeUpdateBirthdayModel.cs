/*
 * Serializable payload holding user age details and an age-limit object.
 */
using System;

[Serializable]
public class UserAgeUpdateBirthdayModel : BaseModel<UserAgeUpdateBirthdayModel> 
{
	public	UserAgeModel	userAge;
	public	AgeLimitModel	ageLimit;
}
