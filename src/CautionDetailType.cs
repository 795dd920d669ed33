/// <summary>
/// What a ruby spend pays for.
/// </summary>
public enum CautionDetailType
{
	/// <summary>Ends a wait at once.</summary>
	SKIPTIME,
	/// <summary>Adds a slot to a facility's queue.</summary>
	ADDSPACE,
}
