/*
 * Keeps a static handle to itself and creates drop prefab copies as its children.
 */
using UnityEngine;

public class MiniGameSpawner : MonoBehaviour
{
	public static MiniGameSpawner sInstance;
	public GameObject m_Drop;
	
	void Start () 
	{
	 sInstance = this;	
	}
	
	void Update () 
	{
	
	}
	/// <summary>
	/// Spawnを行います
	/// </summary>
	public void Spawn()
	{
		GameObject drop = (GameObject)GameObject.Instantiate(m_Drop);
		drop.transform.parent = transform;
		// A drop starts at the spawner's local origin height, with x drawn uniformly from -100 to
		// 100.
		drop.transform.localPosition = new Vector3(Random.Range(-100.0f,100.0f),0.0f,0.0f);
	}
}
