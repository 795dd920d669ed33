/*
 * When a drop enters the trigger, lowers this sprite's two other colour channels by 0.1 each.
 * Which channel is spared depends on the drop: red if the drop's red is full, otherwise green,
 * otherwise blue.
 */
using UnityEngine;

public class MiniGameCat : MonoBehaviour
{
	void OnTriggerEnter(Collider c)
	{
		Color color = c.GetComponent<exSprite>().color;
		if(color.r == 1.0f){
			GetComponent<exSprite>().color -= new Color(0.0f,0.1f,0.1f,0.0f);
		}else if(color.g == 1.0f){
			GetComponent<exSprite>().color -= new Color(0.1f,0.0f,0.1f,0.0f);
		}else if(color.b == 1.0f){
			GetComponent<exSprite>().color -= new Color(0.1f,0.1f,0.0f,0.0f);
		}
	}
}
