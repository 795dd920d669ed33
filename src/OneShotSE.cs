/*
 * Plays the SE clip once through the attached AudioSource and times it with frame deltas. When the
 * clip's length has passed, it replays if the AudioSource loops; otherwise it destroys its game
 * object, which runs the registered completion callback once.
 */
using UnityEngine;

public class OneShotSE : MonoBehaviour
{
	public AudioClip	SE;
	private float		mLength;
	private float		mSeconds;

	public delegate void OnCompleteDelegate();
	OnCompleteDelegate onCompleteDelegate = null;

	// Use this for initialization
	void Start()
	{
		mLength = SE.length;
		mSeconds = 0;
		GetComponent<AudioSource>().PlayOneShot(SE);
	}
	
	// Update is called once per frame
	void Update()
	{
		if(mSeconds >= mLength) {
			if(GetComponent<AudioSource>().loop) {
				LoopRestart();
			} else {
				Destroy(gameObject);
			}
		}
		mSeconds += Time.deltaTime;
	}

	void LoopRestart() {
		mSeconds = 0;
		GetComponent<AudioSource>().PlayOneShot(SE);
	}

	void OnDestroy()
	{
		if (onCompleteDelegate != null)
		{
			onCompleteDelegate();
			onCompleteDelegate = null;
		}
	}

	public void SetCompleteDelegate(OnCompleteDelegate _handle)
	{
		onCompleteDelegate = _handle;
	}
}
