/*
 * Player island split into a common string and two island strings.
 */
using System;

[Serializable]
public class IslandPartialModel : BaseModel<IslandPartialModel>
{
	public string common;
	public string island_1;
	public string island_2;
}
