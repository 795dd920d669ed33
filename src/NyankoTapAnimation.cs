/*
 * On tap, plays a random clip from animes on targetAnimation. It skips when the animation is
 * already playing or no clips are set, and can pick any index.
 */
using UnityEngine;

public class NyankoTapAnimation : MonoBehaviour {

	[SerializeField]
	private Animation targetAnimation;

	[SerializeField]
	private AnimationClip[] animes;

	private void OnTap() {

		if (this.targetAnimation.isPlaying || this.animes.Length == 0) {
			return;
		}

		var clip = this.animes[Random.Range(0, this.animes.Length)];

		this.targetAnimation.Play(clip.name);
	}
}
