/*
 * Makes a sprite twinkle. Each frame, its alpha ramps linearly from 0 to 1 and back over freq
 * seconds, times the shared ColorA.
 */
using UnityEngine;

public class Hoshi : MonoBehaviour {
	[SerializeField]
	public exSprite sprite;
	private float freq;
	private float time;

	public static float ColorA = 1f;

	public void SetParam(float freq_, float scale_)
	{
		this.freq = freq_;
		var sprite_ = this.GetComponent<exSprite>();
		sprite_.scale = (Vector3.one * scale_);
		time = Random.Range(0f, freq_);
	}

	void Update() 
	{
		// SetParam must run first: while freq is still 0, the float modulo yields NaN. Example:
		// with freq 2 and time 1.5, t is 0.75, so a is 0.5.
		time = (time + Time.deltaTime) % freq;
		float t = time / freq;
		float a = t < 0.5f ? t + t : 2f - t - t;
		var color = sprite.color;
		color.a = a * ColorA;
		sprite.color = color;
	}
}
