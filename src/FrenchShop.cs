/*
 * A building decoration that characters enter or ride, with its doors, lights, windows and smoke
 * switched on request. IsUsable gives a character a free entry point within range, and the index
 * picks the action: index 0 enters right, index 1 enters left and indices 2 to 4 ride. Each param
 * gets a clone of the serialized settings with its point lists passed through TransformPointList.
 * m_UseMask holds taken points and m_EnteringCount the active claims. Finish releases a point and
 * lets lights and smoke go off once the count is zero. A static list holds every live instance so
 * GetRandomDecoHouse can pick one that is fixed and not full.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class FrenchShop : DecopartsManager {
	[Serializable]
	public class EnteringAndToRight : ICloneable 
	{
		public List<Vector3> toDoorPoints;
		public List<Vector3> thresholdPoints;
		public List<Vector3> toStayPoints;
		public int minActionCount = 3;
		public int maxActionCount = 5;

		/// <summary>
		/// Clone is shallow: the copy shares its List objects with the serialized settings until
		/// IsUsable assigns the lists returned by TransformPointList.
		/// </summary>
		public object Clone() 
		{
			return this.MemberwiseClone();
		}
	}

	[Serializable]
	public class EnteringAndToLeft : ICloneable 
	{
		public List<Vector3> toDoorPoints;
		public List<Vector3> thresholdPoints;
		public List<Vector3> toStayPoints;
		public int minActionCount = 3;
		public int maxActionCount = 5;
		
		public object Clone() 
		{
			return this.MemberwiseClone();
		}
	}


	[Serializable]
	public class Riding : ICloneable
	{
		public List<Vector3> landingPoints;
		public List<Vector3> runPoints;
		public int minActionCount = 2;
		public int maxActionCount = 5;
		
		public object Clone() 
		{
			return this.MemberwiseClone();
		}
	}

	public enum ActionType
	{
		ENTERING_RIGHT,
		ENTERING_LEFT,
		RIDE_RIGHT,		// 右にくる
		RIDE_LEFT,
	};
	
	/// <summary>
	/// Only the settings object that matches actionType is filled; the other two stay null.
	/// </summary>
	public class RoutineParam{
		public int index;
		public int useMask;
		public Vector3 entryPoint;
		public ActionType actionType;
		public EnteringAndToRight enteringRightParams;
		public EnteringAndToLeft enteringLeftParams;
		public Riding ridingParams;
	}

	[SerializeField] private List<Vector3> m_EntryPoints;
	[SerializeField] private EnteringAndToRight m_EnteringAndToRightParam;
	[SerializeField] private EnteringAndToLeft m_EnteringAndToLeftParam;
	[SerializeField] private Riding m_RidingParam;

	[SerializeField] private List<GameObject> m_CloseDoorObjects;
	[SerializeField] private List<GameObject> m_OpenDoorObjects;
	[SerializeField] private List<GameObject> m_LightOnObjects;
	[SerializeField] private List<GameObject> m_LightOffObjects;
	[SerializeField] private List<ParticleEmitter> m_SmokeParticles;
	[SerializeField] private List<GameObject> m_CloseWindowObjects;
	[SerializeField] private List<GameObject> m_OpenWindowObjects;

	[SerializeField] float m_ExitRoomInterval = 1f;

	/// <summary>
	/// Counts OpenDoor calls not yet matched by CloseDoor.
	/// </summary>
	private int m_OpenDoorRequestCount = 0;
	private int m_EnteringCount = 0; // 現在部屋の中にいる人数
	/// <summary>
	/// Positive while any lock request is outstanding, which blocks the tap and idle animations.
	/// </summary>
	private int m_LockRequestCount = 0;

	/// <summary>
	/// Time.time of the last exit granted by CanExitRoom.
	/// </summary>
	private float m_LastExitTime = 0f;

	static int MAX_ENTERING_RIGHT_COUNT = 1;
	static int MAX_ENTERING_LEFT_COUNT = 1;
	static int MAX_RIDING_COUNT = 3;
	/// <summary>
	/// Five slots in total: one enter-right, one enter-left and three riding. IsUsable reads
	/// m_EntryPoints at each of these indices, so the list needs at least this many elements.
	/// </summary>
	static int MAX_ACTION_COUNT = MAX_ENTERING_RIGHT_COUNT+MAX_ENTERING_LEFT_COUNT+MAX_RIDING_COUNT;
	private int m_UseMask;

	/// <summary>
	/// Shared by all instances; Awake adds to it and OnDestroy removes from it.
	/// </summary>
	static List<FrenchShop> decoHouses = new List<FrenchShop>();
	
	
	public override Vector3[] GetEntryPoints ()
	{
		return RevisionTurn (m_EntryPoints.ToArray());
	}
	
	public override bool IsBusy ()
	{
		return m_UseMask != 0;
	}
	
	public override bool IsAllBusy ()
	{
		// Example: 5 entry points give mask 31; bits above the list count are ignored.
		var bit = (1 << m_EntryPoints.Count) - 1;
		return (m_UseMask & bit) == bit;
	}
	
	public override bool IsBusyByEntryPoint (int entryPointIndex)
	{
		return (m_UseMask & (1<<entryPointIndex)) != 0;
	}
	
	public override bool IsPlayingAnimation ()
	{
		// 誰かが入場中にさらに入場する場合に使うことをあるかもしれないメソッド
		
		return IsAllBusy ();
	}

	public void Finish(int useMask){
		m_UseMask &= ~useMask;
		// Decremented before SetLight and SetSmog so the last release can switch them off.
		--m_EnteringCount;

		SetLight(false);
		SetSmog(false);
	}

	protected override void Awake(){
		base.Awake();
		m_UseMask = 0;
		m_EnteringCount = 0;
		decoHouses.Add(this);
	}

	void OnDestroy(){
		decoHouses.Remove(this);
	}

	// 空いているデコハウスを取得(なかったらnull)
	public static FrenchShop GetRandomDecoHouse()
	{
		if(decoHouses.Count == 0) return null;
		
		// Destroyed entries compare equal to null under Unity's overloaded ==, so they are dropped
		// along with houses whose objManager is missing or not fixed.
		var houses = decoHouses.Where(house=>house!=null&&house.objManager!=null&&house.objManager.IsFixed() && !house.IsAllBusy()).ToArray();
		if(houses.Length==0) return null;
		
		// The int overload of Random.Range excludes its maximum, so every candidate index can be
		// picked.
		return houses[UnityEngine.Random.Range(0,houses.Length)];
	}

	protected override DecopartsManager.Param IsUsable (Character chara)
	{

		if( this.IsAllBusy() ){
			return null;
		}
		
		// The character's raw offset is compared with the turned entry point.
		var charaPosition = chara.transform.localPosition - this.transform.localPosition;
		for (int i = 0; i < MAX_ACTION_COUNT; i++) {
			if( this.IsBusyByEntryPoint(i) ){
				continue;
			}

			var entryPoint = RevisionTurn(m_EntryPoints[i]);
			var distancePow2 = (entryPoint - charaPosition).sqrMagnitude;
			if (distancePow2 > ENTRY_DISTANCE_LIMIT_SQR)
				continue;
			
			var param = new FrenchShop.RoutineParam();
			param.useMask = 1<<i;
			param.entryPoint = this.TransformPoint(m_EntryPoints[i]);
			// The slot index decides the action: below 1 enters right, below 2 enters left, below
			// 5 rides, with the limits taken from the MAX constants.
			if(i < MAX_ENTERING_RIGHT_COUNT){
				param.actionType = ActionType.ENTERING_RIGHT;
				// Cloned so that assigning transformed lists to the copy leaves the fields of the
				// serialized settings as they were.
				param.enteringRightParams = (FrenchShop.EnteringAndToRight)this.m_EnteringAndToRightParam.Clone();
				param.enteringRightParams.toDoorPoints = TransformPointList(param.enteringRightParams.toDoorPoints);
				param.enteringRightParams.thresholdPoints = TransformPointList(param.enteringRightParams.thresholdPoints);
				param.enteringRightParams.toStayPoints = TransformPointList(param.enteringRightParams.toStayPoints);
			}else if(i < (MAX_ENTERING_RIGHT_COUNT + MAX_ENTERING_LEFT_COUNT) ){
				param.actionType = ActionType.ENTERING_LEFT;
				param.enteringLeftParams = (FrenchShop.EnteringAndToLeft)this.m_EnteringAndToLeftParam.Clone();
				param.enteringLeftParams.toDoorPoints = TransformPointList(param.enteringLeftParams.toDoorPoints);
				param.enteringLeftParams.thresholdPoints = TransformPointList(param.enteringLeftParams.thresholdPoints);
				param.enteringLeftParams.toStayPoints = TransformPointList(param.enteringLeftParams.toStayPoints);
			}else if(i < (MAX_ENTERING_RIGHT_COUNT + MAX_ENTERING_LEFT_COUNT + MAX_RIDING_COUNT)){
				param.actionType = ActionType.RIDE_RIGHT;
				param.ridingParams = (FrenchShop.Riding)this.m_RidingParam.Clone();
				param.ridingParams.landingPoints = TransformPointList(param.ridingParams.landingPoints);
				param.ridingParams.runPoints = TransformPointList(param.ridingParams.runPoints);
			}

			m_UseMask |= param.useMask;
			// Counted for every action type, riding included, and undone once per Finish.
			++m_EnteringCount;
			return CreateParam(CharacterState.Decoparts_FrenchShop,param);
		}
		return null;
	}

	public override bool IsAnimationEnable ()
	{
		return !IsBusy();
	}

	public void RequestLockAnimation(bool isLock){
		// Each true adds one lock and each false removes one; animations stay blocked while the
		// count is positive.
		if( isLock )
			m_LockRequestCount = m_LockRequestCount + 1;
		else
			m_LockRequestCount = m_LockRequestCount - 1;
	}


	public void OpenDoor(){
		m_CloseDoorObjects.ForEach(o=>{o.SetActive(false);});
		m_OpenDoorObjects.ForEach(o=>{o.SetActive(true);});
		// Every call shows the open door, even when it is already open, and adds one request.
		++m_OpenDoorRequestCount;
	}

	public void CloseDoor(){
		--m_OpenDoorRequestCount;
		
		// Only the call that brings the count to exactly zero swaps the door objects back.
		if (m_OpenDoorRequestCount == 0) {
			m_CloseDoorObjects.ForEach(o=>{o.SetActive(true);});
			m_OpenDoorObjects.ForEach(o=>{o.SetActive(false);});
		}
	}

	public void ResetDoor(){
		// Clears all open requests and forces lights and smoke off regardless of m_EnteringCount.
		m_OpenDoorRequestCount = 0;
		m_CloseDoorObjects.ForEach(o=>{o.SetActive(true);});
		m_OpenDoorObjects.ForEach(o=>{o.SetActive(false);});
		SetLightForce(false);
		SetSmogForce(false);
	}

	public void OpenWindow(){
		m_CloseWindowObjects.ForEach(o=>{o.SetActive(false);});
		m_OpenWindowObjects.ForEach(o=>{o.SetActive(true);});
	}
	
	public void CloseWindow(){
		m_CloseWindowObjects.ForEach(o=>{o.SetActive(true);});
		m_OpenWindowObjects.ForEach(o=>{o.SetActive(false);});
	}

	public void SetLight(bool isEnable){
		if (isEnable) {
			m_LightOnObjects.ForEach(o=>{o.SetActive(true);});
			m_LightOffObjects.ForEach(o=>{o.SetActive(false);});
		}else if(!isEnable && m_EnteringCount == 0){
			m_LightOnObjects.ForEach(o=>{o.SetActive(false);});
			m_LightOffObjects.ForEach(o=>{o.SetActive(true);});
		}
	}

	private void SetLightForce(bool isEnable){
		m_LightOnObjects.ForEach(o=>{o.SetActive(isEnable);});
		m_LightOffObjects.ForEach(o=>{o.SetActive(!isEnable);});
	}

	public void SetSmog(bool isEnable){
		// Same rule as SetLight: emission stops only when m_EnteringCount is zero.
		m_SmokeParticles.ForEach(smoke=>{
			if (isEnable) {
				smoke.emit = true;
			}else if(!isEnable && m_EnteringCount == 0){
				smoke.emit = false;
			}
		});
	}

	private void SetSmogForce(bool isEnable){
		m_SmokeParticles.ForEach(smoke=>{
			smoke.emit = isEnable;
		});
	}

	public bool CanExitRoom(){
		// Grants at most one exit per m_ExitRoomInterval seconds. With an interval of 1, calls at
		// 10.0 and 10.5 seconds return true and then false.
		if (Time.time - m_LastExitTime > m_ExitRoomInterval) {
			m_LastExitTime = Time.time;
			return true;
		}
		return false;
	}

	public void PlayTapAnimation() {
		if (IsAnimating() || IsLockingAnimation()) return;//行動中は引っ込む

		// Both clips are started if present. Animation.Play with no mode stops other clips on the
		// same layer, so the second clip replaces the first.
		if (GetComponent<Animation>().GetClip("DecopartsTap") != null) {
			GetComponent<Animation>().Play("DecopartsTap");
		}
		if (GetComponent<Animation>().GetClip("DecopartsTap2") != null) {
			GetComponent<Animation>().Play("DecopartsTap2");
		}
	}

	public void PlayAnimation()
	{
		if( IsAnimating() || IsLockingAnimation()) return;//行動中は引っ込む
		// The int Random.Range excludes its maximum, so with N clips id runs from 0 to N-2. The
		// clips must be named DecoHouse followed by a number.
		int id = UnityEngine.Random.Range(0,GetComponent<Animation>().GetClipCount()-1);
		GetComponent<Animation>().Play("DecoHouse"+id);
	}
	
	public bool IsAnimating(){
		return GetComponent<Animation>().isPlaying;
	}

	bool IsLockingAnimation(){
		return m_LockRequestCount > 0;
	}

}
