using UnityEngine;

/// <summary>
/// A picnic seat for two (or more) that will not leave a cat sitting alone: while some seats are
/// taken and others free, it calls a free cat now and then to sit beside it.
/// </summary>
public class ExtendedPicnicseat : Picnicseat
{
	/// <summary>Seconds between two calls.</summary>
	[SerializeField]
	private float callInterval = 5f;

	private float callWait;

	protected override void Update()
	{
		base.Update();
		if (!objManager.IsFixed() || !IsBusy() || IsAllBusy()) {
			callWait = callInterval;
			return;
		}
		callWait -= Time.deltaTime;
		if (callWait < 0f) {
			callWait = callInterval;
			if (GetGotoDecopartsChara() == 0) {
				CatController.GotoFreeCatToDecoparts(objManager, false, 1);
			}
		}
	}
}
