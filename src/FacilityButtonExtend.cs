using UnityEngine;

/// <summary>
/// A facility button whose laid out size can be scaled down (the fishery boat dialog shrinks its
/// buttons while a broken boat's repair panel shares the page).
/// </summary>
public class FacilityButtonExtend : FacilityButton
{
	/// <summary>Lays the button out as buttonNum of allButtonCount, at scaleRate of its size.</summary>
	public void SetDefaultPos(int allButtonCount, int buttonNum, float scaleRate)
	{
		SetDefaultPos(allButtonCount, buttonNum);
		transform.localScale = Vector3.Scale(transform.localScale, new Vector3(scaleRate, scaleRate, 1.0f));
	}
}
