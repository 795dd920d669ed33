/*
 * Runs a sandbox decoration that admits either one character at a time or, when simultaneousUse is
 * set, one per entry point, tracking slots in a bitmask. IsUsable hands a nearby character the
 * first free slot with its turned sit point, all turned jump points, a tumble chance and a random
 * list of actions built by setActionType. Slots from index 2 upward become jump-move visits. The
 * character returns useFlag through Finish, and EmitDustParticle plays one of two dust emitters
 * with settings picked by DustMode.
 */
using UnityEngine;
using System;

public class SandBox : DecopartsManager{
	public enum ActionType{
		None = -1,
		Play = 0,
		Look,
		Glad,
		Sleep,
		Build,
		Watering,
		JumpMove,
	}

	public enum DustMode {
		None = 0,
		Glad,
		Tumble,
		Build
	}

	public class RoutineParam {
		public Vector3 entryPoint;
		public Vector3 actionPoint;
		public Vector3[] JumpingPoints;
		public bool jumpMoveFlag;
		public int ProbabilityWillTumble; 
		public int useFlag;
		public float minActionTime;
		public float maxActionTime;
		/// <summary>
		/// Sized to four here; IsUsable passes this length to setActionType, so it sets how many
		/// actions a visit gets.
		/// </summary>
		public SandBox.ActionType[] actionType = new SandBox.ActionType[4];
	}

	[SerializeField] private CharacterState changeState = CharacterState.Decoparts_Bench;

	[SerializeField] private bool			simultaneousUse;
	
	[SerializeField] public  Vector3[]		entryPoints;
	[SerializeField] public  Vector3[]		sitPoints;
	[SerializeField] public  Vector3[]		JumpMovePoints;



	[SerializeField] public  int[]			ProbabilityWillTumble;
			private int						used;

	[SerializeField] private ParticleSystem[] 	dustParticle;
	[SerializeField] private float			minActionTime 		= 5.0f;
	[SerializeField] private float			maxActionTime 		= 10.0f;

	public void EmitDustParticle(DustMode Mode, bool isLeft = true){
		// パーティクルを生成する
		if(IsTurned()) isLeft =! isLeft;
		int pNumber = isLeft ? 0 : 1;
		
		float lifetime;
		float startspeed;
		switch(Mode){
		case DustMode.Glad:
			// はしゃぐ専用
			lifetime = 0.3f;
			startspeed = 1.3f;	
			break;
		case DustMode.Tumble:
			// 転んだ専用
			lifetime = 1.5f;		
			startspeed = 1.3f;	
			break;
		case DustMode.Build:
			lifetime = 0.1f;
			startspeed = 0.5f;
			break;
		default:
			lifetime = 0.8f;
			startspeed = 1.3f;
			break;
		}
		// Only the array itself is checked for null, so dustParticle needs both elements whenever
		// this is called.
		if(dustParticle != null){
			dustParticle[pNumber].startLifetime = lifetime;
			dustParticle[pNumber].startSpeed = startspeed;
			dustParticle[pNumber].Play();
		}
	}

