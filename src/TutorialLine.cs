using System;
using UnityEngine;

/// <summary>
/// The guide of one running tutorial: it sits on the tutorial's object and shows the arrow on the
/// island, the arrow and the highlight box on the screen's UI (each following its target), the
/// tutorial's speech balloon and its explaining panel. While a friend's island is visited or the
/// news is shown (StopTutorial, StopTutorialByNews) no tutorial starts or goes on.
/// </summary>
public class TutorialLine : MonoBehaviour
{
	public static bool StopTutorial = false;
	public static bool StopTutorialByNews = false;

	public TutorialController Controller;

	private GameObject m_GameArrow = null;
	private Transform m_GameArrowTarget = null;
	private bool m_GameArrowFollows = false;
	private Vector3 m_GameArrowOffset;

	private GameObject m_UIArrow = null;
	private Transform m_UIArrowTarget = null;
	private bool m_UIArrowFollows = false;
	private Vector3 m_UIArrowOffset;

	private GameObject m_UIBox = null;
	private Transform m_UIBoxTarget = null;
	private bool m_UIBoxFollows = false;
	private Vector3 m_UIBoxOffset;

	private GameObject m_Speech = null;
	private GameObject m_Panel = null;

	public static bool IsStopped
	{
		get { return StopTutorial || StopTutorialByNews; }
	}

	public GameObject GameArrow
	{
		get { return m_GameArrow; }
	}

	public GameObject UIArrow
	{
		get { return m_UIArrow; }
	}

	public GameObject Speech
	{
		get { return m_Speech; }
	}

	public GameObject Panel
	{
		get { return m_Panel; }
	}

	#region Arrows

	/// <summary>The arrow on the island, at offset from target (it follows the target).</summary>
	public void ActiveGameArrow(Vector3 offset, Transform target)
	{
		m_GameArrow = Show(m_GameArrow, Controller.m_GameArrowPrefab, "TutorialGameArrow");
		m_GameArrowTarget = target;
		m_GameArrowFollows = target != null;
		m_GameArrowOffset = offset;
		m_GameArrow.transform.rotation = Quaternion.identity;
		Follow(m_GameArrow, m_GameArrowTarget, m_GameArrowFollows, m_GameArrowOffset);
	}

	/// <summary>The arrow on the island at a fixed point.</summary>
	public void ActiveGameArrow(Vector3 position)
	{
		ActiveGameArrow(position, null);
	}

	public void DeactiveGameArrow()
	{
		Hide(ref m_GameArrow);
		m_GameArrowTarget = null;
	}

	public void ActiveUIArrow(Vector3 offset, Transform target)
	{
		ActiveUIArrow(offset, Quaternion.identity, target);
	}

	/// <summary>The arrow on the screen's UI, at offset from target and turned by rotation.</summary>
	public void ActiveUIArrow(Vector3 offset, Quaternion rotation, Transform target)
	{
		m_UIArrow = Show(m_UIArrow, Controller.m_UIArrowPrefab, "TutorialUIArrow");
		m_UIArrowTarget = target;
		m_UIArrowFollows = target != null;
		m_UIArrowOffset = offset;
		m_UIArrow.transform.rotation = rotation;
		Follow(m_UIArrow, m_UIArrowTarget, m_UIArrowFollows, m_UIArrowOffset);
	}

	public void DeactiveUIArrow()
	{
		Hide(ref m_UIArrow);
		m_UIArrowTarget = null;
	}

	/// <summary>A box of size and colour that highlights target on the screen's UI.</summary>
	public void ActiveUIBox(Vector3 offset, Quaternion rotation, Vector2 size, Color32 color, Transform target)
	{
		m_UIBox = Show(m_UIBox, Controller.m_UIBoxPrefab, "TutorialUIBox");
		m_UIBoxTarget = target;
		m_UIBoxFollows = target != null;
		m_UIBoxOffset = offset;
		m_UIBox.transform.rotation = rotation;
		exSpriteBorder border = m_UIBox.GetComponentInChildren<exSpriteBorder>(true);
		if (border == null)
		{
			border = m_UIBox.AddComponent<exSpriteBorder>();
		}
		border.width = size.x;
		border.height = size.y;
		border.color = color;
		Follow(m_UIBox, m_UIBoxTarget, m_UIBoxFollows, m_UIBoxOffset);
	}

