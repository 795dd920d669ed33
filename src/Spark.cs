/*
 * Moves one firework spark under scaled gravity and per-step drag, fades its body and trail, and
 * hides itself after sparkTime, reporting to its Fireworks parent. Fireworks calls Reset to
 * relaunch it, and the timings and body scale are read from the parent each frame.
 */
using UnityEngine;

public class Spark : MonoBehaviour
{
	[SerializeField] private Fireworks parent;

	[SerializeField] private SpriteRenderer bodyRenderer;
	[SerializeField] private TrailRenderer trailRenderer;

	float startWidth;
	float endWidth;
	Vector3 gravity = Vector3.down;

	Color bodyColor;

	/// <summary>
	/// Body size
	/// </summary>
	Vector3 beginBodyScale = Vector3.one;

	/// <summary>
	/// 燃え尽きるまでの時間
	/// </summary>
	float trailTime = -1.0f;

	void Awake()
	{
		if(trailRenderer != null)
		{
			startWidth = trailRenderer.startWidth;
			endWidth = trailRenderer.endWidth;
		}

		if(bodyRenderer != null)
		{
			// Inserts a BodyParent object above the body renderer so Update can scale the body
			// through it.
			scaleObj = new GameObject( "BodyParent" );
			scaleObj.transform.parent = bodyRenderer.transform.parent;
			scaleObj.transform.localPosition = Vector3.zero;
			bodyRenderer.transform.parent = scaleObj.transform;
			scaleObj.transform.localScale = beginBodyScale = bodyRenderer.transform.localScale;
		}
	}

	GameObject scaleObj;

	Vector3 velocity;
	float drag;

	Vector3 scale;

	void FixedUpdate()
	{
		float dt = Time.fixedDeltaTime;
		velocity += gravity * dt;
		// Drag comes after gravity in each step, and Fireworks.Start relies on this order when it
		// computes launch velocities.
		velocity *= drag;

		transform.localPosition += velocity * dt;
	}

	public void Reset( Vector3 localPosition, Vector3 velocity, float gravityMultiplier, float drag,
						Vector3 scale, Color color, Color trailColor, float trailTime )
	{
		gameObject.SetActive(true);
		transform.localPosition = localPosition;
		this.scale = scale;

		if(trailRenderer != null)
		{
			float r = scale.x;
			trailRenderer.startWidth = r * startWidth;
			trailRenderer.endWidth = r * endWidth;
			trailRenderer.material = SimpleColorTexture.GetMaterial( trailRenderer.sharedMaterial, trailColor );
		}

		this.velocity = velocity;
		this.drag = drag;
		this.trailTime = trailTime;

		time = 0f;
		bodyColor = color;

		if( bodyRenderer != null)
		{
			bodyRenderer.color = color;
		}

		if(trailRenderer != null)
		{
			trailRenderer.startWidth = startWidth;
			trailRenderer.endWidth = endWidth;
			// Update replaces this negative value with trailTime on the next frame.
			trailRenderer.time = -1f;
		}
		gravity = Physics.gravity * gravityMultiplier;
	}

	public void DisableTrail()
	{
		trailRenderer.enabled = false;
	}

	void _SetAlpha( float a )
	{
		// Starts from the color saved in Reset, so repeated fades do not compound.
		Color col = bodyColor;
		col.a *= a;
		if(bodyRenderer != null)
		{
			bodyRenderer.color = col;
		}
	}

	float time = 0.0f;

	void Update()
	{
		//★★★ここで、花火をフェードアウトさせる
		if(trailRenderer != null)
		{
			if( trailRenderer.time < 0f && trailTime > 0f)
			{
				trailRenderer.time = trailTime;
			}
		}

		time += Time.deltaTime;

		if(parent.enableChangeScaleFromLimit && bodyRenderer != null)
		{
			scaleObj.transform.localScale = parent.sparkBodySizeScale * beginBodyScale;
		}
		// Deactivating stops Update, so the parent is notified once per launch.
		if(time > parent.sparkTime)
		{
			gameObject.SetActive(false);
			parent.NotifySparkInactive();
		}
		else if(time > parent.sparkFadeoutTime)
		{
			// Alpha falls linearly from 1 to 0; e.g. sparkTime 2, sparkFadeoutTime 0.3 and time
			// 1.15 give 0.85 / 1.7, which is a = 0.5.
			float a = (time - parent.sparkFadeoutTime) / (parent.sparkTime - parent.sparkFadeoutTime);
			a = 1f - Mathf.Clamp01(a);
			_SetAlpha( a );
			if(trailRenderer != null)
			{
				float r = scale.x;

				// Trail widths shrink with the alpha and are scaled by the parent's x scale.
				trailRenderer.startWidth = startWidth * (a * r);
				trailRenderer.endWidth = endWidth * (a * r);
			}
		}
	}
}
