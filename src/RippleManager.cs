/*
 * Emits bursts of pooled Drop objects at random intervals. Update counts emitInterval down; at
 * zero it draws the next interval and a burst size. For each drop it takes an inactive one from
 * the end of drops or instantiates dropPrefab under this object, then calls Drop.Setup with this
 * manager. Release deactivates a drop and puts it back in the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RippleManager : MonoBehaviour
{
	[SerializeField] private GameObject dropPrefab;
	[SerializeField] private List<GameObject> drops;

	[SerializeField] private float minEmitInterval;
	[SerializeField] private float maxEmitInterval;
	[SerializeField] public int minSameEmits = 3;
	[SerializeField] public int maxSameEmits = 6;
	[SerializeField] public Vector3 speed = new Vector3(-2, 0, 3);

	[SerializeField] private Vector3 worldRotateEuler;
	[SerializeField] public Vector3 gravity = new Vector3(0,0,-5f);
	[SerializeField] public float randomRange = 1;
	[SerializeField] public float minFirstScale = 1.0f;
	[SerializeField] public float maxFirstScale = 2.0f;
	[SerializeField] public float lastScale = 1.5f;
	[SerializeField] public float minLifeTime = 1;
	[SerializeField] public float maxLifeTime = 2;
	[SerializeField] public float beginPositionX;
	[SerializeField] public float beginPositionOffsetX;
	[SerializeField] public float beginPositionY;
	[SerializeField] public float beginPositionOffsetY;
	[SerializeField] public Color beginColor;
	[SerializeField] public Color endColor;

	private float emitInterval;

	public Quaternion worldRotate;

	void Start()
	{
		worldRotate = Quaternion.Euler(worldRotateEuler);
		// Zero makes the first Update emit at once.
		emitInterval = 0;
	}

	public void Release(Drop drop)
	{
		drop.gameObject.SetActive(false);
		drops.Add(drop.gameObject);
	}

	// Update is called once per frame
	void Update ()
	{
		// Rebuilt every frame so that edits to worldRotateEuler take effect while running.
		worldRotate = Quaternion.Euler(worldRotateEuler);

		emitInterval -= Time.deltaTime;

		if(emitInterval > 0)
		{
			return;
		}
		emitInterval = UnityEngine.Random.Range(minEmitInterval,maxEmitInterval);

		// The int overload excludes the maximum, so 3 and 6 give bursts of 3, 4 or 5.
		int sameEmitNum = UnityEngine.Random.Range(minSameEmits,maxSameEmits);

		while(sameEmitNum-- > 0)
		{
			GameObject emitObject;

			if(drops.Count > 0)
			{
				emitObject = drops[drops.Count-1];
				drops.RemoveAt(drops.Count-1);
				emitObject.gameObject.SetActive(true);
			}
			else
			{
				emitObject = Instantiate(dropPrefab);

				emitObject.transform.parent = this.transform;
			}

			Drop drop = emitObject.GetComponent<Drop>();

			drop.Setup(this);
		}
	}
}
