using UnityEngine;

/// <summary>
/// The boot scene: on the first play (no account yet) the opening (m_opening) plays its animation
/// once, and is gone afterwards; on later starts it is removed at once.
/// </summary>
public class BootController : MonoBehaviour
{
	public static BootController sInstance = null;

	/// <summary>No account on this device yet: the game is played for the first time.</summary>
	public static bool m_IsFirstPlay = false;

	/// <summary>The opening, null once it has ended.</summary>
	public GameObject m_opening = null;

	void Awake()
	{
		sInstance = this;
		m_IsFirstPlay = string.IsNullOrEmpty(CookieManager.I.MainToken);
	}

	void Start()
	{
		if (!m_IsFirstPlay)
		{
			EndOpening();
			return;
		}
		if (m_opening != null)
		{
			m_opening.SetActive(true);
			Animation animation = m_opening.GetComponent<Animation>();
			if (animation != null)
			{
				animation.Play();
			}
		}
	}

	void Update()
	{
		if (m_opening == null)
		{
			return;
		}
		Animation animation = m_opening.GetComponent<Animation>();
		if (animation == null || !animation.isPlaying)
		{
			EndOpening();
		}
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	private void EndOpening()
	{
		if (m_opening != null)
		{
			Destroy(m_opening);
			m_opening = null;
		}
	}
}
