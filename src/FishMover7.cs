/*
 * Steers a hooked fish around the fishing circle during the fight. Setup stores the point, circle
 * and cat, folds the rod's parameters into the fish's fight parameters and picks a first target.
 * Each Update varies the speed along a triangle wave, turns and moves toward toPosition in four
 * rotation-limited sub-steps, adds a pull toward the cat, and picks a new target once the current
 * one is reached. The position is kept as positionOffset from the circle centre and is scaled by
 * pathScale only when written to the transform. CollideBlock forces a quick turn and a target
 * pointing back from the current offset.
 */
using UnityEngine;

public class FishMover7 : MonoBehaviour {
	public FishFightParam.Param fightParam;

	private Fish fish;
	private LookToFront lookToFront;
	private FishingCircleController circle = null;
	private float minRippleEmission;
	private float maxRippleEmission;
	private Vector2 positionOffset = Vector2.zero;
	private FishingPoint point;
	private Character cat;
	private CharacterState_Fishing2 fishingCat;
	private Vector2 catToCircle;

	[SerializeField]
	private float moveSpeed = 4f;

	public Vector2 toPosition = Vector2.zero;

	[SerializeField]
	private float limitNextMoveDistance = 0.5f;

	[SerializeField]
	private iTween.EaseType easeType = iTween.EaseType.linear;
	private Tween.EasingFunctionVector3 easeFunction = Tween.linear;

	[SerializeField]
	private float offsetRadiusScale = 1.0f;

	[SerializeField]
	private float curveCosineLimit = 0.2f;

	[SerializeField]
	private float moveSpeedSpan = 0.0f;

	[SerializeField]
	private float minMoveSpeedSpan = 0.8f;

	[SerializeField]
	private float maxMoveSpeedSpan = 2.0f;

	[SerializeField]
	private float minMoveSpeed = 2.0f;

	[SerializeField]
	private float maxMoveSpeed = 6.0f;

	private float moveSpeedSpanUpdateTimer = 0.0f;

	[SerializeField]
	private iTween.EaseType moveEaseType = iTween.EaseType.linear;

	[SerializeField]
	private float minMoveLength = 2.0f;

	[SerializeField]
	private ParticleEmitter rippleParticle;

	[SerializeField]
	private float slowSpeedLimit = 0.1f;

	[SerializeField]
	private float slowSpeedMultiplier = 0.25f;

	[SerializeField]
	private float pullTimer = 2.0f;

	[SerializeField]
	private float pullInterval = 2.0f;

	[SerializeField]
	private float catPullPowerMultipier = 2.0f;

	[SerializeField]
	private float catPower;

	[SerializeField]
	private float rotateLimit = 180f;

	private float moveTime = 0f;

	[SerializeField]
	private int loopCount = 20;

	[SerializeField]
	private float maxLimitSpeedFromAngleGap = 0.3f;

	[SerializeField]
	private float maxGapAngle = 30.0f;

	public float minSpeed;

	[SerializeField]
	private Vector2 pathScale = new Vector2(0.5f, 0.5f);

	private float quickTurnTimer = 0f;

	private bool forceQuickTurn = false;

	/// <summary>
	/// The two tables hold 1024 evenly spaced angles around the unit circle and are used to pick
	/// random target directions.
	/// </summary>
	private static float[] cosTable;
	private static float[] sinTable;
	static FishMover7() {
		int loop = 1024;
		cosTable = new float[loop];
		sinTable = new float[loop];

		for (int i = 0; i < loop; i++)
		{
			float rotateAngle = (2.0f * Mathf.PI) * i / loop;
			cosTable[i] = Mathf.Cos(rotateAngle);
			sinTable[i] = Mathf.Sin(rotateAngle);
		}
	}

	private void Awake()
	{
		fish = GetComponent<Fish>();
		lookToFront = GetComponent<LookToFront>();
		minRippleEmission = rippleParticle.minEmission;
		maxRippleEmission = rippleParticle.maxEmission;
	}

	private int beforeLevel = -1;

