using UnityEngine;

/// <summary>
/// The screen of a fight with a hooked fish: the catch gauge (with the fish's icon, where the
/// stars of hit circles fly to) and the time left.
/// </summary>
public class FishingFightUI : MonoBehaviour
{
	private static FishingFightUI _sInstance;

	[SerializeField]
	private exSpriteBorder m_Meter;

	[SerializeField]
	private exSprite m_FishIcon;

	[SerializeField]
	private TextMeshHelper m_TimeText;

	/// <summary>The fight screen under "UI" (found while hidden too).</summary>
	public static FishingFightUI sInstance
	{
		get
		{
			if (_sInstance == null)
			{
				GameObject ui = GameObject.Find("UI");
				Transform found = (ui != null) ? ui.transform.Find("FishingFightUI") : null;
				if (found != null)
				{
					_sInstance = found.GetComponent<FishingFightUI>();
				}
			}
			return _sInstance;
		}
	}

	private void Awake()
	{
		_sInstance = this;
	}

	private void OnDestroy()
	{
		if (_sInstance == this)
		{
			_sInstance = null;
		}
	}

	/// <summary>Shows the screen for a fight with that fish, gauge empty.</summary>
	public void Open(ItemList fish)
	{
		gameObject.SetActive(true);
		if (m_FishIcon != null)
		{
			SpriteUtility.SetItemSprite(m_FishIcon, fish);
		}
		SetGauge(0.0f);
	}

	/// <summary>How full the catch gauge is, 0 to 1.</summary>
	public void SetGauge(float rate)
	{
		if (m_Meter != null)
		{
			m_Meter.scale = new Vector2(Mathf.Clamp01(rate), 1.0f);
		}
	}

	public void SetTime(float seconds)
	{
		if (m_TimeText != null)
		{
			m_TimeText.SetText(Mathf.CeilToInt(Mathf.Max(seconds, 0.0f)).ToString());
		}
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
