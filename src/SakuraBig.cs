/*
 * Manages a decoration with one independent route per slot. It hands a nearby character the first
 * free route whose turned entry point lies within the entry distance, and returns that route's
 * points, turned the same way, as parameters for the character state. Each route has its own busy
 * flag and adds one to the occupant count, and Finish(int) or Finish() hands the slot back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SakuraBig : DecopartsManager{
	public enum ActionType{
		SIT_UNDER_TREE = 0,
		SIT_TOP_TREE,
		JUMP_TOP_TREE,
		RUNNING,
		END
	}
	
	[SerializeField] private CharacterState changeState = CharacterState.Decoparts_SakuraBig;
	
	[Serializable]
	public class ActionRoute {
		public Vector3 entryPoint;
		public List<Vector3> actionPoint;
		public Vector3 exitPoint;
	}

	public class RoutineParam {
		public int entryIndex;
		public Vector3 entryPoint;
		public List<Vector3> actionPoint;
		public Vector3 exitPoint;
	}

	[SerializeField] private List<ActionRoute> actionRoute;

	public float m_ActionTimeJumpStone = 1.0f;
	
	int enteringCount;
	
	/// <summary>
	/// One flag per route, filled with false in Awake so its indices match actionRoute; per-route
	/// calls such as IsBusyByEntryPoint rely on that.
	/// </summary>
	private List<bool> isEntry = new List<bool>();
	
	
	public override Vector3[] GetEntryPoints() {
		List<Vector3> temp = new List<Vector3>();
		foreach(var route in actionRoute) {
			temp.Add(route.entryPoint);
		}
		return RevisionTurn(temp.ToArray());
	}
	
	public override bool IsBusy() {
		return enteringCount > 0 ? true : false;
	}
	
	public override bool IsAllBusy() {
		// All routes are busy once the occupant count reaches the number of routes, since each
		// entry adds exactly one.
		return enteringCount >= actionRoute.Count ? true : false;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex) {
		return isEntry[entryPointIndex];
	}

	public void Finish(){
		enteringCount = 0;
		for(int i = 0; i < actionRoute.Count; i++) {
			isEntry[i] = false;
		}
	}
	
	public void Finish(int index) {
		enteringCount--;
		isEntry[index] = false;
	}
	
	protected override void Awake() {
		base.Awake();
		enteringCount = 0;
		for(int i = 0; i < actionRoute.Count; i++) {
			isEntry.Add(false);
		}
	}
	
	protected override DecopartsManager.Param IsUsable(Character chara) {
		// 1つの行動が行われていても良いのは！
		if(IsAllBusy()) return null;
		
		Vector3 err = chara.transform.localPosition - this.transform.localPosition;
		// Routes are tried in list order, so when two free entry points are both in reach the
		// lower index is chosen.
		for (int i = 0; i < actionRoute.Count; ++i) {
			if(isEntry[i]) continue;
			var entryPoint = GetEntryPoints()[i];
			var actionPoint = actionRoute[i].actionPoint;
			var exitPoint = actionRoute[i].exitPoint;
			if ((entryPoint - err).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;
			isEntry[i] = true;
			enteringCount++;
			// パラメータ組み立てへ
			RoutineParam param = new RoutineParam();
			param.entryIndex = i;
			param.entryPoint = entryPoint;
			
			List<Vector3> rer = new List<Vector3>();
			for(int j = 0; j < actionPoint.Count; j++) {
				rer.Add(RevisionTurn(actionPoint[j])); 
			}
			param.actionPoint = rer;
			param.exitPoint = RevisionTurn(exitPoint);
			
			return CreateParam(changeState, param);
		}
		return null;
	}
	
	public bool IsAnimating() {
		return GetComponent<Animation>().isPlaying;
	}
}
