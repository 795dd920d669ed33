using System;

/// <summary>
/// What the server holds for the player: the account and its rubies.
/// </summary>
[Serializable]
public class MyModel
{
	public int userId;
	/// <summary>Rubies held.</summary>
	public int gold;
}
