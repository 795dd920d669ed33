/*
 * Runs the shared tutorial update each frame and stores the first instance to update in sInstance.
 */
using UnityEngine;

public class Tutorial_Island2T : TutorialBase2<Tutorial_Island2T>
{
	public static Tutorial_Island2T sInstance = null;

	private void Update()
	{
		base.Update();
		if (Tutorial_Island2T.sInstance == null)
		{
			Tutorial_Island2T.sInstance = this;
		}
	}
}
