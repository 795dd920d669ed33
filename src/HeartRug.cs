/*
 * Shows and plays the heart animation while every seat of the ExtendedPicnicseat on the same
 * object is taken. It stops and hides the heart once a seat frees up, checking this every frame.
 */
using UnityEngine;

public class HeartRug : MonoBehaviour
{
    [SerializeField]
    private Animation m_HeartAnimation;

    private ObjectManager objManager;
	private ExtendedPicnicseat seat;

	private void Awake() {
		this.objManager = transform.GetComponent<ObjectManager>();
		this.seat = transform.GetComponent<ExtendedPicnicseat>();
	}

	// Update is called once per frame
	private void Update() {
        if (this.seat.IsAllBusy()) {
            // The IsPlaying check keeps Play from restarting the animation on every frame while it
            // runs.
            if (!m_HeartAnimation.IsPlaying("NyankoCupidStatueHeart")) {
                m_HeartAnimation.gameObject.SetActive(true);
                m_HeartAnimation.Play();
            }
        }

        if (!this.seat.IsAllBusy()) {
            // The heart is stopped and hidden only while the named clip is still playing.
            if (m_HeartAnimation.IsPlaying("NyankoCupidStatueHeart")) {
                m_HeartAnimation.Stop();
                m_HeartAnimation.gameObject.SetActive(false);
            }
		}
	}
}
