/*
 * Runs a repeating firework cycle. After a random wait the body rises under scaled gravity with a
 * sideways wobble, and once its downward speed passes a limit it hides and launches every child
 * Spark. Each Spark reports back through NotifySparkInactive, and when none are left, _Reset
 * restores the start state and picks the next wait. Stop makes that wait endless.
 */
using UnityEngine;

public class Fireworks : MonoBehaviour
{
	[SerializeField] private Transform sparkParent;
	[SerializeField] private GameObject body;
	[SerializeField] private TrailRenderer trail;
	/// <summary>
	/// Multiplies each spark's velocity every physics step, both when launch speeds are precomputed
	/// here and in Spark.FixedUpdate.
	/// </summary>
	[SerializeField] private float sparkDrag;

	const float FadeOut_Sec = 0.3f;

	[SerializeField] public float  sparkTime = 2.0f;
	[SerializeField] public float sparkFadeoutTime = FadeOut_Sec;

	[SerializeField] private float minInterval = 0.5f;
	[SerializeField] private float maxInterval = 1.0f;
	[SerializeField] private float gravityMultiplier = 0.5f;
	[SerializeField] private float sparkTrailTime = 0.5f;

	[SerializeField] private Vector3 velocity = Vector3.up;
	[SerializeField] private float emitRadius = 0.5f;
	[SerializeField] private Vector3 blurVelocity = Vector3.left;
	[SerializeField] private float minBlurWidthTime = 0.1f;
	[SerializeField] private float maxBlurWidthTime = 0.2f;

	[SerializeField] private float openTime = 1.0f;
	[SerializeField] Color[] sparkColors = new Color[]
	{ Color.white, Color.yellow, Color.blue };
	[SerializeField] Color[] sparkTrailColors = new Color[]
	{ Color.white, Color.yellow };

	[SerializeField] private float flowerEmitLimitSpeed = 0.05f;

	[SerializeField] private float reviewInterval = 1.0f;

	private bool reviewMode = false;

	/// <summary>
	/// Start position
	/// </summary>
	Vector3 beginLocalPosition;
	/// <summary>
	/// Start speed
	/// </summary>
	Vector3 beginVelocity;
	Vector3[] beginSparkVelocity;

	Vector3 scale = Vector3.one;

	float extraInterval = 0;

	void Start ()
	{
		beginLocalPosition = transform.localPosition;
		beginVelocity = velocity;
		sparks = sparkParent.GetComponentsInChildren<Spark>( true );
		beginSparkVelocity = new Vector3[sparks.Length];

		float dt = Time.fixedDeltaTime;
		float t = openTime;
		float sum = 0f;
		float drag = 1f;

		// Sums drag^k * dt over the physics steps in openTime, matching Spark.FixedUpdate, which
		// applies drag before moving; e.g. dt 0.02, openTime 1 and sparkDrag 1 give 50 steps and
		// sum 1.
		for( int i = 0, n = Mathf.CeilToInt(t / dt); i < n; ++i )
		{
			drag *= sparkDrag;
			sum += drag * dt;
		}
		sum = 1f / sum;

		// Gravity's drop over openTime, g * gravityMultiplier * t² / 2, is removed so the launch
		// velocity alone covers the rest of the distance.
		Vector3 gravity = Physics.gravity * (gravityMultiplier * t * t * 0.5f);

		for( int i = 0; i < sparks.Length; ++i )
		{
			Spark p = sparks[i];
			Vector3 pos = p.transform.localPosition;
			// With sum inverted, this velocity carries a spark from the origin to about its
			// authored local position after openTime; with sum 1 it is just pos minus the gravity
			// drop.
			beginSparkVelocity[i] = (pos - gravity) * sum;

			p.gameObject.SetActive( false );
		}

		if(transform.parent != null)
		{
			// The parent's scale is passed to each spark, and its x component scales the trail
			// widths.
			scale = transform.parent.localScale;
			float r = scale.x;
			if(trail != null)
			{
				trail.startWidth *= r;
				trail.endWidth *= r;
			}
		}

		// A trail left enabled in the editor is switched off until the first launch; disableTrail
		// tells FixedUpdate to turn it back on then.
		if(trail != null && trail.enabled )
		{
			trail.enabled = false;
			disableTrail = true;
		}

		_ResetInterval();
	}

	void _ResetInterval()
	{
		// After Stop, the wait never runs out, so no launch follows the reset of the current shot.
		if(stop)
		{
			interval = float.MaxValue;
			return;
		}
		if(reviewMode == false)
		{
			interval = Random.Range( minInterval, maxInterval );
		}else
		{
			interval = reviewInterval;
		}
	}
	
	/// <summary>
	/// Called once no sparks are active; clearing the trail drops its old points before the body
	/// jumps back to the start position.
	/// </summary>
	void _Reset()
	{
		if(trail != null && trail.enabled )
		{
			trail.enabled = false;
			trail.Clear();
			disableTrail = true;
		}
		body.SetActive( true );
		transform.localPosition = beginLocalPosition;
		velocity = beginVelocity;

		blurTime = Random.Range( minBlurWidthTime, maxBlurWidthTime );
		alreadyFlowerEmit = false;

		shooting = false;
		playMeowMeowSE = false;
		_ResetInterval();
	}

