/*
 * Each tap toggles between playing the pouring animation with its sound and playing the reset
 * animation, and Update forces the reset every frame while the object is not fixed.
 */
using UnityEngine;

public class WeddingGlassTower : DecopartsManager
{
	[SerializeField]
	private Animation m_Animation;

	private bool m_IsPouring;

	public override void TapAction()
	{
		if (m_IsPouring)
		{
			m_IsPouring = false;
			m_Animation.Stop();
			m_Animation.Play("GlassTowerReset");
		}
		else
		{
			m_IsPouring = true;
			m_Animation.Play("GlassTower");
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.WEDDINGGLASSTOWER);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (!objManager.IsFixed())
		{
			m_IsPouring = false;
			m_Animation.Stop();
			m_Animation.Play("GlassTowerReset");
		}
	}
}
