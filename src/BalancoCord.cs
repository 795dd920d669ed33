using UnityEngine;

/// <summary>
/// A cord of a swing or hammock: its sprite is stretched and turned to run between two points.
/// </summary>
public class BalancoCord : MonoBehaviour
{
	/// <summary>Length of the cord's art at scale 1, drawn along its local y.</summary>
	[SerializeField]
	private float m_Length = 1f;

	/// <summary>
	/// Runs the cord from begin to end, both in its parent's space; the cord keeps its own depth.
	/// </summary>
	public void SetPoint(Vector3 begin, Vector3 end)
	{
		Vector2 d = (Vector2)(end - begin);
		float z = transform.localPosition.z;
		Vector3 middle = (begin + end) * 0.5f;
		middle.z = z;
		transform.localPosition = middle;
		transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - 90f);
		Vector3 scale = transform.localScale;
		scale.y = m_Length > 0f ? d.magnitude / m_Length : d.magnitude;
		transform.localScale = scale;
	}
}
