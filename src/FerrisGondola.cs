using UnityEngine;

/// <summary>
/// A gondola of the ferris wheel: it hangs upright from the ring and sways a little as it goes round.
/// </summary>
public class FerrisGondola : MonoBehaviour
{
	/// <summary>Degrees the gondola sways at most.</summary>
	[SerializeField]
	private float swingAngle = 5f;

	private float angle;

	/// <summary>Where on the ring the gondola is, in degrees.</summary>
	public float Angle
	{
		get { return angle; }
		set {
			angle = value;
			// Sways most while going up or down the sides of the ring.
			float sway = Mathf.Cos(angle * Mathf.Deg2Rad) * swingAngle;
			transform.localRotation = Quaternion.Euler(0f, 0f, sway);
		}
	}

	public void SetSpriteScale(Vector2 scale)
	{
		foreach (var sprite in GetComponentsInChildren<exSprite>(true)) {
			sprite.scale = scale;
		}
	}
}
