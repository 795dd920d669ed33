/*
 * Moves the object along an iTween path at constant speed and loops it. Setup derives one lap's
 * duration from path length and speed, and Update turns elapsed time into a 0..1 fraction of the
 * path.
 */
using UnityEngine;

public class FishMover4 : MonoBehaviour
{
	[SerializeField]
	private float speed;

	private Vector3[] points = null;
	private float length;
	private float t = 0.0f;
	private float loopTime;


	public void Setup(Vector3[] paths) {
		points = paths;
		length = iTween.PathLength(points);
		loopTime = (length / speed);
	}


	public void Update()
	{
		if (points == null)
		{
			return;
		}

		t += Time.deltaTime;

		if (t > loopTime)
		{
			t -= loopTime;
		}

		float rate = t / loopTime;

		transform.transform.position = iTween.PointOnPath(points, Mathf.Clamp01(rate));
    }
}
