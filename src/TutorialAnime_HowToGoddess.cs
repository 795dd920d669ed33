/*
 * Runs a prayer tutorial that counts taps. Each CountDown raises the tap count, restores the
 * counter's size and white color, and shows the remaining taps out of 10. It then replays the
 * "Counter" animation. Reset zeroes the count and hides the counter.
 */
using UnityEngine;

/// <summary>
/// 神に祈るチュートリアル
/// </summary>
public class TutorialAnime_HowToGoddess
:
	TutorialAnimeBase
{
	// 少し大きくなって、少し小さくなって、を繰り返す
	[SerializeField]
	private Transform	hand				= null;

	[SerializeField]
	TextMeshHelper m_CounterHelper;
	[SerializeField]
	TextMesh m_CounterMesh;

	int		m_TouchCount		= 0;				// 砂時計用タッチカウンター
	int		m_TapLimitCount		= 10;				// 最大までタップしなくてはならない回数

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		m_TouchCount	= 0;
		m_CounterHelper.gameObject.SetActive( false );
	}

	// 砂時計
	public void CountDown()
	{
		m_TouchCount++;

		m_CounterMesh.characterSize	= 0.2f;											// サイズ戻し
		m_CounterHelper.Color		= Color.white;									// 色戻し
		// Example: the third tap shows "7". The count is not capped, so an eleventh tap shows
		// "-1".
		m_CounterHelper.SetText( ( m_TapLimitCount - m_TouchCount ).ToString() );	// 残タップ回数表示

		m_CounterHelper.GetComponent<Animation>().Play( "Counter" );				// アニメーション再生
		m_CounterHelper.gameObject.SetActive( true );								// タイマー表示
	}
}
