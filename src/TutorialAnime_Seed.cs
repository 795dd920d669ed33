/*
 * Runs a planting tutorial. Reset hides every field texture, sets the counter to 8 and shows the
 * popup wheat icon. Action(i) reveals texture i, spawns a wheat item animation under it and
 * decrements the counter. ActiveWheatIcon swaps the popup icon for the wheat icon with a tap
 * sound.
 */
using UnityEngine;

/// <summary>
/// 目玉Fieldの張り付け
/// </summary>
public class TutorialAnime_Seed
:
	TutorialAnimeBase
{
	// 目玉
	public GameObject[]				m_Texture		= null;

	// おかいだん用BOX
	public GameObject				m_Popup			= null;
	public GameObject				m_WheatIcon		= null;
	public GameObject				m_PopupWheatIcon= null;
	public TextMesh					m_WheatCounter1 = null;
	public TextMesh					m_WheatCounter2 = null;

	int counter = 8;

	[SerializeField]
	private GameObject useItemSpritePrefab = null;

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		// fieldをけす(非表示にする)
		for ( var i = 0 ; i < m_Texture.Length ; i++ )
		{
			m_Texture[ i ].SetActive( false );
		}

		// カウンターリセット
		counter = 8;
		// The "8" literal has to match the counter value set just above.
		m_WheatCounter1.text = m_WheatCounter2.text = "8";

		m_Popup.SetActive( false );
		m_WheatIcon.SetActive( false );
		m_PopupWheatIcon.SetActive( true );
	}

	void Action(int i)
	{
		var texture = m_Texture[ i ];
		texture.SetActive( true );
		// Passing the field's transform places the item animation under the texture that was just
		// revealed.
		CreateUseItemAnimation( texture.transform.position, ItemList.WHEAT, texture.transform );
		m_WheatCounter1.text =
			m_WheatCounter2.text =
			( string.Empty + ( --counter ) ); // 00 - 99
	}

	void ActiveWheatIcon()
	{
		m_PopupWheatIcon.SetActive( false );
		m_WheatIcon.SetActive( true );

		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap,-1);
	}
}
