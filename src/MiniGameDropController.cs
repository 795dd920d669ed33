/*
 * Gives each drop a random pure red, green or blue colour. Each frame it moves down one unit, and
 * it destroys itself once below y -150.
 */
using UnityEngine;

public class MiniGameDropController : MonoBehaviour
{
		
	void Start ()
	{
		// The integer Random.Range excludes 3, so i is 0, 1 or 2 with equal chance.
		int i = Random.Range(0,3);
		if(i == 0)
		{
			GetComponent<exSprite>().color = Color.red;
		}else if(i == 1){
			GetComponent<exSprite>().color = Color.green;
		}else {
			GetComponent<exSprite>().color = Color.blue;
		}
	}
	
	void Update ()
	{	
		transform.localPosition += Vector3.down;
		if(transform.localPosition.y < -150)
		{
			Destroy(gameObject);
		}
	}
}
