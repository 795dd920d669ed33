using UnityEngine;

/// <summary>
/// A fish swimming freely: it heads for the points of its path one after another (each time a
/// little off the point), turning at a limited rate and changing its pace now and then.
/// </summary>
public class FishMover2 : MonoBehaviour
{
	[SerializeField]
	private float minSpeed = 0.5f;

	[SerializeField]
	private float maxSpeed = 1.5f;

	[SerializeField]
	private float minSpeedSpan = 1.0f;

	[SerializeField]
	private float maxSpeedSpan = 3.0f;

	[SerializeField]
	private float rotateSpeed = 90.0f;

	[SerializeField]
	private float reachLength = 0.5f;

	[SerializeField]
	private float scatterRadius = 1.0f;

	private FishPath path;
	private Vector3 origin;
	private int pointIndex;
	private Vector2 target;
	private float speed;
	private float speedTimer;

	/// <summary>The kind of the fish (its vision and speeds).</summary>
	public FishListParam.InnerClass Param { get; private set; }

	public void Setup(FishPath path, FishListParam.InnerClass param)
	{
		this.path = path;
		Param = param;
		origin = transform.position;
		pointIndex = 0;
		// Start with the point nearest to where the fish is.
		Vector3[] points = _GetPoints();
		if (points != null)
		{
			float nearest = float.MaxValue;
			for (int i = 0; i < points.Length; i++)
			{
				float distance = ((Vector2)(points[i] - transform.position)).sqrMagnitude;
				if (distance < nearest)
				{
					nearest = distance;
					pointIndex = i;
				}
			}
		}
		_NextTarget(false);
		speedTimer = 0.0f;
		enabled = true;
	}

	private Vector3[] _GetPoints()
	{
		if (path == null)
		{
			return null;
		}
		Vector3[] points = path.GetPath();
		return (points != null && points.Length > 0) ? points : null;
	}

	// Picks the next point (or, without a path, a spot around where the fish started).
	private void _NextTarget(bool advance)
	{
		Vector3[] points = _GetPoints();
		Vector2 center = origin;
		if (points != null)
		{
			if (advance)
			{
				pointIndex = (pointIndex + 1) % points.Length;
			}
			center = points[pointIndex];
		}
		target = center + Random.insideUnitCircle * scatterRadius;
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;

		speedTimer -= deltaTime;
		if (speedTimer <= 0.0f)
		{
			speed = Random.Range(minSpeed, maxSpeed);
			speedTimer = Random.Range(minSpeedSpan, maxSpeedSpan);
		}

		Vector2 diff = target - (Vector2)transform.position;
		if (diff.sqrMagnitude < reachLength * reachLength)
		{
			_NextTarget(true);
			diff = target - (Vector2)transform.position;
		}

		// Turn toward the target by at most rotateSpeed a second, then swim ahead.
		float angle = transform.localRotation.eulerAngles.z;
		float targetAngle = Mathf.Atan2(-diff.x, diff.y) * Mathf.Rad2Deg;
		float limit = rotateSpeed * deltaTime;
		angle += Mathf.Clamp(Mathf.DeltaAngle(angle, targetAngle), -limit, limit);
		transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);

		Vector3 forward = transform.rotation * Vector3.up;
		forward.z = 0.0f;
		transform.position += forward.normalized * (speed * deltaTime);
	}
}
