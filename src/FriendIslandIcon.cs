using UnityEngine;

/// <summary>
/// An island on the islands screen: the friend's island (or the player's own) with its name, and
/// a firework trail when the friend has set one off. Tapping it visits the island.
/// </summary>
public class FriendIslandIcon : MonoBehaviour
{
	[SerializeField]
	private Transform m_Island = null;
	[SerializeField]
	private TextMeshHelper m_NameText = null;
	[SerializeField]
	private GameObject m_NamePlate = null;
	[SerializeField]
	private GameObject m_FireworksTrail = null;
	[SerializeField]
	private string m_OpenAnimation = "IslandOpen";
	/// <summary>The longest wait before a delayed open animation plays.</summary>
	[SerializeField]
	private float m_MaxOpenDelay = 0.5f;

	private IslandBox m_Box = null;
	private FriendListInfoModel m_Info = null;
	private bool m_MyIsland = false;
	private float m_OpenDelay = -1.0f;

	public int userId
	{
		get { return (m_Info != null && m_Info.friendDetail != null) ? m_Info.friendDetail.userId : 0; }
	}

	public FriendListDetailModel DetailInfo
	{
		get { return (m_Info != null) ? m_Info.friendDetail : null; }
	}

	public bool MyIsland
	{
		get { return m_MyIsland; }
	}

	/// <summary>
	/// Shows an island of the box at a scale; an NPC island never shows fireworks. Every shown part
	/// is set again, since icons are reused.
	/// </summary>
	public void Setup(IslandBox box, FriendListInfoModel info, bool myIsland, Vector3 scale, bool npc)
	{
		m_Box = box;
		m_Info = info;
		m_MyIsland = myIsland;
		m_OpenDelay = -1.0f;
		Transform island = (m_Island != null) ? m_Island : transform;
		island.localScale = scale;
		if (m_NameText != null)
		{
			m_NameText.SetText((info.friendDetail != null) ? info.friendDetail.name : string.Empty);
		}
		if (m_FireworksTrail != null)
		{
			m_FireworksTrail.SetActive(!npc && info.fireworks != null && info.fireworks.on);
		}
		ButtonManager button = GetComponent<ButtonManager>();
		if (button != null)
		{
			button.CallBackClass = gameObject;
		}
	}

	public void ShowName(bool show)
	{
		GameObject plate = (m_NamePlate != null) ? m_NamePlate : ((m_NameText != null) ? m_NameText.gameObject : null);
		if (plate != null)
		{
			plate.SetActive(show);
		}
	}

	public void DisableFireworksTrail()
	{
		if (m_FireworksTrail != null)
		{
			m_FireworksTrail.SetActive(false);
		}
	}

	/// <summary>Shows the island as opened, without its animation.</summary>
	public void ResetOpenAnimation()
	{
		m_OpenDelay = -1.0f;
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			anim.Stop();
		}
	}

	/// <summary>Plays the open animation, after a random short wait with delay.</summary>
	public void PlayOpenAnimation(bool delay)
	{
		m_OpenDelay = delay ? Random.Range(0.0f, m_MaxOpenDelay) : 0.0f;
	}

	public void ButtonReleased(ButtonManager iButton)
	{
		if (m_Box != null && m_Info != null && !m_MyIsland)
		{
			m_Box.Visit(this);
		}
	}

	void Update()
	{
		if (m_OpenDelay < 0.0f)
		{
			return;
		}
		m_OpenDelay -= Time.deltaTime;
		if (m_OpenDelay < 0.0f)
		{
			Animation anim = GetComponent<Animation>();
			if (anim != null)
			{
				anim.Play(m_OpenAnimation);
			}
		}
	}
}
