/*
 * Runs an errand tutorial. Reset sets the counter shown in two text meshes to 3 and shows the
 * label. ActiveIcon swaps the label for the icon with a tap sound, and DeactiveIcon swaps back and
 * lowers the counter to 2. PlayBasketSE plays the basket sound.
 */
using UnityEngine;

/// <summary>
/// のき先生おつかい
/// </summary>
public class TutorialAnime_Order
:
	TutorialAnimeBase
{
	// アイコンとラベル
	public GameObject	m_icon		= null;
	public GameObject	m_label		= null;

	// カウンター用テキストMesh
	public TextMesh	counter1		= null;
	public TextMesh	counter2		= null;

	public TextMeshHelper title		= null;

	private	void	SetCounter(int n)
	{
		// Concatenating with the empty string turns n into its decimal text.
		string	s		= string.Empty + n;

		counter1.text	= counter2.text	= s;
		// The title is reapplied from its key on every counter update.
		title.SetTextByKeyString("NORMAL_MEMO_TITLE");
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		// カウンターリセット
		SetCounter(3);

		m_icon.SetActive( false );
		m_label.SetActive( true );
	}

	void ActiveIcon()
	{
		m_icon.SetActive( true );
		m_label.SetActive( false );

		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap,-1);
	}

	void DeactiveIcon()
	{
		m_icon.SetActive( false );
		m_label.SetActive( true );

		SetCounter(2);
	}

	void PlayBasketSE()
	{
		EL_Singleton<SoundManager>.GetInstance().Play( SoundManager.SE.BasketTap, -1 );
	}
}
