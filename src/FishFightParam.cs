using System;
using UnityEngine;

/// <summary>
/// The fight patterns of hooked fish, by name: how often a fish heads for each ring of the target
/// circle, how it dodges the centre and how sharply it turns.
/// </summary>
public class FishFightParam : DataClassBase
{
	public Param[] Params;

	[Serializable]
	public class Param
	{
		public string Name;

		// Weight of each ring level (0 the centre); SumRatio is their total.
		public int[] Ratio = new int[0];
		public int SumRatio;

		public float DodgeCenter;
		public float MinSpeedOffset;
		public float MoveRadiusScale = 1.0f;
		public float QuickTurnFreq = 3.0f;

		/// <summary>A copy the fight may change (the ratios are copied too).</summary>
		public Param Clone()
		{
			Param result = (Param)MemberwiseClone();
			result.Ratio = (Ratio != null) ? (int[])Ratio.Clone() : new int[0];
			result.SumRatio = 0;
			foreach (int ratio in result.Ratio)
			{
				result.SumRatio += ratio;
			}
			return result;
		}
	}

	/// <summary>The pattern of that name, or null.</summary>
	public Param GetParamByName(string name)
	{
		if (Params == null)
		{
			return null;
		}
		return Array.Find(Params, c => c.Name == name);
	}
}
