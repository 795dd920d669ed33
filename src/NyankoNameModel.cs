using System;

/// <summary>
/// The cats' names, by cat id.
/// </summary>
[Serializable]
public class NyankoNameModel
{
	public string[] names = new string[0];
}
