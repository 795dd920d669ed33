/*
 * Steers a fish straight at the fishing float while the float is visible, and reports a hit once
 * the fish's head comes within pickLength of it. The float counts as visible only while the
 * fishing point is fishing and not already hooked, the float is active, and it lies within range
 * and inside the vision cone. The range is discoveryRadius scaled by mover2's Param.Vision, and
 * the cone angle comes from SetParam.
 */
using UnityEngine;

public class FishMover5 : MonoBehaviour {
	private Fish fish = null;
	private FishMover2 mover2 = null;
	private LookToFront lookToFront = null;

	[SerializeField]
	private float discoveryRadius;
	[SerializeField]
	private float discoveryDegree;
	private Float fishingFloat;
	private FishingPoint fishingPoint;
	private float discoveryRadianCos;

	private bool enter = false;
	private bool locking = false;

	[SerializeField]
	private float pickSpeed = 2.0f;

	[SerializeField]
	private float pickLength = 0.5f;

	/// <summary>
	/// discoveryRadianCos is set only here; left at 0, the cone test accepts anything in the front
	/// half-plane.
	/// </summary>
	public void SetParam(FishListParam.InnerClass param)
	{
		discoveryDegree = param.VisionDegree;
		discoveryRadianCos = Mathf.Cos(discoveryDegree * Mathf.Deg2Rad);
	}

	// Use this for initialization
	void Awake () {
		fish = GetComponent<Fish>();
		mover2 = GetComponent<FishMover2>();
		lookToFront = GetComponent<LookToFront>();
	}

	public void ApproachFloat(bool enter, Float fishingFloat, FishingPoint fishingPoint) {
		this.enter = enter;
		this.fishingFloat = fishingFloat;
		this.fishingPoint = fishingPoint;

		if( enter == false ) {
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
	/// LookToFront is switched off whether locking or unlocking, and Update steers the fish
	/// directly with SetLookDirection.
	/// </summary>
	private void _SetLocking(bool active) {
		locking = active;
		mover2.enabled = !active;
		lookToFront.enabled = false;
	
		if (active == false)
		{
			fish.SetAnime(FishShadow.AnimeType.stay);
		}
		else
		{
			fish.SetAnime(FishShadow.AnimeType.swim);
		}

	}

	private bool _IsFloatVisiable() {
		// Any missing object, a point that is not fishing, an inactive float or a point already
		// hooked counts as not visible, which also makes Update release the lock.
		if (fishingPoint == null || fishingPoint.IsFishing() == false || fishingFloat == null || fishingFloat.gameObject.activeSelf == false || (fishingPoint != null && fishingPoint.IsAlreadyHiting()))
		{
			return false;
		}

		Vector3 eyePos = transform.position;
		Vector3 circlePos = fishingFloat.transform.position;
		eyePos.z = 0.0f;
		circlePos.z = 0.0f;

		Vector3 floatDirection = circlePos - eyePos;
		float floatDistance = floatDirection.magnitude;
		// For example, a radius of 3 with Vision 1.5 gives a range of 4.5 units.
		if( floatDistance > discoveryRadius * mover2.Param.Vision ) {
			return false;
		}

		Vector3 direction = transform.rotation * Vector3.up;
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
        } else
		{
			if( visible == false ) {
				_SetLocking(false);
				return;
			}

		}

		Vector2 floatPosition = fishingFloat.transform.position;
		Vector2 fishPosition = _GetEyePosition();
		float deltaTime = Time.deltaTime;

		Vector2 diff = floatPosition - fishPosition;
		lookToFront.SetLookDirection(diff);
		float distance = diff.magnitude;

		Vector2 fishHead = fish.GetHeadTransform().position;
		// The hit test uses the head position and squared distances, while the steering above uses
		// the transform position.
		if( (fishHead - floatPosition).sqrMagnitude < pickLength*pickLength ) {
			fishingPoint.FishHit(fish);
		}

		// diff divided by distance is a unit vector, so the fish covers pickSpeed times deltaTime
		// units per frame.
		transform.localPosition += (Vector3)(diff * (pickSpeed / distance * deltaTime));
	}

	private Vector3 _GetEyePosition() {
		return transform.position;
	}

}
