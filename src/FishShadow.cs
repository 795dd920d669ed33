/*
 * Plays bone-rotation animations for a fish shadow. SetAnime selects a named frame list, and
 * Update advances one frame each frameTime seconds and pushes each new frame's rotations to
 * FishShadowAnimeSprite. The color, head and line-point accessors forward to that sprite, which
 * OnEnable fetches from the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishShadow : MonoBehaviour {

	private FishShadowAnimeSprite sprite = null;

	[System.Serializable]
	public class Frame
	{
		public float[] rotateArray;
	}

	[System.Serializable]
	public class Anime
	{
		[SerializeField]
		public string animeName;

		[SerializeField]
		public List<Frame> frames;
	}
	public enum AnimeType
	{
		stay,
		swim,
	};
	[SerializeField]
	public List<Anime> animes = new List<Anime>();
	[SerializeField]
	public List<Frame> frames;


	[SerializeField]
	private float frameTime = 0.5f;

	private float time = 0;
	private int frameCount = 0;

    private int beforeFrameCount = -1;
    private float[] baseBone = null;
    private float[] bone = null;

	public void SetCenterToHead()
	{
		this.sprite.SetCenterToHead();
	}

	private void OnEnable()
	{
		this.sprite = GetComponent<FishShadowAnimeSprite>();
	}

	public void Setup()
	{
		sprite.Setup();
	}

	public void SetAnime(AnimeType animeType)
	{
		foreach (var anime in animes)
		{
			// Matching is by the enum's name, so anime names must read "stay" or "swim". Resetting
			// beforeFrameCount forces the next Update to push bones even if the frame index is
			// unchanged.
			if( anime.animeName == animeType.ToString() ) {
				frames = anime.frames;
				beforeFrameCount = -1;
			}
		}
	}

	private void Update()
	{
		time += Time.deltaTime;
		if( frames != null && frames.Count > 0 ) {
			// At most one frame advances per Update, even after a long gap.
			if( time >= frameTime ) {
				frameCount = (frameCount + 1) % frames.Count;
				time -= frameTime;
			}

            // The bounds check covers the case where SetAnime swapped in a shorter list while
            // frameCount still holds the old index.
            if (frameCount < frames.Count && beforeFrameCount != frameCount)
            {
                bone = frames[frameCount].rotateArray;
                beforeFrameCount = frameCount;

                sprite.boneRotate = bone;
                sprite.UpdateBone();
            }
		}
	}

	public Color color {
		get {
			return sprite.color;
		}
		set {
			sprite.color = value;
		}
	}

	public Transform HeadTransform {
		get {
			return sprite.HeadTransform;
		}
	}
	public Transform FishingLinePoint {
		get {
			return sprite.FishingLinePoint;
		}
	}
}
