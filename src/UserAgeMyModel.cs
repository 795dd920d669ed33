/*
 * Serializable payload holding user age details, an age-limit object, payment flags, and two yen
 * amounts. UserAgeModel nests a birthday.
 */
using System;

[Serializable]
public class UserAgeMyModel : BaseModel<UserAgeMyModel> 
{
	public	UserAgeModel	userAge;
	public	AgeLimitModel	ageLimit;
	public	bool			noPayment;
	public	int				thisMonthYen;
	public	bool			unlockLimit;
	public	int				unlockLimitYen;
}

[Serializable]
public class UserAgeModel
{
	public int         agreement;	
    public DateTimeModel birthday;	
}
