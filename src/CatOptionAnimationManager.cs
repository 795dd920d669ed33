using UnityEngine;

/// <summary>
/// An option sprite laid over a cat picture in the UI: it plays, from the start, its own clip of
/// the same name as the clip the cat plays, so both stay in step.
/// </summary>
public class CatOptionAnimationManager : MonoBehaviour
{
	/// <summary>The cat's animation; the nearest one above this object when not set.</summary>
	[SerializeField] private Animation m_CatAnimation;

	public void SetAnimation()
	{
		var own = GetComponent<Animation>();
		if (own == null)
		{
			return;
		}
		if (m_CatAnimation == null && transform.parent != null)
		{
			m_CatAnimation = transform.parent.GetComponentInParent<Animation>();
		}
		if (m_CatAnimation != null)
		{
			foreach (AnimationState state in m_CatAnimation)
			{
				if (m_CatAnimation.IsPlaying(state.name) && own.GetClip(state.name) != null)
				{
					own.Stop();
					own.Play(state.name);
					return;
				}
			}
		}
		own.Stop();
		own.Play();
	}
}
