/*
 * Drives a two-state settings button. Start passes the inspector-chosen type to SetButtonType,
 * which swaps the icon sprite using the icon's own atlas. On, Off and toggle move the button
 * sprite between two preset local positions, show one of two groups and record the state in
 * m_IsOn. m_IsOn changes only in On and Off, so toggle flips whatever those last set; it starts
 * false without Off being called, so both groups keep their scene state until the first call.
 */
using UnityEngine;

//
//	On/Off処理を持った、ボタンクラス
//
public class OnOffButton : MonoBehaviour 
{
	public exSprite m_Button;

	public exSprite m_Icon;

	public GameObject m_OffGroup;

	public GameObject m_OnGroup;

	public Vector3 m_OnPosition;

	public Vector3 m_OffPosition;

	public enum ButtonType
	{
		SE		=	0,
		BGM		=	1,
		PUSH	=	2,
		STOPPER	=	3,
		SECURITY=	4,
		SNS 	= 	5,
		SAVING_SOUND = 6,
		SAVING_DECO = 7,
		NONE	= 	8,
	};

	public const string	SEICON		= "set_switchIcon_1";
	public const string BGMICON		= "set_switchIcon_2";
	public const string PUSHICON	= "set_switchIcon_3";
	
	private readonly string SNS_ICON = "set_switchIcon_camera";
	private readonly string SAVING_SOUND = "set_switchIcon_2";
	private readonly string SAVING_DECO = "set_decoration";

	public bool m_IsOn = false;

	public ButtonType m_ButtonType;

	// Use this for initialization
	void Start () 
	{
		SetButtonType(m_ButtonType);
	}

	//	設定タイプの変更
	public void SetButtonType(ButtonType type)
	{		
		// The icon name is turned into an index in m_Icon's atlas, and that same atlas is passed
		// back to SetSprite.
		int index = 0;
		if(type == ButtonType.SE)
		{
			index = m_Icon.atlas.GetIndexByName(SEICON);
		}
		else if(type == ButtonType.BGM)
		{
			index = m_Icon.atlas.GetIndexByName(BGMICON);
		}
		else if(type == ButtonType.PUSH)
		{
			index = m_Icon.atlas.GetIndexByName(PUSHICON);
		}
		else if(type == ButtonType.SNS)
		{
			index = m_Icon.atlas.GetIndexByName(SNS_ICON);
		}
		else if(type == ButtonType.SAVING_SOUND)
		{
			// SAVING_SOUND uses the same icon name as BGM, so both show the same picture.
			index = m_Icon.atlas.GetIndexByName(SAVING_SOUND);
		}
		else if(type == ButtonType.SAVING_DECO)
		{
			index = m_Icon.atlas.GetIndexByName(SAVING_DECO);
		}
		else
		{
			// STOPPER, SECURITY and NONE return here, leaving the current icon unchanged.
			return;
		}

		if(type != ButtonType.NONE &&
		   type != ButtonType.SECURITY &&
			type != ButtonType.STOPPER )
		{
			m_Icon.SetSprite(m_Icon.atlas, index, false);
			m_Icon.Commit();
		}
	}
	//	オン処理
	public void On()
	{
		m_Button.gameObject.transform.localPosition = m_OnPosition;
		m_OnGroup.SetActive(true);
		m_OffGroup.SetActive(false);
		m_IsOn = true;
	}
	//	オフ処理
	public void Off()
	{
		m_Button.gameObject.transform.localPosition = m_OffPosition;
		m_OffGroup.SetActive(true);
		m_OnGroup.SetActive(false);
		m_IsOn = false;
	}

	public void toggle()
	{
		if(m_IsOn)
		{
			Off();
		}
		else if(m_IsOn == false)
		{
			On();
		}
	}
}
