using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The moving picture of a tutorial's explaining panel: its Animation plays one clip over and over
/// and calls the picture's methods on the way (Action, Tap ...). Before each round the picture is
/// set back (ResetAnimation). The base draws the finger's tap, makes the registered animals jump
/// and pops up the icon of a used item.
/// </summary>
public class TutorialAnimeBase : MonoBehaviour
{
	private const float JUMP_HEIGHT = 10.0f;
	private const float JUMP_TIME = 0.3f;
	private const float USE_ITEM_RISE = 30.0f;
	private const float USE_ITEM_TIME = 0.8f;
	private const float TAP_SCALE = 0.8f;

	/// <summary>The finger that taps; it shrinks a little while it presses.</summary>
	[SerializeField]
	private Transform m_TapHand = null;
	/// <summary>Shown while the finger presses.</summary>
	[SerializeField]
	private GameObject m_TapEffect = null;
	/// <summary>The icon a used item pops up as (a plain sprite when not set).</summary>
	[SerializeField]
	private GameObject m_UseItemPrefab = null;

	private Animation m_Animation = null;
	private string m_Clip = null;
	private int m_Round = 0;
	private Vector3 m_HandScale = Vector3.one;
	private bool m_Pressed = false;

	private readonly List<Transform> m_JumpTargets = new List<Transform>();
	private readonly List<Vector3> m_JumpPositions = new List<Vector3>();
	private readonly List<GameObject> m_UseItems = new List<GameObject>();

	protected virtual void Awake()
	{
	}

	/// <summary>Plays clip over and over from a set back picture (the Animation's own clip when empty).</summary>
	public void Play(string clip)
	{
		m_Animation = GetComponent<Animation>();
		if (m_Animation == null)
		{
			m_Animation = GetComponentInChildren<Animation>(true);
		}
		m_Clip = clip;
		if (m_Animation != null && string.IsNullOrEmpty(m_Clip) && m_Animation.clip != null)
		{
			m_Clip = m_Animation.clip.name;
		}
		ResetAnimation();
		m_Round = 0;
		if (m_Animation != null && !string.IsNullOrEmpty(m_Clip) && m_Animation.GetClip(m_Clip) != null)
		{
			m_Animation.Play(m_Clip);
		}
	}

	/// <summary>Sets the picture back for a new round.</summary>
	protected virtual void ResetAnimation()
	{
		UnTap();
		StopAllCoroutines();
		for (int i = 0; i < m_JumpTargets.Count; i++)
		{
			if (m_JumpTargets[i] != null)
			{
				m_JumpTargets[i].localPosition = m_JumpPositions[i];
			}
		}
		foreach (GameObject item in m_UseItems)
		{
			if (item != null)
			{
				Destroy(item);
			}
		}
		m_UseItems.Clear();
	}

	void LateUpdate()
	{
		if (m_Animation == null || string.IsNullOrEmpty(m_Clip) || m_Animation.GetClip(m_Clip) == null)
		{
			return;
		}
		AnimationState state = m_Animation[m_Clip];
		if (!m_Animation.IsPlaying(m_Clip))
		{
			// A clip played once starts again.
			ResetAnimation();
			m_Round = 0;
			m_Animation.Play(m_Clip);
			return;
		}
		// A looping clip's time runs on past its length; each new round starts set back.
		int round = (state.length > 0f) ? Mathf.FloorToInt(state.time / state.length) : 0;
		if (round != m_Round)
		{
			m_Round = round;
			ResetAnimation();
		}
	}

	/// <summary>The finger presses.</summary>
	protected void Tap()
	{
		if (m_Pressed)
		{
			return;
		}
		m_Pressed = true;
		if (m_TapHand != null)
		{
			m_HandScale = m_TapHand.localScale;
			m_TapHand.localScale = m_HandScale * TAP_SCALE;
		}
		if (m_TapEffect != null)
		{
			m_TapEffect.SetActive(true);
		}
	}

	/// <summary>The finger lets go.</summary>
	protected void UnTap()
	{
		if (m_Pressed && m_TapHand != null)
		{
			m_TapHand.localScale = m_HandScale;
		}
		m_Pressed = false;
		if (m_TapEffect != null)
		{
			m_TapEffect.SetActive(false);
		}
	}

	/// <summary>An animal that JumpAnimal makes jump, by the order it was added.</summary>
	protected void AddAnimalJumpTarget(GameObject animal)
	{
		m_JumpTargets.Add(animal.transform);
		m_JumpPositions.Add(animal.transform.localPosition);
	}

	protected void JumpAnimal(int index)
	{
		if (index < 0 || index >= m_JumpTargets.Count || m_JumpTargets[index] == null)
		{
			return;
		}
		StartCoroutine(_Jump(m_JumpTargets[index], m_JumpPositions[index]));
	}

	private IEnumerator _Jump(Transform animal, Vector3 ground)
	{
		float time = 0f;
		while (time < JUMP_TIME && animal != null)
		{
			float rate = time / JUMP_TIME;
			animal.localPosition = ground + Vector3.up * (JUMP_HEIGHT * 4f * rate * (1f - rate));
			time += Time.deltaTime;
			yield return null;
		}
		if (animal != null)
		{
			animal.localPosition = ground;
		}
	}

	/// <summary>The icon of item pops up from position and fades away; it belongs to parent.</summary>
	protected GameObject CreateUseItemAnimation(Vector3 position, ItemList item, Transform parent)
	{
		GameObject icon = (m_UseItemPrefab != null) ? (GameObject)Instantiate(m_UseItemPrefab) : new GameObject("UseItem");
		icon.transform.parent = parent;
		icon.transform.position = position;
		icon.SetActive(true);
		exSprite sprite = icon.GetComponentInChildren<exSprite>(true);
		if (sprite == null)
		{
			sprite = icon.AddComponent<exSprite>();
		}
		SpriteUtility.SetItemSprite(sprite, item, ItemMaterialType.Default);
		m_UseItems.Add(icon);
		StartCoroutine(_RiseUseItem(icon, sprite));
		return icon;
	}

	private IEnumerator _RiseUseItem(GameObject icon, exSprite sprite)
	{
		Vector3 start = icon.transform.localPosition;
		float time = 0f;
		while (time < USE_ITEM_TIME && icon != null)
		{
			float rate = time / USE_ITEM_TIME;
			icon.transform.localPosition = start + Vector3.up * (USE_ITEM_RISE * rate);
			Color color = sprite.color;
			color.a = 1f - rate;
			sprite.color = color;
			time += Time.deltaTime;
			yield return null;
		}
		if (icon != null)
		{
			m_UseItems.Remove(icon);
			Destroy(icon);
		}
	}
}
