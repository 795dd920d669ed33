/*
 * Declares the shop as an EL_Singleton subclass whose Initialize hook is empty.
 */
using UnityEngine;

public class ItemShop : EL_Singleton<ItemShop> 
{
	
		protected override void Initialize(){
			
		}
}
