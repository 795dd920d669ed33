/*
 * Runs the catch mini game each frame. Arrow keys slide the player cat sideways and mirror its
 * sprite. A timer asks MiniGameSpawner's shared instance to create a drop.
 */
using UnityEngine;

public class MiniGameController2 : MonoBehaviour
{

	public exSprite m_PlayerCat;

	float m_SpawnerTimer;
	int m_SpawnCount;
	int m_MaxSpawnCount;


	void Start ()
	{
	
	}
	
	void Update ()
	{
		CheckTouch();
		SpawnCheck();
	}

	/// <summary>
	/// キーのタッチをチェックします
	/// </summary>
	private void CheckTouch()
	{
		if(Input.GetKey("left")){
			m_PlayerCat.transform.localPosition += new Vector3(-2.0f,0.0f,0.0f);
			// A negative x scale mirrors the sprite so the cat faces left; the right branch
			// restores a positive x.
			m_PlayerCat.scale = new Vector2(-0.3f,0.3f);
		}else if(Input.GetKey("right")){
			m_PlayerCat.transform.localPosition += new Vector3(2.0f,0.0f,0.0f);
			m_PlayerCat.scale = new Vector2(0.3f,0.3f);
		}
	}
	/// <summary>
	/// Spawnするかどうかを段阿星します
	/// </summary>
	private void SpawnCheck()
	{
		if(m_SpawnerTimer > 1.0f)
		{
			MiniGameSpawner.sInstance.Spawn();
			// The timer restarts at a small random value and grows by 0.01 per frame rather than
			// per second. A spawn therefore comes roughly every 95 to 100 frames.
			m_SpawnerTimer = Random.Range(0.0f,0.05f);
		}
		m_SpawnerTimer += 0.01f;
	}
	
	void OnCollisionEnter(Collision collision) 
	{

	}
}
