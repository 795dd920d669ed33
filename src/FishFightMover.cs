using UnityEngine;

/// <summary>
/// Older fight movement: the hooked fish thrashes about the spot where it bit until it is caught
/// (NotifyCatchFish), then is landed (FishingWin) or gets away (FishingLose).
/// </summary>
public class FishFightMover : MonoBehaviour
{
	[SerializeField]
	private float thrashRadius = 0.3f;

	[SerializeField]
	private float thrashSpeed = 2.0f;

	private Vector3 center;
	private Vector3 target;
	private bool fighting;

	private void OnEnable()
	{
		center = transform.position;
		target = center;
		fighting = true;
	}

	private void Update()
	{
		if (!fighting)
		{
			return;
		}
		if ((transform.position - target).sqrMagnitude < 0.0001f)
		{
			Vector2 offset = Random.insideUnitCircle * thrashRadius;
			target = center + new Vector3(offset.x, offset.y, 0.0f);
		}
		transform.position = Vector3.MoveTowards(transform.position, target, thrashSpeed * Time.deltaTime);
	}

	/// <summary>The fish is hooked for good: it stops thrashing.</summary>
	public void NotifyCatchFish()
	{
		fighting = false;
	}

	/// <summary>Lands the fish: it leaps to its cat (when it has one) and is taken out of the water.</summary>
	public void FishingWin()
	{
		fighting = false;
		Fish fish = GetComponent<Fish>();
		if (fish == null)
		{
			Destroy(gameObject);
			return;
		}
		if (FishingController.m_TargetFish == fish)
		{
			FishingController.m_TargetFish = null;
		}
		Vector3 landing = (fish.Cat != null) ? fish.Cat.transform.position : transform.position;
		fish.JumpToCat(landing, () => { Destroy(gameObject); });
	}

	/// <summary>The fish gets away, swimming off ahead of it.</summary>
	public void FishingLose()
	{
		fighting = false;
		Fish fish = GetComponent<Fish>();
		if (FishingController.m_TargetFish == fish)
		{
			FishingController.m_TargetFish = null;
		}
		if (fish != null)
		{
			fish.Escape(transform.position - transform.rotation * Vector3.up, true);
		}
	}
}