	/// <summary>
	/// Only fightTypes[0] is used. The fish's base speeds must be read before _SetFightParam,
	/// because that method adds the rod's speeds to them.
	/// </summary>
	public void Setup(FishingPoint point, FishingCircleController fishingCircle, string[] fightTypes, Character cat, FishingRod rod)
	{
		this.point = point;
		this.cat = cat;
		this.fishingCat = cat.GetStateClass<CharacterState_Fishing2>();
		lookToFront.enabled = false;
		circle = fishingCircle;
		fightParam = FishingController.GetFishFightParam(fightTypes[0]);
		_NormalizePosition();
		// The offset is taken after z is normalised, and every later movement builds on it.
		positionOffset = transform.position - circle.transform.position;

		// プラグインに組み込まれている魚の移動速度を書き換える
		Fish fish = this.GetComponent<Fish>();
		minMoveSpeed = fish.m_FishInfo.MinSpeed;
		maxMoveSpeed = fish.m_FishInfo.MaxSpeed;

		_SetFightParam(rod);

		// 移動先を設定
		_ResetMoveParam();
		catToCircle = ((Vector2)(circle.transform.position - cat.transform.position)).normalized;
	}

	private void _NormalizePosition()
	{
		Vector3 p = transform.localPosition;
		// z is derived from y plus the point's zOffset, and it is re-applied after every move.
		p.z = p.y + point.zOffset;
		transform.localPosition = p;
	}

	/// <summary>
	/// Doubling y undoes the 0.5 vertical squash applied to targets. The test is true when the
	/// centre lies ahead on the way from b to a and its perpendicular distance from that line is
	/// below the innermost radius.
	/// </summary>
	private bool _IsThroughCenter(Vector2 a, Vector2 b)
	{
		a = Vector2.Scale(a, new Vector2(1.0f, 2.0f));
		b = Vector2.Scale(b, new Vector2(1.0f, 2.0f));
		var fwd = (a - b).normalized;
		var inv = -b;
		return Vector2.Dot(fwd, inv) > 0 && Mathf.Abs(fwd.x * inv.y - fwd.y * inv.x) < circle.GetRadius(0);
	}

	/// <summary>
	/// Picks a ring level by weighted chance, where level 0 means radius 0, the centre. The level
	/// is re-rolled so the centre is never chosen twice in a row. force is set when moving to or
	/// from the centre, which skips the centre-dodge check.
	/// </summary>
	private void _ResetMoveParam(bool collideBlock = false)
	{
		Vector2 toPosition = Vector2.zero;
		Vector2 directionToFishing = transform.localRotation * Vector2.up;

		bool force = false;
		int level;
		for (int index = 0;; index++)
		{
			int random = Random.Range(0, fightParam.SumRatio);
			// Weighted pick: with Ratio {2,3,5}, SumRatio 10 and a roll of 4, level 0 takes 2 and
			// leaves 2, which is below 3, so level 1 is chosen.
			for (level = 0; random >= fightParam.Ratio[level]; level++)
			{
				random -= fightParam.Ratio[level];
			}
			if (beforeLevel != 0 || level != 0) {
				break;
			}
		}
		force = beforeLevel == 0 || level == 0;
		beforeLevel = level;

		float radius = 0;
		if (level > 0)
		{
			// Level n uses ring n-1's radius plus offsetRadiusScale, and the result is then scaled
			// by MoveRadiusScale.
			radius = circle.GetRadius(level - 1) + offsetRadiusScale;
		}
		radius *= fightParam.MoveRadiusScale;

		Vector2 fromPosition = positionOffset;
		Vector2 fromDirection = fromPosition.normalized;
		for (int index = 0; index < loopCount; index++)
		{
			int r = Random.Range(0, cosTable.Length);
			// Halving the sine makes the targets lie on an ellipse flattened vertically.
			toPosition = new Vector2(cosTable[r], sinTable[r] * 0.5f) * radius;

			Vector2 direction = toPosition - fromPosition;
			float distance = direction.magnitude;

			if (collideBlock)
			{
				// After a collision, a candidate is kept only if it heads back: a dot product
				// below -0.3 times the distance means more than about 107 degrees from the outward
				// direction.
				if (Vector2.Dot(fromDirection, direction) > -0.3f * distance)
				{
					continue;
				}
			}

			if (distance >= minMoveLength)
			{
				// Normally the move must stay near the current heading; a curveCosineLimit of 0.2
				// allows about 78 degrees either side.
				if (collideBlock || Vector2.Dot(directionToFishing, direction) > curveCosineLimit * distance)
				{
					// With probability DodgeCenter, a path crossing the centre is rejected and
					// another one is sampled.
					if (!force && Random.value <= fightParam.DodgeCenter)
					{
						if (_IsThroughCenter(toPosition, fromPosition))
						{
							continue;
						}
					}
					break;
				}
			}
		}

		// If no candidate passes within loopCount tries, the last one sampled is used.
		this.toPosition = toPosition;
	}

