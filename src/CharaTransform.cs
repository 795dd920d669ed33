using UnityEngine;

/// <summary>
/// Where a cat carried by a prop is and how far it leans.
/// </summary>
public class CharaTransform
{
	public Vector3 position;
	public float rotate;
}
