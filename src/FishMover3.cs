/*
 * Drives a fish toward a float circle once that circle falls inside the fish's view cone, then
 * makes it nibble. The fish darts in, backs off and repeats until a random number of feints is
 * used up, then it tells the circle the fish has struck. SetNearFloat turns the component on or
 * off and hands it the circles. Each Update re-checks visibility and takes over from FishMover2
 * and LookToFront only while locked on.
 */
using UnityEngine;

public class FishMover3 : MonoBehaviour {
	private FishingCircle2 circle = null;
	private Fish fish = null;
	private FishMover2 mover2 = null;
	private StartCircle startCircle;
	private LookToFront lookToFront = null;

	[SerializeField]
	private float discoveryRadius;
	[SerializeField]
	private float discoveryDegree;
	/// <summary>
	/// Cosine of the largest angle off the facing direction at which the float can still be seen;
	/// it is computed once in Awake.
	/// </summary>
	private float discoveryRadianCos;

	[SerializeField]
	private Vector3 eyePosition = new Vector3(0.0f, -0.5f, 0.0f);

	private bool near = false;
	private bool locking = false;

	[SerializeField]
	private int minFeintCount = 2;

	[SerializeField]
	private int maxFeintCount = 4;
	private int feintCount = 0;

	[SerializeField]
	private float pickSpeed = 2.0f;

	[SerializeField]
	private float backPickSpeed = 3.0f;

	[SerializeField]
	private float pickLength = 0.5f;

	[SerializeField]
	private float backPickLength = 2.0f;

	[SerializeField]
	private Mode mode;
	private enum Mode {
		Pick,
		BackPick,
	};
	// Use this for initialization
    private void Awake()
    {
		discoveryRadianCos = Mathf.Cos(discoveryDegree * Mathf.Deg2Rad);
		mover2 = GetComponent<FishMover2>();
		lookToFront = GetComponent<LookToFront>();
		fish = GetComponent<Fish>();
		// The integer Random.Range excludes its upper bound, so the +1 lets maxFeintCount itself
		// be drawn; with 2 and 4 the result is 2, 3 or 4.
		feintCount = Random.Range(minFeintCount, maxFeintCount+1);
	}

	/// <summary>
	/// Turning off also releases the lock, which hands movement back to FishMover2 and LookToFront.
	/// </summary>
	public void SetNearFloat(bool near, StartCircle startCircle, FishingCircle2 circle) {
		this.near = near;
		this.circle = circle;
		this.startCircle = startCircle;

		if( near == false ) {
			enabled = false;
			_SetLocking(false);
		} else
		{
			enabled = true;
		}
	}

	private bool _IsLocking() {
		return locking;
	}
	/// <summary>
	/// Locking and the other two movers exclude each other. Unlocking clears circle, so
	/// _IsFloatVisiable stays false until SetNearFloat supplies a circle again, and every change
	/// restarts in Pick mode.
	/// </summary>
	private void _SetLocking(bool active) {
		locking = active;
		mover2.enabled = !active;
		lookToFront.enabled = !active;

		if (active == false)
		{
			circle = null;
			fish.SetAnime(FishShadow.AnimeType.stay);
		}
		else
		{
			fish.SetAnime(FishShadow.AnimeType.swim);
		}

		mode = Mode.Pick;
	}

	private bool _IsFloatVisiable() {
		if( circle == null ) {
			return false;
		}

		// The eye is offset by the fish's local rotation, and z is zeroed on both points so range
		// and angle are measured in the XY plane only.
		Vector3 eyePos = transform.position + (transform.localRotation * eyePosition);
		Vector3 circlePos = circle.transform.position;
		eyePos.z = 0.0f;
		circlePos.z = 0.0f;

		Vector3 floatDirection = circlePos - eyePos;
		float floatDistance = floatDirection.magnitude;
		if( floatDistance > discoveryRadius ) {
			return false;
		}

		Vector3 direction = transform.rotation * Vector3.up;
		// The direction is a unit vector, so the dot product equals distance times the cosine of
		// the angle, and comparing against cos times distance avoids normalising; with 45 degrees
		// and distance 2, the dot product must reach about 1.41.
		if( Vector3.Dot(direction, floatDirection) < discoveryRadianCos * floatDistance ) {
			return false;
		}

		return true;
	}

	private void Update() {
		bool visible = _IsFloatVisiable();
		if( _IsLocking() == false ) {
			if( visible == false ) {
				return;
			}

			_SetLocking(true);
			mode = Mode.Pick;
		} else
		{
			if( visible == false ) {
				_SetLocking(false);
				return;
			}

		}

		Vector2 floatPosition = circle.transform.position;
		Vector2 fishPosition = transform.position;
		float deltaTime = Time.deltaTime;

		Vector2 diff = floatPosition - fishPosition;
		// The turn limit passed is 90 times the frame time, so it scales with frame length.
		lookToFront.SetLookDirectionWithLimit(diff, 90.0f * deltaTime);
		float distance = diff.magnitude;

		switch(mode) {
		case Mode.Pick:
			if( distance < pickLength ) {
				mode = Mode.BackPick;

				// Post-decrement: with feintCount 2, the first two close approaches are feints and
				// the third is the real hit.
				if (feintCount-- > 0) {
					circle.HitFeint();
				}
				else
				{
					FishingCircle2 hitCircle = circle;
					startCircle.UnregisterFish();
					hitCircle.HitStart(GetComponent<Fish>());
				}
			}
			break;

		case Mode.BackPick:
			// Backing off continues until the fish is farther than backPickLength, then it
			// approaches again.
			if( backPickLength < distance ) {
				mode = Mode.Pick;
			}
			break;
		}

		switch(mode) {
		case Mode.Pick:
			// diff divided by distance is a unit vector, so each frame moves pickSpeed times
			// deltaTime units toward the float; BackPick below moves away at backPickSpeed.
			transform.localPosition += (Vector3)(diff * (pickSpeed / distance * deltaTime));
			break;
		case Mode.BackPick:
			transform.localPosition -= (Vector3)(diff * (backPickSpeed / distance * deltaTime));
			break;
		}
	}
}
