using UnityEngine;

/// <summary>
/// Turns the object (its up axis is its front) toward the way it moves, or toward a direction it is
/// given. With limitRotate the turn per second is capped.
/// </summary>
public class LookToFront : MonoBehaviour
{
	public bool limitRotate = true;

	[SerializeField]
	private float rotateSpeed = 180.0f;

	[SerializeField]
	private float minMove = 0.001f;

	private Vector3 beforePosition;

	private void OnEnable()
	{
		beforePosition = transform.position;
	}

	private void LateUpdate()
	{
		Vector2 move = transform.position - beforePosition;
		beforePosition = transform.position;
		if (move.sqrMagnitude < minMove * minMove)
		{
			return;
		}

		if (limitRotate)
		{
			SetLookDirectionWithLimit(move, rotateSpeed * Time.deltaTime);
		}
		else
		{
			SetLookDirection(move);
		}
	}

	/// <summary>Faces the direction at once.</summary>
	public void SetLookDirection(Vector2 direction)
	{
		if (direction.sqrMagnitude <= 0.0f)
		{
			return;
		}
		transform.localRotation = Quaternion.Euler(0.0f, 0.0f, _GetAngle(direction));
	}

	/// <summary>Turns toward the direction by at most maxDegree degrees, the short way round.</summary>
	public void SetLookDirectionWithLimit(Vector2 direction, float maxDegree)
	{
		if (direction.sqrMagnitude <= 0.0f)
		{
			return;
		}
		float angle = transform.localRotation.eulerAngles.z;
		float delta = Mathf.DeltaAngle(angle, _GetAngle(direction));
		delta = Mathf.Clamp(delta, -maxDegree, maxDegree);
		transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle + delta);
	}

	// The z angle that turns the up axis onto the direction.
	private static float _GetAngle(Vector2 direction)
	{
		return Mathf.Atan2(-direction.x, direction.y) * Mathf.Rad2Deg;
	}
}
