using System;

/// <summary>
/// How much of one kind an accepted present gave.
/// </summary>
[Serializable]
public class AcceptItemNumModel
{
	/// <summary>"ruby" or "item".</summary>
	public string type;
	/// <summary>The item's name (null for rubies).</summary>
	public string nm;
	public int count;
}
