using System;
using UnityEngine;

/// <summary>
/// A caught fish's leap out of the water: an arc from where it is to the target, over jumpTime.
/// </summary>
public class FishJump : MonoBehaviour
{
	public float jumpTime = 1.0f;

	[SerializeField]
	private float jumpHeight = 3.0f;

	private Vector3 beginPosition;
	private Vector3 endPosition;
	private float timer;
	private bool jumping;
	private Action onFinishJump;

	/// <summary>0 when the jump starts, 1 when it has landed.</summary>
	public float JumpProgress
	{
		get { return (jumpTime > 0.0f) ? Mathf.Clamp01(timer / jumpTime) : 1.0f; }
	}

	public void Setup(Vector3 targetPosition, Action onFinishJump)
	{
		beginPosition = transform.position;
		endPosition = targetPosition;
		this.onFinishJump = onFinishJump;
		timer = 0.0f;
		jumping = true;
		enabled = true;
	}

	private void Update()
	{
		if (!jumping)
		{
			return;
		}

		timer += Time.deltaTime;
		float progress = JumpProgress;
		// A parabola over the straight line, highest (jumpHeight) half way.
		Vector3 position = Vector3.Lerp(beginPosition, endPosition, progress);
		position.y += jumpHeight * 4.0f * progress * (1.0f - progress);
		transform.position = position;

		if (progress >= 1.0f)
		{
			jumping = false;
			Action action = onFinishJump;
			onFinishJump = null;
			if (action != null)
			{
				action();
			}
		}
	}
}
