/*
 * Shows download progress as a vertical bar and a whole-number percentage, with a loading
 * indicator visible only while the progress is strictly between 0 and 1.
 */
using UnityEngine;

/// <summary>
/// ローディングメーター.
/// 配布バージョンのダウンロードソフトを扱うためにゲームと別プロジェクトに分割.
/// </summary>
public class LoadingMeter : MonoBehaviour
{
	[SerializeField]
	TextMeshHelper parsentText;
	[SerializeField]
	exSpriteBorder meterSprite;
	[SerializeField]
	GameObject loading;
	
	public void Awake ()
	{
		loading.SetActive (false);
	}
	
	public void SetMeter (float p)
	{
		p = Mathf.Clamp01 (p);
		// The indicator is hidden at exactly 0 and at exactly 1.
		loading.SetActive (0 < p && p < 1);
		
		// Progress is drawn as vertical scale.
		meterSprite.scale = new Vector2 (1f, p);
		// The percentage is truncated, not rounded; for example, 0.999 shows 99.
		parsentText.SetText (((int)(p * 100)).ToString ());
	}

	public void Hide()
	{
		gameObject.SetActive (false);
	}

}