	public void DeactiveUIBox()
	{
		Hide(ref m_UIBox);
		m_UIBoxTarget = null;
	}

	/// <summary>Both arrows and the box go.</summary>
	public void DeactiveAll()
	{
		DeactiveGameArrow();
		DeactiveUIArrow();
		DeactiveUIBox();
	}

	#endregion

	#region Speech and panel

	/// <summary>
	/// Shows the speaker's balloon with text in place of the one shown; a tap closes it and calls
	/// onTap. A modal one holds the island's touches while it is up.
	/// </summary>
	public void ShowSpeech(Tutorial.SpeechCatType type, string text, bool modal, Action onTap)
	{
		CloseSpeech();
		GameObject speech = Controller.CreateSpeech(Controller.GetSpeechPrefab(type), text, transform);
		m_Speech = speech;
		Controller.WaitTap(speech, modal, delegate
		{
			if (m_Speech == speech)
			{
				m_Speech = null;
			}
			Destroy(speech);
			if (onTap != null)
			{
				onTap();
			}
		});
	}

	public void CloseSpeech()
	{
		if (m_Speech != null)
		{
			Controller.CancelTap(m_Speech);
			Destroy(m_Speech);
			m_Speech = null;
		}
	}

	/// <summary>
	/// The explaining panel: a title, a comment and a moving picture (animePrefab playing clip);
	/// a tap closes it and calls onClose.
	/// </summary>
	public void OpenPanel(string titleKey, string commentKey, GameObject animePrefab, string clip, Action onClose)
	{
		ClosePanel();
		GameObject panel = Controller.CreatePanel(GameString.GetString(titleKey), GameString.GetString(commentKey), animePrefab, clip, transform);
		m_Panel = panel;
		Controller.WaitTap(panel, true, delegate
		{
			if (m_Panel == panel)
			{
				m_Panel = null;
			}
			Destroy(panel);
			if (onClose != null)
			{
				onClose();
			}
		});
	}

	public void ClosePanel()
	{
		if (m_Panel != null)
		{
			Controller.CancelTap(m_Panel);
			Destroy(m_Panel);
			m_Panel = null;
		}
	}

	#endregion

	void LateUpdate()
	{
		Follow(m_GameArrow, m_GameArrowTarget, m_GameArrowFollows, m_GameArrowOffset);
		Follow(m_UIArrow, m_UIArrowTarget, m_UIArrowFollows, m_UIArrowOffset);
		Follow(m_UIBox, m_UIBoxTarget, m_UIBoxFollows, m_UIBoxOffset);
	}

	void OnDestroy()
	{
		if (Controller != null)
		{
			if (m_Speech != null)
			{
				Controller.CancelTap(m_Speech);
			}
			if (m_Panel != null)
			{
				Controller.CancelTap(m_Panel);
			}
		}
	}

	private GameObject Show(GameObject current, GameObject prefab, string name)
	{
		if (current == null)
		{
			current = (prefab != null) ? (GameObject)Instantiate(prefab) : new GameObject();
			current.name = name;
			current.transform.parent = transform;
		}
		current.SetActive(true);
		return current;
	}

	private static void Hide(ref GameObject obj)
	{
		if (obj != null)
		{
			Destroy(obj);
			obj = null;
		}
	}

	/// <summary>
	/// Without a target the offset is the point itself; when the followed target is gone the
	/// guide hides.
	/// </summary>
	private static void Follow(GameObject obj, Transform target, bool follows, Vector3 offset)
	{
		if (obj == null)
		{
			return;
		}
		if (!follows)
		{
			obj.transform.position = offset;
		}
		else if (target != null)
		{
			obj.transform.position = target.position + offset;
		}
		else
		{
			obj.SetActive(false);
		}
	}
}
