/*
 * Runs a tree decoration whose single busy flag answers every occupancy query; Finish clears that
 * flag. A tap plays a sound and spawns a fall particle at a randomly chosen tap point. Particles
 * are parented to the tree and then placed at the given local point.
 */
using UnityEngine;
using System;

public class SnowCoveredTree : DecopartsManager
{
	#region クラス
	[Serializable]
	public class RoutineParam
	{
		public Vector3    entryPoint;
		public Vector3    exitPoint;

		public Vector3    middlePoint;

		public int rootNumber;
	};
	#endregion //クラス

	#region  変数
	[SerializeField] CharacterState changeState = CharacterState.Decoparts_SnowCoveredTree;

	[SerializeField]
	public Vector3[] tapActionPoints;

	[SerializeField]
	public GameObject sandParticle;

	[SerializeField]
	public GameObject fallParticle;

	/// <summary>
	/// One flag backs IsBusy, IsAllBusy, IsPlayingAnimation and IsBusyByEntryPoint.
	/// </summary>
	bool busy;

	#endregion //変数

	#region DecopartsManager
	public override bool IsBusy() 
	{	
		return busy;
	}

	public override bool IsAllBusy() 
	{ 
		return IsBusy();
	}
	
	public override bool IsPlayingAnimation() 
	{ 
		return IsBusy();
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex) 
	{
		return IsBusy();
	}

	protected override void Awake() 
	{
		base.Awake();
	}
	
	public void Finish() { busy = false; }

	#endregion //DecopartsManager

	#region 
	public override void TapAction()
	{
		// The maximum is exclusive, so any tap point may be chosen.
		int ranPoint = UnityEngine.Random.Range(0, tapActionPoints.Length);
		InstantiateFallParticle(tapActionPoints[ranPoint]);
	}

	public void InstantiateFallParticle(Vector3 p)
	{
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.BallPool, -1);

		GameObject obj = (GameObject) GameObject.Instantiate( fallParticle );
		GameObjectExtension.SetParent(obj, this.transform);
		// The position is set after parenting, so it is relative to the tree.
		obj.transform.localPosition = p;
	}

	public void InstantiateSandParticle(Vector3 p)
	{
		GameObject obj = (GameObject) GameObject.Instantiate( sandParticle );
		GameObjectExtension.SetParent(obj, this.transform);
		obj.transform.localPosition = p;
	}

	#endregion
}
