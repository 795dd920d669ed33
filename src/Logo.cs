/*
 * Animates a row of logo characters that Start shrinks to zero. Update waits actionInterval2
 * seconds, then pops one character every param.actionInterval seconds, cycling through charas.
 * After each full pass it restarts that long wait. The first pass uses paramArray[0] and later
 * passes use paramArray[1], so two entries are needed. _Action1 grows a character and shifts its
 * first child, then iTween's completion callback runs _Action2 to return both to unit scale and
 * the stored position.
 */
using UnityEngine;

public class Logo : MonoBehaviour {

	[System.Serializable]
	class Param
	{
		[SerializeField]
		public iTween.EaseType easeType1;
		[SerializeField]
		public Vector3 scale;
		[SerializeField]
		public float time1;
		[SerializeField]
		public iTween.EaseType easeType2;
		[SerializeField]
		public float time2;
		[SerializeField]
		public float delay2;
		[SerializeField]
		public float actionInterval;
		[SerializeField]
		public Vector3 offset;
		[SerializeField]
		public Vector3 charaScale = new Vector3(1.1f, 1.1f, 1f);
	}

	#region
	[SerializeField]
	private GameObject[] charas;
	/// <summary>
	/// Starting local positions of each character's first child, indexed like charas; _Action2
	/// moves the children back to these.
	/// </summary>
	private Vector3[] charaLocalPosition;
	[SerializeField]
	private Param[] paramArray;
	private Param param;
	private float actionTime;
	private int actionCount;
	[SerializeField]
	private float actionInterval2 = 3f;
	/// <summary>
	/// Starts at 999 so that, with actionInterval2 below that, the first sweep begins without the
	/// long wait.
	/// </summary>
	private float actionTime2 = 999f;
	private bool first = true;
	#endregion

	#region private Method
	void Start () 
	{
		// Captured before any tween moves the children, so later tweens can return them to these
		// positions.
		charaLocalPosition = new Vector3[charas.Length];
		for(int i = 0; i < charas.Length; ++i)
			charaLocalPosition[i] = charas[i].transform.GetChild(0).localPosition;
		
		// Zero x and y scale hides each character until its first _Action1 and _Action2 pair
		// brings it up to Vector3.one.
		foreach(var chara in charas)
			chara.transform.localScale = new Vector3(0f, 0f, 1f);
	}

	public void TapChara(GameObject chara) 
	{
		if(chara == null)
			return;
		
		var anime = chara.GetComponent<Animation>();
		if (anime != null)
			anime.Play();
	}

	private void _Action1(GameObject chara)
	{
		// 実行中
		if(chara.GetComponent<iTween>() != null)
			return;

		// oncomplete names _Action2 as a string, and iTween calls it on this object with chara as
		// the argument, so renaming the method breaks the chain.
		iTween.ScaleTo(chara, iTween.Hash(
			"scale", param.scale,
			"time", param.time1,
			"easetype", param.easeType1,
			"oncomplete", "_Action2",
			"oncompletetarget", gameObject,
			"oncompleteparams", chara));
		var character = chara.transform.GetChild(0).gameObject;
		if(character != null)
		{
			iTween.ScaleTo(character, iTween.Hash(
				"scale", param.charaScale,
				"time", param.time1,
				"easetype", param.easeType1));
			iTween.MoveTo(character, iTween.Hash(
				"position", param.offset + charaLocalPosition[System.Array.IndexOf(charas, chara)],
				"time", param.time1,
				"easetype", param.easeType1,
				"islocal", true));
		}
	}
	private void _Action2(GameObject chara)
    {
        iTween.ScaleTo(chara, iTween.Hash(
			"scale", Vector3.one,
			"time", param.time2,
			"easetype", param.easeType2,
			"delay", param.delay2));
		var character = chara.transform.GetChild(0).gameObject;
		if(character != null)
		{
			iTween.ScaleTo(character, iTween.Hash(
				"scale", Vector3.one,
				"time", param.time2,
				"easetype", param.easeType2,
				"delay", param.delay2));
			iTween.MoveTo(character, iTween.Hash(
				"position", charaLocalPosition[System.Array.IndexOf(charas, chara)],
				"time", param.time2,
				"easetype", param.easeType2,
				"delay", param.delay2,
				"islocal", true));
		}
    }

	void Update () 
	{
		// Picked every frame, so the switch to paramArray[1] happens as soon as the first full
		// pass clears first.
		param = first ? paramArray[0] : paramArray[1];
		// Keeps growing during a sweep, so after it passes actionInterval2 it stops gating until
		// the sweep ends and resets it.
		actionTime2 += Time.deltaTime;
		if (actionTime2 < actionInterval2)
			return;

		actionTime += Time.deltaTime;
		if(actionTime < param.actionInterval)
			return;

		// If the character is still tweening, _Action1 returns early, but the turn still advances.
		// Example with 3 characters: actionCount goes 0, 1, 2 and wraps to 0, which ends the pass.
		_Action1(charas[actionCount]);
		actionCount = (actionCount + 1) % charas.Length;
		actionTime = 0f;
		if(actionCount == 0)
		{
			if(first)
				first = false;
			actionTime2 = 0f;
		}
	}
	#endregion
}
