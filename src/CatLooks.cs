using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How a customer cat looks: its body colour, the option sprites it shows and their flower colour.
/// </summary>
[Serializable]
public class CatLooks
{
	public Color m_Color = Color.white;
	/// <summary>Names of the option sprites shown.</summary>
	public List<string> m_OptionList = new List<string>();
	public Color m_FlowerColor = Color.white;
}