	//------------------------------------------------------------------------------
	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoints);
	}

	//------------------------------------------------------------------------------
	public override bool IsBusy()
	{
		//used が０でなければ Busy
		return used != 0;
	}

	//------------------------------------------------------------------------------
	public override bool IsAllBusy()
	{
		//同時使用不可なら used が０以外の時
		return (!simultaneousUse && used != 0) ||
	//同時使用可なら全部使用中の時 true
			(simultaneousUse && used == ((1 << entryPoints.Length) - 1));
	}

	//------------------------------------------------------------------------------
	public override bool IsPlayingAnimation()
	{
		// Exclusive mode counts as playing as soon as anyone is inside; shared mode counts only
		// when every slot is taken.
		return (!simultaneousUse) ? IsBusy() : IsAllBusy();
	}

	//------------------------------------------------------------------------------
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		if (simultaneousUse)
		{
			return ((1 << entryPointIndex & used)) != 0;
		}
		else
		{
			return used != 0;
		}
	}

	//------------------------------------------------------------------------------
	override protected void Awake()
	{
		base.Awake();
		used = 0;
	}
	
	//------------------------------------------------------------------------------
	public void Finish(int useFlag)
	{
		used &= ~useFlag;
	}
	
	//------------------------------------------------------------------------------
	override protected DecopartsManager.Param IsUsable(Character chara)
	{
		//同時使用不可で使用中なら止める
		if ((!simultaneousUse && used != 0))
		{
			return null;
		}

		Vector3 err = chara.transform.localPosition - transform.localPosition;
	
		//空いてる方
		for (int i = 0;i < entryPoints.Length;++i)
		{
			Vector3 entryPoint = RevisionTurn(entryPoints[i]);

			int useFlag = (1 << i);
			//使用中なら飛ばす
			if ((useFlag & used) != 0) continue;

			//入り口との距離で判断する
			if ((entryPoint - err).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;

			used |= useFlag;

			//作って吐き出す
			RoutineParam param = new RoutineParam();
			// entryPoints は入り口のみだったら　sitpoints は砂場無いで使える場所の情報が書いてある

			param.actionPoint = RevisionTurn(sitPoints[i]);
			param.entryPoint = RevisionTurn(entryPoints[i]);
			param.JumpingPoints = new Vector3[JumpMovePoints.Length];
			for (int j = 0; j < JumpMovePoints.Length; ++j){
				param.JumpingPoints[j] = RevisionTurn(JumpMovePoints[j]);
			}
			
			// Slots 0 and 1 are ordinary sit visits; any higher slot yields a jump-move list whose
			// first action is JumpMove and whose remaining actions are None.
			param.actionType = setActionType(param.actionType.Length, (i >= 2));
			param.jumpMoveFlag = (i < 2) ? false : true;
			param.ProbabilityWillTumble = ProbabilityWillTumble[i];
			param.useFlag = useFlag;
			param.minActionTime = minActionTime;
			param.maxActionTime = maxActionTime;
			
			return CreateParam(changeState, param);
		}
		return null;
	}

	// 実際に行う行動の生成
	// 座っている時のみ行われる
	// 指定回数分（戻り値の個数）の行動を生成する
	private SandBox.ActionType[] setActionType(int length, bool JumpMove = false){
		
		SandBox.ActionType buff = SandBox.ActionType.None;	// バッファ格納用
		SandBox.ActionType nowAction = SandBox.ActionType.None;	// 格納する行動
		SandBox.ActionType[] returnValue = new SandBox.ActionType[length];// 返す配列
		
		// Both buff and nowAction start at None, so the first pass always draws. Later passes
		// redraw until the result differs from the previous action, giving for example Play, Glad,
		// Play, Sleep but never Play, Play.
		for(int i = 0; i < length; i++){
			//直前と違う行動になるまで選び直す
			while(nowAction == buff){
				// Weighted draw over 0 to 9: Play 5 in 10, Glad 2 in 10, Sleep 2 in 10, Look 1 in
				// 10. For example, 6 gives Play and 4 gives Glad.
				switch(UnityEngine.Random.Range(0, 10)){
				case 0:
				case 1:
				case 2:
				case 6:
				case 7:
					nowAction = SandBox.ActionType.Play;
					break;
				case 3:
					nowAction = SandBox.ActionType.Look;
					break;
				case 4:
				case 5:
					nowAction = SandBox.ActionType.Glad;
					break;
				case 8:
				case 9:
					nowAction = SandBox.ActionType.Sleep;
					break;
				default:
					nowAction = SandBox.ActionType.None;
					break;
				}
			}
			buff = nowAction;
			returnValue[i] = nowAction;
		}
		// ジャングルジムからの飛び降り便なら最初の行動を飛び跳ねるで固定
		if(JumpMove){
			returnValue[0] = SandBox.ActionType.JumpMove;
			for(int i = 1; i < length; i++)returnValue[i] = SandBox.ActionType.None;;
		}
		
		return returnValue;	// return
	}
	
}
