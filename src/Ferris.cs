using UnityEngine;

/// <summary>
/// The ferris wheel: the wheel turns slowly while it stands on the island; a tap spins it faster for a while.
/// </summary>
public class Ferris : DecopartsManager
{
	/// <summary>Degrees a second.</summary>
	[SerializeField]
	private float rotateSpeed = 6f;

	/// <summary>How much faster a tap makes it turn, and for how long.</summary>
	[SerializeField]
	private float tapSpeedRate = 4f;

	[SerializeField]
	private float tapTime = 3f;

	private FerrisView view;
	private float angle;
	private float boostTime;

	protected override void Awake()
	{
		base.Awake();
		view = GetComponent<FerrisView>();
	}

	private void Start()
	{
		if (view != null) {
			view.SetRotate(angle);
		}
	}

	public override void TapAction()
	{
		base.TapAction();
		boostTime = tapTime;
	}

	protected override void Update()
	{
		base.Update();
		if (view == null || !objManager.IsFixed()) {
			return;
		}
		float speed = rotateSpeed;
		if (boostTime > 0f) {
			boostTime -= Time.deltaTime;
			speed *= tapSpeedRate;
		}
		angle = Mathf.Repeat(angle + speed * Time.deltaTime, 360f);
		view.SetRotate(angle);
	}

	protected override void OnChangeTurn()
	{
		if (view != null) {
			view.SetRotate(angle);
		}
	}
}
