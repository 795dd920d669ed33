/*
 * Manages a decoration with several walking routes, handing a nearby character the first free
 * route whose entry point is within reach and tracking which routes are taken. Routes 0 and 1
 * share one lock: taking either marks both busy and counts as two occupants. Finish(int) releases
 * both and subtracts two, so the counter stays matched to the per-route flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SakuraAndPond : DecopartsManager{
	[SerializeField] private CharacterState changeState = CharacterState.Decoparts_SakuraAndPond;

	public enum ActionType{
		WALK_BRIDGE = 0,
		JUMP_STONE,
		END
	}
	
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
	
	/// <summary>
	/// Occupant count compared against the route count in IsAllBusy. With three routes, one visitor
	/// on route 0 sets it to 2, so only route 2 stays open. A second visitor there makes it 3, and
	/// every route is then busy.
	/// </summary>
	int enteringCount;
	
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
		if(index == (int)ActionType.WALK_BRIDGE || index == (int)ActionType.JUMP_STONE) {
			isEntry[(int)ActionType.WALK_BRIDGE] = false;
			isEntry[(int)ActionType.JUMP_STONE] = false;
			enteringCount--;
		}
		else {
			isEntry[index] = false;
		}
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
		
		// Character position relative to this object, compared with entry points that RevisionTurn
		// has already adjusted, so both sit in the same local frame.
		Vector3 err = chara.transform.localPosition - this.transform.localPosition;
		for (int i = 0; i < actionRoute.Count; ++i) {
			if(isEntry[i]) continue;
			var entryPoint = GetEntryPoints()[i];
			var actionPoint = actionRoute[i].actionPoint;
			var exitPoint = actionRoute[i].exitPoint;
			if ((entryPoint - err).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;

			// The paired routes raise the count once here and once again below, matching the
			// double decrement in Finish(int).
			if(i == 0 || i == 1) {
				isEntry[0] = true;
				isEntry[1] = true;
				enteringCount++;
			}
			else {
				isEntry[i] = true;
			}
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
