/*
 * Tints the fish sprite with one of six colours picked at random on Start. StartRipple and
 * EndRipple each activate their ripple object.
 */
using UnityEngine;

public class FishAnimationAssistant : MonoBehaviour {

	public GameObject m_StartRipple;
	public GameObject m_EndRipple;
	
	Color[] m_FishColorList = new Color[] {
		new Color(1.0f, 0.298f, 0.349f, 1),
		new Color(0, 0.611f, 1.0f, 1),
		new Color(0.808f, 0.565f, 0.961f, 1),
		new Color(1.0f, 0.537f, 0.745f, 1),
		new Color(1.0f, 0.816f, 0.086f, 1),
		new Color(1.0f, 0.184f, 0.078f, 1)
	};

	void Start () {
		// Random.Range with int bounds excludes the maximum, so the index runs from 0 to 5.
		GetComponent<exSprite>().color = m_FishColorList[Random.Range(0,m_FishColorList.Length)];
	}
	
	void StartRipple() {
		m_StartRipple.SetActive(true);
	}

	void EndRipple()  {
		m_EndRipple.SetActive(true);
	}
}
