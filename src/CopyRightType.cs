public enum CopyRightType
{
	/// <summary>
	/// NONE is 0, so a default-initialised field means no partner group.
	/// </summary>
	NONE = 0,
	SNOOPY = 1,
	FUNASSYI = 2,
	PKIDS = 3
}
