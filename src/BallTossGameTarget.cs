/*
 * Moves this object through preset local positions as its BallTossGame's success pool fills: Awake
 * reads the positions of children named Target0, Target1 and so on, and Update picks the one
 * indexed by the pool's child count.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallTossGameTarget : MonoBehaviour {

	[SerializeField] private BallTossGame m_Decoparts;
	[SerializeField] private List<Vector3> m_Poses;

	private Transform m_CachedTranf;

	void Awake ()
	{
		this.m_Poses = new List<Vector3>();
		for( int i = 0; i < this.transform.childCount; i ++ )
		{
			this.m_Poses.Add( this.transform.FindChild("Target" + i).localPosition );
		}
	}

	void Update()
	{
		if( this.m_CachedTranf == null )
		{
			this.m_CachedTranf = this.transform;
		}
		if( this.m_Decoparts.m_SuccessBallPool == null )
		{
			this.m_CachedTranf.localPosition = this.m_Poses[0];
		}
		else if( this.m_Decoparts.m_SuccessBallPool.transform.childCount < this.m_Poses.Count )
		{
			this.m_CachedTranf.localPosition = this.m_Poses[this.m_Decoparts.m_SuccessBallPool.transform.childCount];
		}
		else {
			// Counts past the last pose stay on it, e.g. 5 balls with 3 poses use pose 2.
			this.m_CachedTranf.localPosition = this.m_Poses[this.m_Poses.Count - 1];
		}
	}
}
