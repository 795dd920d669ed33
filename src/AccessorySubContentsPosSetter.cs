/*
 * Each frame, this checks whether the color variation locator is active. When that changes, it
 * rearranges the text rows and color swatches once. The flag records which layout was last
 * applied, so positions are set only on a change.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccessorySubContentsPosSetter : MonoBehaviour
{
	/// <summary>
	/// The row list, column list, text list and swatch list must each hold at least three entries,
	/// because the indices 0 to 2 are used directly.
	/// </summary>
	[SerializeField] private List<Vector3>	ROW_POSITION;
	[SerializeField] private List<Vector3>	COL_POSITION;
	[SerializeField] private List<TextMeshHelper>	m_TextContents;
	[SerializeField] private GameObject				m_ColorVariationLocater;
	[SerializeField] private List<exSprite>			m_ColorVariations;
	
	/// <summary>
	/// This starts false, so a locator that is active on the first frame gets the active layout.
	/// </summary>
	private bool m_IsColorVariationLocaterActived;
	
	void Update()
	{
		if(m_ColorVariationLocater.activeSelf == true && m_IsColorVariationLocaterActived == false)
		{
			// When the locator appears, it takes row slot 0 and the first two texts move down one
			// slot. The third text is hidden to make room.
			m_ColorVariationLocater.transform.localPosition = ROW_POSITION[0];
			m_TextContents[0].transform.localPosition = ROW_POSITION[1];
			m_TextContents[1].transform.localPosition = ROW_POSITION[2];
			m_TextContents[2].gameObject.SetActive(false);
			m_ColorVariations[0].transform.localPosition = COL_POSITION[0];
			m_ColorVariations[1].transform.localPosition = COL_POSITION[1];
			m_ColorVariations[2].transform.localPosition = COL_POSITION[2];
			m_IsColorVariationLocaterActived = true;
		}
		
		if(m_ColorVariationLocater.activeSelf == false && m_IsColorVariationLocaterActived == true)
		{
			// When the locator is hidden, the three texts go back to slots 0 to 2 and the third is
			// shown again. The swatch positions are the same in both layouts.
			m_TextContents[0].transform.localPosition = ROW_POSITION[0];
			m_TextContents[1].transform.localPosition = ROW_POSITION[1];
			m_TextContents[2].transform.localPosition = ROW_POSITION[2];
			m_TextContents[2].gameObject.SetActive(true);
			m_ColorVariations[0].transform.localPosition = COL_POSITION[0];
			m_ColorVariations[1].transform.localPosition = COL_POSITION[1];
			m_ColorVariations[2].transform.localPosition = COL_POSITION[2];
			m_IsColorVariationLocaterActived = false;
		}
	}
}
