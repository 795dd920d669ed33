/*
 * Whenever a random countdown expires, spawns a random firework prefab as a child at its own
 * origin with unit scale.
 */
using UnityEngine;

public class FireworksCannon : MonoBehaviour
{
	[SerializeField] private GameObject[] fireworks;

	[SerializeField] private float minInterval;
	[SerializeField] private float maxInterval;

	float interval = 0.0f;

	void _ResetInterval()
	{
		interval = Random.Range( minInterval, maxInterval );
	}

	void Update()
	{
		// interval starts at 0, so the first spawn happens on the first frame.
		interval -= Time.deltaTime;
		if(interval < 0.0f)
		{
			var obj = (GameObject)GameObject.Instantiate( fireworks[Random.Range( 0, fireworks.Length )] ); //花火本体
			Transform tr = obj.transform;
			tr.parent = transform;
			tr.localScale = Vector3.one;
			tr.localPosition = Vector3.zero;
			_ResetInterval();
		}
	}
}
