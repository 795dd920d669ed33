/*
 * Rings a church bell by swinging it about Z along a sine wave of period lambda while its sound
 * plays. The swing amplitude decays after the second swing, and the bell stops after a random
 * number of full periods. isAlreadyRinging keeps StartSwinging from starting a second coroutine.
 * StopSE stops the sound and the coroutine and resets the rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChurchBell : MonoBehaviour {

	public SoundManager.SE m_BellSound;
	public float AngleLimit;
	[SerializeField] private float lambda;

	[SerializeField] int m_MinSwingCount;
	[SerializeField] int m_MaxSwingCount;

	bool isAlreadyRinging;



	void Start(){
		isAlreadyRinging = false;
	}

	public void StartSwinging(){
		if (!isAlreadyRinging) {
			Debug.Log ("DingDong");
			// Started by name so that StopSE can stop it with StopCoroutine by the same string.
			StartCoroutine ("SwingAndRinging");
		}
	}

	public void StopSE(){
		isAlreadyRinging = false;
		EL_Singleton<SoundManager> .GetInstance().StopSE(m_BellSound);
		StopCoroutine ("SwingAndRinging");
		transform.rotation = Quaternion.Euler (Vector3.zero);
	}

	IEnumerator SwingAndRinging(){
		isAlreadyRinging = true;

		float interval = 0;
		//揺れ幅　最初は大きく小さく
		float timer = 0;
		float AngleRate = 1f;

		// The integer Random.Range excludes its upper bound, so the count lies from
		// m_MinSwingCount to m_MaxSwingCount - 1.
		int MaxSwingCount = Random.Range(m_MinSwingCount, m_MaxSwingCount);
		int swingCount = 0;

		AngleRate = 1.0f;
		SoundManager.GetInstance().Play(m_BellSound,-1);

		//ゴーン
		timer = 0;
		while (swingCount < MaxSwingCount) {
			timer += Time.deltaTime;
			if (swingCount > 2) {
				// The decay is geometric: swing 3 uses 0.55 and swing 4 uses 0.3025 of AngleLimit.
				AngleRate = Mathf.Pow(0.55f,(swingCount - 2));
			}
			float dTheta = AngleLimit * AngleRate * Mathf.Sin(2 * Mathf.PI * timer / lambda);
			Vector3 rot = new Vector3(0, 0, dTheta);
			transform.rotation = Quaternion.Euler(rot);
			// Number of whole periods elapsed. For example, timer 2.5 with lambda 1 gives 2.
			swingCount = (int)Mathf.Floor(timer/lambda);
			yield return null;
		}
		yield return null;

		isAlreadyRinging = false;
}

}
