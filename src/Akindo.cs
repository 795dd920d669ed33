/*
 * Plays each part's tap clip, named by its default clip name plus m_TapActionName, and once the
 * check target's tap clip stops, plays every part's default clip again; a button release starts
 * this with a cat voice.
 */
using UnityEngine;

public class Akindo : MonoBehaviour
{
	public Animation[] m_AnimationParts;

	public Animation m_TapFinishCheckTarget;

	public string m_TapActionName = "Tap";

	private bool m_TapActionFlag;

	private void Update()
	{
		if (m_TapActionFlag && !m_TapFinishCheckTarget.IsPlaying(m_TapFinishCheckTarget.clip.name + m_TapActionName))
		{
			// Cleared first so the default clips restart only once per tap.
			m_TapActionFlag = false;
			for (int i = 0; i < m_AnimationParts.Length; i++)
			{
				m_AnimationParts[i].Play(m_AnimationParts[i].clip.name);
			}
		}
	}

	public void TapAction()
	{
		m_TapActionFlag = true;
		for (int i = 0; i < m_AnimationParts.Length; i++)
		{
			m_AnimationParts[i].Play(m_AnimationParts[i].clip.name + m_TapActionName);
		}
	}

	public void ButtonReleased(ButtonManager iButton)
	{
		TapAction();
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CatVoice1, -1);
	}
}
