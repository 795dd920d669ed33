/*
 * Drives a school building decoration. It admits characters along per-index routes, shows doors
 * and windows opening while characters use them, and keeps analog clocks in step with the device's
 * local time, chiming on the hour. Occupancy is tracked both as a count against attracts and as a
 * per-index flag list, and simultaneousUse decides whether one visitor blocks all others. Door and
 * window sprites are reference-counted through Open and Close calls, and Update redraws the clocks
 * every fifth frame, which also detects the hour change for the chime.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class School : DecopartsManager {
	
	public class RoutineParam {
		public int pointIndex;
		public Vector3 entryPoint;
		public Vector3[] inPoints;
		public Vector3 actionWaitPoint;
		public Vector3 actionPoint;
		public Vector3[] outPoints;
		public Vector3 exitPoint;

		public CharaAnime anime;
		public float minActionTime;
		public float maxActionTime;
	}
	
	[Serializable]
	private class CharacterRoutes { // 手書きの座標を記憶しておく
		public Vector3[] route;
	}
	
	[Serializable]
	private class Clock {
		public exSprite minuteHand;
		public exSprite hourHand;
	}
	
	[SerializeField] private CharacterState changeState = CharacterState.Decoparts_School;
	
	[SerializeField] private bool	simultaneousUse;

	[SerializeField] private Vector3[] entryPoint;
	[SerializeField] private Vector3[] inPoints;
	[SerializeField] private Vector3[] outPoints;
	[SerializeField] private Vector3[] actionWaitPoint;
	[SerializeField] private Vector3[] actionPoint;
	[SerializeField] private Vector3[] exitPoint;
	[SerializeField] private CharaAnime[] charaAnime;

	[SerializeField] private float minActionTime; // 最少行動時間
	[SerializeField] private float maxActionTime; // 最大行動時間

	[SerializeField] private GameObject door_close;	//ドア画像（閉）
	[SerializeField] private GameObject door_open;	//ドア画像（開）
	[SerializeField] private GameObject window_close;	//窓（閉）
	[SerializeField] private GameObject window_open;	//窓（開）

	[SerializeField] private Clock[] clocks; // 時計の針の管理
	[SerializeField] private SoundManager.SE timeSignalSE; // 時報音
	[SerializeField] private float timeSignalInterval; // チャイムの間隔

	/// <summary>
	/// Starts at -1 so the first clock sample can never look like a 59 to 0 rollover and chime.
	/// </summary>
	private int beforeMinute = -1;	// 前の時間の「分」
	private int enteringCount;		// 入った数
	private int openingDoorCount;	// ドア開けてる数
	private int actionCount;		// 開閉作業数
	private Quaternion eyeRotateLeft;
	private Quaternion eyeRotateRight;

	private List<bool> isEntry = new List<bool>(); // 使用中かどうか

	//------------------------------------------------------------------------------
	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoint);
	}
	
	//------------------------------------------------------------------------------
	public override bool IsBusy()
	{
		// In shared mode, being busy means every slot is taken; otherwise any single visitor makes
		// it busy.
		if(simultaneousUse){
			return IsAllBusy();
		}else{
			return enteringCount > 0;
		}	
	}



	//------------------------------------------------------------------------------
	public override bool IsAllBusy()
	{
		return enteringCount >= attracts;
	}

	//------------------------------------------------------------------------------
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		if(simultaneousUse){
			return isEntry[entryPointIndex];
		}else{
			return IsBusy();
		}
	}
	
	//------------------------------------------------------------------------------
	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}
	
	//------------------------------------------------------------------------------
	public void Finish(int index)
	{
		enteringCount--;
		// Clamped so an extra Finish call cannot drive the count below zero.
		if(enteringCount < 0) {
			enteringCount = 0;
		}
		
		isEntry[index] = false;
	}
	
	//------------------------------------------------------------------------------
	public void Finish()
	{
		// Full reset: clears all slots and both open counters. The Close calls below then drop the
		// counters to -1, clamp them back to 0 and show the closed sprites.
		enteringCount = 0;
		for(int i = 0; i < attracts; i++) {
			isEntry[i] = false;
		}
		openingDoorCount = 0;
		actionCount = 0;
		CloseDoor();
		CloseWindow();
	}
	
	//------------------------------------------------------------------------------
	override protected void Awake()
	{
		base.Awake();
		
		enteringCount = 0;
		// isEntry gets attracts entries, and IsUsable reads every per-index array up to attracts,
		// so each needs at least that many elements.
		for(int i = 0; i < attracts; i++) {
			isEntry.Add(false);
		}
		
		CloseDoor();
		CloseWindow();
	}
	
	//------------------------------------------------------------------------------
	public bool IsAnimating() {
		return GetComponent<Animation>().isPlaying;
	}
	
	//------------------------------------------------------------------------------
	override protected DecopartsManager.Param IsUsable(Character chara)
	{
		//暇じゃない時「同時进行OFFで（!）　==＝OR＞入った数（entryCount）が０じゃない時」
		if (!simultaneousUse && IsBusy()){
			return null;
		}
		
		Vector3 err = chara.transform.localPosition - transform.localPosition;
		
		//空いてる方
		for (int i = 0; i < attracts; ++i) {
			if(isEntry[i]) continue;
			Vector3 entryPoint = GetEntryPoints()[i];
			Vector3 awp = RevisionTurn(actionWaitPoint[i]);
			Vector3 ap = RevisionTurn(actionPoint[i]);
			Vector3 ep = RevisionTurn(exitPoint[i]);
			if ((entryPoint - err).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;
			enteringCount++;
			isEntry[i] = true;

			//作って吐き出す
			RoutineParam param = new RoutineParam();
			param.pointIndex = i;
			param.entryPoint = entryPoint;
			
			// inPoints and outPoints are whole shared paths rather than one point per index, so
			// every route walks the same in and out points.
			param.inPoints = RevisionTurn(inPoints);
			
			param.actionWaitPoint = awp;
			param.actionPoint = ap;
			
			param.outPoints = RevisionTurn(outPoints);
			
			param.exitPoint = ep;
			
			// One animation is picked at random per visit. A null or empty array falls back to
			// Wait.
			param.anime = (charaAnime != null && charaAnime.Length > 0) ? charaAnime[UnityEngine.Random.Range(0, charaAnime.Length)] : CharaAnime.Wait;
			param.minActionTime = minActionTime;
			param.maxActionTime = maxActionTime;

			return CreateParam(changeState, param);
		}
		return null;
	}

	//ここから、窓周り処理
	public void OpenDoor(){
		// Each open adds one, and the closed sprite returns only once as many closes have
		// followed, so overlapping users keep the door open. For example, two opens and one close
		// leave it open.
		openingDoorCount ++;
		door_close.SetActive(false);
		door_open.SetActive(true);
	}
	
	public void CloseDoor(){
		openingDoorCount --;
		if(openingDoorCount <= 0){
			door_close.SetActive(true);
			door_open.SetActive(false);
			openingDoorCount = 0;
		}
	}
	
	public void OpenWindow(){
		actionCount ++;
		window_close.SetActive(false);
		window_open.SetActive(true);
	}
	
	public void CloseWindow(){
		actionCount --;
		if(actionCount <= 0){
			window_close.SetActive(true);
			window_open.SetActive(false);
			actionCount = 0;
		}
	}

	//ここから、時計周り処理
	private void Start()
	{
		//毎回計算するのではなくしておく
		eyeRotateLeft = Quaternion.Euler(30.0f, 0.0f, 0.0f) * Quaternion.Euler(0.0f, -45.0f, 0.0f);
		// Cached because _CalculateHandRotate uses them on every clock update. Each combines a 30
		// degree tilt about X with a 45 degree turn about Y, negative for the left face.
		eyeRotateRight = Quaternion.Euler(30.0f, 0.0f, 0.0f) * Quaternion.Euler(0.0f, 45.0f, 0.0f);
	}

	/// <summary>
	/// 時針分針の回転角度を指定して、回転変数を計算する
	/// </summary>
	/// <returns>The rotate.</returns>
	/// <param name="angle">分針時針の回転角度</param>
	/// <param name="left">左右（左右で始点から終点までの回転する向きが異なる</param>
	private Quaternion _CalculateHandRotate(float angle, bool left)
	{
		// The hand's own rotation about Z is applied inside the face orientation, so both faces
		// share one angle formula.
		return (left ? eyeRotateLeft : eyeRotateRight) * Quaternion.AngleAxis(angle, new Vector3(0.0f, 0.0f, 1.0f));
	}

	private void _UpdateClock(float hAngle, float mAngle, Clock clock)
	{
		bool left = clock.hourHand.transform.parent.localPosition.x < 0.0f;
		
		//時針
		clock.hourHand.transform.localPosition = Vector3.zero;
		clock.hourHand.transform.localRotation = _CalculateHandRotate(-hAngle, left);
		
		//分針
		clock.minuteHand.transform.localPosition = Vector3.zero;
		clock.minuteHand.transform.localRotation = _CalculateHandRotate(-mAngle, left);
	}
	
	private IEnumerator _PlaySE(int count)
	{
		// Hour 0 maps to 12, so midnight and noon ring twelve times, while 3 o'clock rings three.
		if (count == 0) count = 12;
		
		for (int i = 0;i < count;++i)
		{
			EL_Singleton<SoundManager>.GetInstance().Play(timeSignalSE, 0.8f, Time.frameCount);
			yield return new WaitForSeconds(timeSignalInterval);
		}
	}
	
	private void _UpdateClock()
	{
		DateTime dateTime = DateTime.Now;
		int hour 	= dateTime.Hour;
		int minute 	= dateTime.Minute;
		int second 	= dateTime.Second;
		
		// Half a degree per minute of the day, with integer division before the float. At 15:31
		// this is (900 + 31) / 2 = 465, the same orientation as 105 degrees.
		float hourAngle 	= ((hour * 60) + minute) / 2;
		// Six degrees per minute plus 0.1 per second: 10:20 and 30 seconds gives 120 + 3 = 123
		// degrees.
		float minuteAngle 	= (minute * 6) + (second / 10.0f);
		
		//時報が鳴る時間
		if (beforeMinute == 59 && minute == 0)
		{
			// Fires only when the previous sample was minute 59 and this one is minute 0. hour %
			// 12 gives 13:00 one chime and 0:00 twelve chimes through _PlaySE.
			StartCoroutine(_PlaySE(hour % 12));
		}

		beforeMinute = minute;
		
		foreach (var clock in clocks)
		{
			_UpdateClock(hourAngle, minuteAngle, clock);
		}
	}
	
	protected override void Update()
	{
		base.Update();
		
		//フレームが5で割れる時
		if (Time.frameCount % 5 == 0)
		{
			// Sampling every fifth frame still catches the hour, because beforeMinute holds the
			// last sampled minute rather than the last real one.
			_UpdateClock();
		}
	}
}
