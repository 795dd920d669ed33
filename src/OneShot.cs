/*
 * Removes particle effects on a timer: Start picks a delay, emission is stopped, and the object is
 * destroyed three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OneShot : MonoBehaviour {
	public bool 	m_OneTimeEmit 		= false;
	public float 	m_LifeTime 	= -1.0f;
	
	void  Start () {
		// A positive m_LifeTime is used only when m_OneTimeEmit is false; a lifetime of 2 destroys
		// the object after 5 seconds. Otherwise emission stops at 0.5 s and destruction follows at
		// 3.5 s.
		if (m_OneTimeEmit == false && m_LifeTime > 0.0f) {
			StartCoroutine( DestroyWait( m_LifeTime ) );
		} else {
			StartCoroutine( StopEmit() );
		}
	}
	
	/// <summary>
	/// 明示的に消す時間を指定したい場合に使う関数
	/// パーティクル側に設定した時間より未来になるように指定すること
	/// </summary>
	public void SetOneShot( float time )
	{
		// This runs alongside the coroutine started by Start; whichever finishes first destroys
		// the object.
		if( m_LifeTime > 0.0f ) {
			return ;
		}

		StartCoroutine( DestroyWait(time) );
	}
	
	public IEnumerator StopEmit()
	{
		yield return new WaitForSeconds(0.5f);
		
		particleEmitter.emit = false;
		
		yield return new WaitForSeconds(3.0f);
		
		Destroy(gameObject);
	}
	
	public IEnumerator DestroyWait(float time)
	{
		yield return new WaitForSeconds(time);
		
		particleEmitter.emit = false;
		
		yield return new WaitForSeconds(3.0f);
		
		Destroy(gameObject);
	}
}
