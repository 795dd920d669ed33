/*
 * Drives the hands of one or more clocks from the system time and plays a time signal on the hour.
 * Update calls _UpdateClock every fifth frame. _UpdateClock reads DateTime.Now and turns it into
 * hour and minute angles. It then rotates each clock's hands about local Z and rescales them by
 * how far the time is from a peak point. When the minute rolls from 59 to 0, tracked through
 * beforeMinute, a coroutine plays the signal sound once per hour on the 12-hour dial.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class FlowerClock : DecopartsManager
{
	[Serializable]
	private class Clock{
		public exSprite minuteHand;
		public exSprite hourHand;
	}

	[SerializeField] private SoundManager.SE timeSignalSE;
	[SerializeField] private float timeSignalInterval;
	[SerializeField] private Clock[] clocks;

	[SerializeField] private float m_MaxScale;
	[SerializeField] private float m_MinScale;

	private Quaternion eyeRotateLeft;
	private Quaternion eyeRotateRight;
	/// <summary>
	/// Last minute seen by _UpdateClock; starting at -1 keeps the first call from counting as a
	/// 59-to-0 rollover.
	/// </summary>
	private int beforeMinute=-1;

	void Start(){
		// Both tilts are the same 30 degree X rotation, so the left flag passed to
		// _CalculateHandRotate does not change the result.
		eyeRotateLeft = (Quaternion.Euler(30, 0,0) * Quaternion.Euler(0, 0, 0));
		eyeRotateRight = (Quaternion.Euler(30, 0,0) * Quaternion.Euler(0, 0, 0));
	}

	private Quaternion _CalculateHandRotate(float angle,bool left){
		// The Z spin is the right-hand factor, so it is applied first and the stored tilt after
		// it.
		return (left?eyeRotateLeft:eyeRotateRight) * Quaternion.AngleAxis(angle,new Vector3(0,0,1));
	}

	private void _UpdateClockAngle(float hAngle,float mAngle,Clock clock){
		bool left = true;
		clock.hourHand.transform.localPosition = Vector3.zero;
		clock.hourHand.transform.localRotation = _CalculateHandRotate(-hAngle,left);
		clock.minuteHand.transform.localPosition = Vector3.zero;
		clock.minuteHand.transform.localRotation =_CalculateHandRotate(-mAngle,left) ;
	}

	private void _UpdateClockScale(int hour,int minute,Clock clock){

		// way counts minutes since midnight. The hour hand is smallest at 00:00, largest at 06:00
		// and shrinks again towards 12:00. After 12:00 len exceeds 1 and Mathf.Lerp clamps it, so
		// the hand stays at m_MinScale. Example: 03:00 gives way 180 and len 0.5, a scale halfway
		// between the two.
		int way = hour*60+minute;
		if(way == 0){
			clock.hourHand.scale = new Vector2(m_MinScale,m_MinScale);
		}else if(way == 360){
			clock.hourHand.scale = new Vector2(m_MaxScale,m_MaxScale);
		}else if(way < 360){
			float len = (360-way)/360f;
			float scale = Mathf.Lerp(m_MaxScale,m_MinScale,len);
			clock.hourHand.scale = new Vector2(scale,scale);
		}else{
			float len = (way-360)/360f;
			float scale = Mathf.Lerp(m_MaxScale,m_MinScale,len);
			clock.hourHand.scale = new Vector2(scale,scale);
		}


		// The minute hand repeats this every hour: smallest at :00, largest at :30. For example,
		// :15 gives len 0.5.
		if(minute == 0){
			clock.minuteHand.scale = new Vector2(m_MinScale,m_MinScale);
		}else if(minute == 30){
			clock.minuteHand.scale = new Vector2(m_MaxScale,m_MaxScale);
		}else if(minute < 30){
			float len = (30-minute)/30f;
			float scale = Mathf.Lerp(m_MaxScale,m_MinScale,len);
			clock.minuteHand.scale = new Vector2(scale,scale);
		}else{
			float len = (minute-30)/30f;
			float scale = Mathf.Lerp(m_MaxScale,m_MinScale,len);
			clock.minuteHand.scale = new Vector2(scale,scale);
		}

	}

	private IEnumerator _PlaySE(int count){
		// hour%12 is 0 at midnight and noon, so those hours chime 12 times.
		if(count == 0){
			count = 12;
		}
		for(int i=0;i<count;i++){
			EL_Singleton<SoundManager>.GetInstance().Play(timeSignalSE, 0.8f, Time.frameCount);
			yield return new WaitForSeconds(timeSignalInterval);
		}
	}

	private void _UpdateClock(){
		DateTimeOffset date = DateTime.Now;
		int hour = date.Hour;
		int minute = date.Minute;
		int second = date.Second;
		// Half a degree per minute since midnight. Integer division drops the half, so 03:15 gives
		// 195/2 = 97 degrees rather than 97.5.
		float hourAngle = (hour*60+minute)/2;
		// 6 degrees per minute plus 0.1 degree per second, so 10:15:30 gives 90 + 3 = 93 degrees.
		float minuteAngle = minute*6+second/10f;

		// Updates run only every fifth frame, so the rollover is caught as long as one call lands
		// in minute 59 and the next one in minute 0.
		if(beforeMinute == 59 && minute == 0){
			StartCoroutine(_PlaySE(hour%12));
		}
		beforeMinute = minute;

		foreach(Clock clock in clocks){
			_UpdateClockAngle(hourAngle,minuteAngle,clock);
			_UpdateClockScale(hour,minute,clock);
		}
	}
	
	protected override void Update ()
	{
		base.Update ();
		if(Time.frameCount%5==0){
			_UpdateClock();
		}
	}
}
