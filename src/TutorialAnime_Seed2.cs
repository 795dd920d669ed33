/*
 * Runs the second planting tutorial. Reset hides the field textures, sets the counter to 4 and
 * shows the popup icon. Action(i) reveals texture i, spawns an astragalus item animation under it
 * and decrements the counter. ActiveWheatIcon swaps the popup icon for the item icon with a tap
 * sound.
 */
using UnityEngine;

/// <summary>
/// 目玉Fieldの張り付け2回目
/// </summary>
public class TutorialAnime_Seed2
:
	TutorialAnimeBase
{
	// 目玉
	public GameObject[]				m_Texture		= null;

	// おかいだん用BOX
	public GameObject				m_Popup			= null;
	public GameObject				m_Icon			= null;
	public GameObject				m_PopupIcon		= null;
	public TextMesh					m_WheatCounter1 = null;
	public TextMesh					m_WheatCounter2 = null;

	int counter = 4;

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
		counter = 4;
		// The displayed text is built from counter itself, so it always matches the reset value.
		m_WheatCounter1.text =
			m_WheatCounter2.text =
			string.Empty +
			counter;

		m_Popup.SetActive( false );
		m_Icon.SetActive( false );
		m_PopupIcon.SetActive( true );
	}

	void Action(int i)
	{
		var texture = m_Texture[ i ];
		texture.SetActive( true );
		// The item animation is placed under the texture that was just revealed.
		CreateUseItemAnimation( texture.transform.position, ItemList.ASTRAGALUS, texture.transform );
		m_WheatCounter1.text =
			m_WheatCounter2.text =
			( string.Empty + ( --counter ) ); // 00 - 99
	}

	void ActiveWheatIcon()
	{
		m_Icon.SetActive( true );
		m_PopupIcon.SetActive( false );

		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap,-1);
	}
}
