using UnityEngine;

/// <summary>
/// Wriggles the object (a landed fish's body) by swinging its z angle to and fro while enabled.
/// </summary>
public class FishShake : MonoBehaviour
{
	[SerializeField]
	private float angle = 15.0f;

	[SerializeField]
	private float frequency = 4.0f;

	private Quaternion baseRotation;
	private float timer;

	private void OnEnable()
	{
		baseRotation = transform.localRotation;
		timer = 0.0f;
	}

	private void OnDisable()
	{
		transform.localRotation = baseRotation;
	}

	private void Update()
	{
		timer += Time.deltaTime;
		float swing = Mathf.Sin(timer * frequency * 2.0f * Mathf.PI) * angle;
		transform.localRotation = baseRotation * Quaternion.Euler(0.0f, 0.0f, swing);
	}
}
