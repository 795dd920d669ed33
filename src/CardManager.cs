using System.Collections;
using UnityEngine;

/// <summary>
/// A card of the memory game: its back shows until it is opened, then its face shows the item
/// of its kind (two cards of a kind make a pair). Cards turn over with a flip and a matched card
/// shrinks away.
/// </summary>
public class CardManager : MonoBehaviour
{
	public ItemList m_ItemKind = ItemList.NONE;

	[SerializeField]
	private GameObject m_Front;

	[SerializeField]
	private GameObject m_Back;

	[SerializeField]
	private exSprite m_ItemSprite;

	[SerializeField]
	private float m_TurnTime = 0.3f;

	private Vector3 m_BaseScale;

	private void Awake()
	{
		m_BaseScale = transform.localScale;
	}

	private void Start()
	{
		if (m_ItemSprite != null && m_ItemKind != ItemList.NONE)
		{
			SpriteUtility.SetItemSprite(m_ItemSprite, m_ItemKind);
		}
		_ShowFace(false);
	}

	public void CardOpen()
	{
		StopAllCoroutines();
		StartCoroutine(_Turn(true));
	}

	public void CardClose()
	{
		StopAllCoroutines();
		StartCoroutine(_Turn(false));
	}

	/// <summary>The card has found its pair: it shrinks away and is gone.</summary>
	public void CardDestroy()
	{
		StopAllCoroutines();
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", Vector3.zero,
			"time", m_TurnTime,
			"oncomplete", "_DestroyThis",
			"oncompletetarget", gameObject));
	}

	private void _DestroyThis()
	{
		Destroy(gameObject);
	}

	// Narrows the card to nothing, shows the other side, and widens it again.
	private IEnumerator _Turn(bool face)
	{
		float half = m_TurnTime * 0.5f;
		for (float t = 0.0f; t < half; t += Time.deltaTime)
		{
			_SetWidth(1.0f - t / half);
			yield return null;
		}
		_ShowFace(face);
		for (float t = 0.0f; t < half; t += Time.deltaTime)
		{
			_SetWidth(t / half);
			yield return null;
		}
		_SetWidth(1.0f);
	}

	private void _SetWidth(float rate)
	{
		transform.localScale = new Vector3(m_BaseScale.x * rate, m_BaseScale.y, m_BaseScale.z);
	}

	private void _ShowFace(bool face)
	{
		if (m_Front != null)
		{
			m_Front.SetActive(face);
		}
		if (m_Back != null)
		{
			m_Back.SetActive(!face);
		}
	}
}