	/// <summary>
	/// Adds the rod's ratio to each level with a floor of 1 so every level keeps some chance, and
	/// recomputes SumRatio to match. Speeds get lower bounds from the controller's limits.
	/// </summary>
	private void _SetFightParam(FishingRod rod)
	{
		int sum = 0;
		FishingRodParam.Param rodParam = rod.param;
		for (int i = 0; i < rod.param.Ratio.Length; i++)
		{
			int ratio = rodParam.Ratio[i] + fightParam.Ratio[i];
			ratio = Mathf.Max(ratio, 1);
			fightParam.Ratio[i] = ratio;
			sum += ratio;
		}

		fightParam.SumRatio = sum;
		fightParam.DodgeCenter += rodParam.DodgeCenter;
		fightParam.MinSpeedOffset += rodParam.MinSpeedOffset;
		fightParam.MoveRadiusScale *= rodParam.MoveRadiusScale;

		minMoveSpeed = Mathf.Max(minMoveSpeed + rodParam.MinSpeed, FishingController.sInstance.LimitMinSpeed);
		maxMoveSpeed = Mathf.Max(maxMoveSpeed + rodParam.MaxSpeed, FishingController.sInstance.LimitMaxSpeed);
	}

	private void _UpdateMoveSpeed()
	{
		moveSpeedSpanUpdateTimer -= Time.deltaTime;
		if (moveSpeedSpanUpdateTimer < 0.0f)
		{
			// A new span is drawn each time the timer runs out, and it also becomes the next
			// timer.
			moveSpeedSpan = Random.Range(minMoveSpeedSpan, maxMoveSpeedSpan);
			moveSpeedSpanUpdateTimer = moveSpeedSpan;
		}

		float timeRate = 0f;
		if (moveSpeedSpan != 0f)
		{
			// Builds a triangle wave from 0 to 1 and back over one span; with span 2 and moveTime
			// 1.5, the rate is 0.75, doubled to 1.5, and folded to 0.5.
			moveTime = (moveTime + Time.deltaTime) % (moveSpeedSpan);
			timeRate = moveTime / moveSpeedSpan;
		}
		else
		{
			moveTime = 0f;
		}
		timeRate += timeRate;
		if (timeRate > 1)
		{
			timeRate = 2f - timeRate;
		}

		// The floor speed falls from maxMoveSpeed at the centre toward minMoveSpeed at the outer
		// radius, shifted by MinSpeedOffset; halfway out with offset 0, it lands midway.
		this.minSpeed = Mathf.Lerp(maxMoveSpeed, minMoveSpeed, Mathf.Clamp01(positionOffset.magnitude / circle.GetMaxRadius() + fightParam.MinSpeedOffset));
		moveSpeed = Tween.GetEasingFunction(moveEaseType)(minSpeed, maxMoveSpeed, timeRate);
		rippleParticle.maxEmission = Mathf.Lerp(minRippleEmission, maxRippleEmission, timeRate);
	}

