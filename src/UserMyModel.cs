/*
 * Holds a single MyModel in the field my, with no logic.
 */
using System;

[Serializable]
public class UserMyModel : BaseModel<UserMyModel>
{
	public MyModel my;
}
