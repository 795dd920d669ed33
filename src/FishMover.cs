using UnityEngine;

/// <summary>
/// Older fish movement: the fish loops round its path at a fixed speed until Stop.
/// </summary>
public class FishMover : MonoBehaviour
{
	[SerializeField]
	private FishPath path;

	[SerializeField]
	private float speed = 1.0f;

	private void Start()
	{
		if (path == null)
		{
			return;
		}
		Vector3[] points = path.GetPath();
		if (points == null || points.Length < 2)
		{
			return;
		}
		transform.position = points[0];
		iTween.MoveTo(gameObject, iTween.Hash(
			"path", points,
			"speed", speed,
			"easetype", iTween.EaseType.linear,
			"looptype", iTween.LoopType.loop));
	}

	/// <summary>Stops the fish where it is.</summary>
	public void Stop()
	{
		iTween.Stop(gameObject);
		enabled = false;
	}
}
