using UnityEngine;

/// <summary>
/// A cat's speech balloon: while one is shown, m_SpeechingFlag is up and panels hold back.
/// </summary>
public class SpeechManager : MonoBehaviour
{
	public static bool m_SpeechingFlag = false;

	private void OnEnable()
	{
		m_SpeechingFlag = true;
	}

	private void OnDisable()
	{
		m_SpeechingFlag = false;
	}
}
