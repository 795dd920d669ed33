/*
 * Moves one ripple droplet sprite that RippleManager spawns and reclaims. Setup draws a random
 * lifetime, a start offset and a velocity from the manager's settings. Each frame adds gravity to
 * the velocity and moves the droplet, turns it along its path, and blends its colour and scale
 * over its life. When the lifetime runs out, the droplet hands itself back through
 * manager.Release.
 */
using UnityEngine;

public class Drop : MonoBehaviour {
	[SerializeField]
	private exSprite sprite;

	// 毎フレーム ＋dt
	private float t;
	private float lifeTime;

	private float beginScale;
	private float lastScale;
	private Vector3 basePosition;
	private Vector3 position;
	private Vector3 speed;
	private RippleManager manager;

	Vector3 beforePosition = Vector3.zero;

	private Vector2 baseScale;
	void Awake(){
		baseScale = sprite.scale;
	}
	public void Setup( RippleManager manager )
	{
		this.manager = manager;

		t = 0;
		lifeTime = Random.Range(manager.minLifeTime, manager.maxLifeTime);
		basePosition = manager.transform.position;
		// The start offset is random inside a box around the manager's offset. It is then scaled
		// by the manager's world scale and rotated by its rotation.
		position = new Vector3(Random.Range(-manager.beginPositionX, manager.beginPositionX) + manager.beginPositionOffsetX
		                       , Random.Range(-manager.beginPositionY, manager.beginPositionY) + manager.beginPositionOffsetY, 0);
		position = Vector3.Scale(position, manager.transform.lossyScale);
		Quaternion rotation = manager.transform.rotation;
		speed = rotation*manager.speed + Random.insideUnitSphere*manager.randomRange;
		position = rotation*position;

		// This flips the sprite vertically when the droplet moves toward negative x, so the sprite
		// is not drawn upside down after the rotation below.
		baseScale.y = Mathf.Sign(speed.x) > 0 ? Mathf.Abs(baseScale.y) : -Mathf.Abs(baseScale.y);
		beginScale = Random.Range(manager.minFirstScale, manager.maxFirstScale);
		lastScale = beginScale*manager.lastScale;
		// Seeding the previous position one step back along the velocity makes the first rotation
		// face the direction of travel.
		beforePosition = basePosition - manager.worldRotate * speed;
		_Update( 0, 0 );
	}

	private void _Update( float dt, float a ){
		Color c = Color.Lerp(manager.beginColor, manager.endColor, a);
		sprite.scale = baseScale * Mathf.Lerp(beginScale, lastScale, a);
		sprite.color = c;
		// Speed is updated before position, so gravity affects this frame's movement.
		speed += manager.gravity * dt;
		position += speed * dt;
		transform.position = basePosition + manager.worldRotate * position;

		Vector2 vec = transform.position - beforePosition;
		transform.rotation = Quaternion.FromToRotation (Vector3.right, (Vector3)vec);
		beforePosition = transform.position;
	}

	void Update () {
		float dt = Time.deltaTime;
		t += dt;

		if( t > lifeTime ){
			manager.Release(this);

			// Returning here stops a released droplet from moving again this frame.
			return;
		}

		_Update( dt, t / lifeTime );
	}
}
