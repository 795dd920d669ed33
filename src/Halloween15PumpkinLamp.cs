/*
 * Shows the current local time on each pumpkin clock and toggles an eye on tap. Update recomputes
 * the hand angles every fifth frame from DateTime.Now. When the sampled minute goes from 59 to 0,
 * a chime plays once per hour. Each hand gets a fixed tilt, left or right depending on which side
 * of its parent it sits, and is then rotated about z.
 */
using System;
using System.Collections;
using UnityEngine;

public class Halloween15PumpkinLamp : DecopartsManager
{
	[Serializable]
	private class PumpkinLamp
	{
		public exSprite minuteHand;
		public exSprite hourHand;
	}

	[SerializeField]
	private SoundManager.SE timeSignalSE;

	[SerializeField]
	private float timeSignalInterval;

	[SerializeField]
	private Animation[] tapAnimations;

	[SerializeField]
	private PumpkinLamp[] clocks;

	[SerializeField]
	private GameObject eye;

	private Quaternion eyeRotateLeft;

	private Quaternion eyeRotateRight;

	private bool isToush;

	private int beforeMinute = -1;

	private void Start()
	{
		isToush = false;
		eyeRotateLeft = Quaternion.Euler(30f, 0f, 0f) * Quaternion.Euler(0f, -45f, 0f);
		eyeRotateRight = Quaternion.Euler(30f, 0f, 0f) * Quaternion.Euler(0f, 45f, 0f);
	}

	public override void TapAction()
	{
		base.TapAction();
		// Flips isToush and shows the eye when the new value is true.
		eye.SetActive(isToush = !isToush);
	}

	private Quaternion _CalculateHandRotate(float angle, bool left)
	{
		return ((!left) ? eyeRotateRight : eyeRotateLeft) * Quaternion.AngleAxis(angle, new Vector3(0f, 0f, 1f));
	}

	private void _UpdateClock(float hAngle, float mAngle, PumpkinLamp clock)
	{
		bool isLeft = clock.hourHand.transform.parent.localPosition.x < 0f;
		clock.hourHand.transform.localPosition = Vector3.zero;
		clock.hourHand.transform.localRotation = _CalculateHandRotate(0f - hAngle, isLeft);
		clock.minuteHand.transform.localPosition = Vector3.zero;
		clock.minuteHand.transform.localRotation = _CalculateHandRotate(0f - mAngle, isLeft);
	}

	private IEnumerator _PlaySE(int count)
	{
		int i = 0;
		if (count == 0)
		{
			// hour % 12 is 0 at noon and midnight, so those hours chime 12 times.
			count = 12;
		}
		for (; i < count; i++)
		{
			EL_Singleton<SoundManager>.GetInstance().Play(timeSignalSE, 0.8f, Time.frameCount);
			yield return new WaitForSeconds(timeSignalInterval);
		}
	}

	private void _UpdateClock()
	{
		DateTimeOffset now = DateTime.Now;
		int hour = now.Hour;
		int minute = now.Minute;
		int second = now.Second;
		// Integer division gives whole degrees, so 15:31 gives 931/2 = 465.
		float hAngle = (hour * 60 + minute) / 2;
		// Six degrees per minute plus 0.1 per second, so 30:20 gives 182.
		float mAngle = (float)(minute * 6) + (float)second / 10f;
		// beforeMinute starts at -1, so the first sample never chimes.
		if (beforeMinute == 59 && minute == 0)
		{
			StartCoroutine(_PlaySE(hour % 12));
		}
		beforeMinute = minute;
		foreach (PumpkinLamp clock in clocks)
		{
			_UpdateClock(hAngle, mAngle, clock);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (Time.frameCount % 5 == 0)
		{
			_UpdateClock();
		}
	}
}
