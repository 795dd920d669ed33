/*
 * Returns world-space path points made by adding the object's position to the local Points,
 * rebuilding them only when the object has moved. The array is sized on first use and reused on
 * later calls.
 */
using UnityEngine;

public class FishPath : MonoBehaviour
{
	[SerializeField]
	public Vector3[] Points = new Vector3[]{};
	private Vector3[] path;
	private Vector3 beforePosition = Vector3.zero;

	public Vector3[] GetPath()
	{
		_ResetPosition();
		return path;
	}

	private void _ResetPosition()
	{
		Vector3 p = transform.position;

		if (path == null)
		{
			path = new Vector3[Points.Length];
		}
		else if (beforePosition == p)
		{
			return;
		}

		beforePosition = p;

		// パスの復元
		for (int i = 0; i < Points.Length; i++)
		{
			path[i] = p + Points[i];
		}
	}

}