	bool IsVisiable()
	{
		return (body != null && body.GetComponent<Renderer>() != null &&
		body.GetComponent<Renderer>().isVisible == true)
		|| 
		(trail != null && trail.GetComponent<Renderer>() != null &&
		trail.GetComponent<Renderer>().isVisible == true);
	}

	void PlaySE( SoundManager.SE se, int random = 100 )
	{
		var sm = SoundManager.GetInstance();
		if( sm == null )
		{
			return;
		}
		// random is a percent chance, and 100 always plays; a sound that is already playing is not
		// restarted.
		if( random == 100 || Random.Range(0,100) < random )
		{
			if( sm.IsPlayingSE(se) == false )
			{
				sm.Play( se );
			}
		}
	}

	float sparkTimeCount = 0;

	void _FlowerEmit()
	{
		var sm = SoundManager.GetInstance();
		PlaySE( SoundManager.SE.FireWorks2 );

		sparkTimeCount = 0;

		Color color = sparkColors [Random.Range (0, sparkColors.Length)];
		Color trailColor = sparkTrailColors [Random.Range (0, sparkTrailColors.Length)];

		for (int i = 0; i < sparks.Length; i++)
		{
			Spark spark = sparks [i];
			Vector3 randomP = Random.onUnitSphere;
			randomP *= emitRadius;
			randomP.z = 0;
			spark.transform.localScale = Vector3.one;
			spark.Reset (
				randomP, beginSparkVelocity[i], gravityMultiplier, sparkDrag, scale,
				color,
				trailColor,
				sparkTrailTime);
			// NotifySparkInactive counts this down, and FixedUpdate resets the cycle when it
			// reaches zero.
			activeSparks++;
		}
	}

	public void NotifySparkInactive()
	{
		activeSparks--;
	}

	[HideInInspector]
	public float sparkBodySizeScale = 1.0f;

	[SerializeField] public bool enableChangeScaleFromLimit = false;
	[SerializeField] private AnimationCurve sparkBodySizeScaleCurve;

	public void SetExtraShootingInterval( float t )
	{
		extraInterval = t;
	}

	public void SetReviewMode()
	{
		reviewMode = true;
	}

	public void DisableTrail()
	{
		if(trail != null)
		{
			trail.enabled = false;
			// Cleared so FixedUpdate does not re-enable the trail at the next launch.
			disableTrail = false;
		}

		if (sparks != null) {
			int len = sparks.Length;
			for (int i = 0; i < len; i++) {
				sparks[i].DisableTrail();
			}
		}
	}

	Spark[] sparks;

	bool stop = false;
	bool disableTrail = false;

	/// <summary>
	/// Stops this instance.
	/// </summary>
	public void Stop()
	{
		stop = true;
	}

	int activeSparks = 0;

	bool alreadyFlowerEmit = false;

	void Update ()
	{
		if(enableChangeScaleFromLimit)
		{
			// The curve input runs from 0 at emission to 1 at sparkTime, and Spark.Update applies
			// the result to each body.
			float ratio = sparkTimeCount / sparkTime;
			sparkBodySizeScale = sparkBodySizeScaleCurve.Evaluate( Mathf.Clamp01(ratio) );
		}
	}

	bool shooting = false;
	private float interval;

	private float blurTime;
	private bool blurDirection = false;

	private bool playMeowMeowSE = false;

	void FixedUpdate()
	{
		bool up = true;
		float dt = Time.fixedDeltaTime;

		// Any extra delay from SetExtraShootingInterval is used up before the normal wait counts
		// down.
		if (extraInterval > 0f) {
			extraInterval -= dt;
			return;
		}
		interval -= dt;
		if (interval > 0f)
		{
			return;
		}

		if( shooting == false )
		{
			PlaySE( SoundManager.SE.FireWorks1 );
			shooting = true;
		}

		if( disableTrail == true )
		{
			trail.enabled = true;
			disableTrail = false;
		}


		// While the body is rising, or falling slower than flowerEmitLimitSpeed, it keeps moving.
		if(Vector3.Dot(velocity, Vector3.down) < flowerEmitLimitSpeed)
		{
			blurTime -= dt;

			velocity += Physics.gravity * (dt * gravityMultiplier);
			// blurVelocity is added or subtracted, and since up is always true, the toggle below
			// flips the wobble each time blurTime runs out.
			transform.localPosition += (velocity + (blurDirection == false ? -blurVelocity : blurVelocity)) * dt;

			if(blurTime < 0f)
			{
				blurTime = Random.Range( minBlurWidthTime, maxBlurWidthTime );
				blurDirection ^= up;
			}
		}
		else if(alreadyFlowerEmit == false)
		{
			alreadyFlowerEmit = true;

			body.SetActive( false );

			_FlowerEmit();
		}
		else
		{
			sparkTimeCount += dt;
			if( playMeowMeowSE == false )
			{
				// Past half of sparkTime there is a 10 percent chance of the extra sound, tried
				// only once per burst.
				if(sparkTimeCount / sparkTime > 0.5f)
				{
					PlaySE( SoundManager.SE.MeowFireWorks, 10 );
					playMeowMeowSE = true;
				}
			}
			// With no sparks at all, this resets on the step after the burst.
			if(activeSparks==0)
			{
				_Reset();
			}
		}
	}
}
