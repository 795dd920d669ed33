/*
 * Plays the named clip on this object's Animation from a random start point at a random speed, so
 * copies run out of step.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
	/// <summary>
	/// Must match a clip on this object's Animation component.
	/// </summary>
	[SerializeField]
	private string animeName;
	
	// Use this for initialization
	void Start ()
	{
		//コンポーネント内のランダムアニメ
		GetComponent<Animation> () [animeName].normalizedTime = Random.value;
		
		//コンポーネント内のランダムアニメをランダムなスピードで再生
		GetComponent<Animation> () [animeName].speed = Random.Range (0.8f, 1.0f);
		
		//再生
		GetComponent<Animation> ().Play (animeName);
		
	}
	
}