	private void Update()
	{
		_UpdateMoveSpeed();
		float deltaTime = Time.deltaTime;
		pullTimer -= deltaTime;
		quickTurnTimer -= deltaTime;

		// Below slowSpeedLimit, time itself is scaled down for this frame's movement.
		if (moveSpeed < slowSpeedLimit)
		{
			deltaTime *= slowSpeedMultiplier;
		}
		float power = catPower;
		// The rod is pulled while the cat is already pulling, or when the timer has expired and
		// the fish faces within about 26 degrees (cosine 0.9) of the cat-to-circle direction; a
		// pull multiplies the drag toward the cat.
		if (fishingCat.IsPulling() || (pullTimer < 0.0f && !fishingCat.IsPulling() && Vector2.Dot(transform.rotation * Vector2.up, catToCircle) > 0.90f))
		{
			fishingCat.PullFishingRod();
			pullTimer = pullInterval;
			power *= catPullPowerMultipier;
		}

		float angleLimit = rotateLimit;
		// A quick turn raises the turn limit tenfold. It is triggered by a collision, or
		// periodically while the speed is above the midpoint of the speed range.
		if (forceQuickTurn || (quickTurnTimer < 0.0f && moveSpeed > (minMoveSpeed + maxMoveSpeed) / 2.0f))
		{
			quickTurnTimer = fightParam.QuickTurnFreq;
			angleLimit *= 10f;
			forceQuickTurn = false;
		}

		// Once the fish is within limitNextMoveDistance of its target, a new target is chosen.
		if ((positionOffset - toPosition).sqrMagnitude < limitNextMoveDistance * limitNextMoveDistance)
		{
			_ResetMoveParam();
		}

		const int pathDivide = 4;
		// Four sub-steps of a quarter frame each let turning and moving alternate, so curves stay
		// smooth at high speed.
		deltaTime /= pathDivide;



		Vector2 pathOffset = Vector3.zero;
		Quaternion rotation = transform.localRotation;
		float angle = rotation.eulerAngles.z;
		float totalMove = 0f;

		for (int index = 0; index < pathDivide; index++)
		{
			Vector2 noOffsetDirection = toPosition - positionOffset;
			// Atan2(-x, y) gives the Unity z angle, with 0 pointing up, wrapped to 0..360. It is
			// then shifted to within 180 degrees of the current angle so the clamp turns the short
			// way; with the angle at 10, a target of 350 becomes -10.
			float targetAngle = ((Mathf.Atan2(-noOffsetDirection.x, noOffsetDirection.y) * Mathf.Rad2Deg) + 360) % 360;
			if (Mathf.Abs(targetAngle - angle) > 180)
			{
				targetAngle += Mathf.Sign(targetAngle - angle) * -360;
			}

			float move = moveSpeed * deltaTime;
			// The allowed turn is in degrees per unit moved, so faster fish may turn more per
			// step.
			float rotateLimite = move * angleLimit;
			float radialAngle = Mathf.Clamp(targetAngle, angle - rotateLimite, angle + rotateLimite);
			float gap = Mathf.Abs(radialAngle - targetAngle);

			rotation = Quaternion.Euler(0f, 0f, radialAngle);

			// The fish slows while facing away from its target; at a gap of maxGapAngle or more,
			// speed is multiplied by 1 - 0.3 = 0.7.
			var speedFromAngleGap = 1f - Mathf.Min(gap, maxGapAngle) / maxGapAngle * maxLimitSpeedFromAngleGap;
			totalMove += move * speedFromAngleGap;

			Vector2 movement = (Vector2)(rotation * Vector2.up * (move * speedFromAngleGap));

			positionOffset += movement;
			// 始点との相対位置
			pathOffset += movement;
			angle = radialAngle;
		}

		// The pull toward the cat uses the sub-step deltaTime, which is a quarter of the frame
		// after any slow scaling.
		Vector2 catPosition = (Vector2)(cat.transform.position - circle.transform.position) - positionOffset;
		positionOffset += catPosition.normalized * (power * deltaTime);

		// pathScale squashes only the displayed position; positionOffset itself stays unscaled for
		// the next frame.
		transform.position = circle.transform.position + (Vector3)Vector2.Scale(positionOffset, pathScale);
		transform.localRotation = rotation;
		_NormalizePosition();
	}

	public void CollideBlock()
	{
		forceQuickTurn = true;
		_ResetMoveParam(true);
    }
}
