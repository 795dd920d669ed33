/*
 * Registers its game object with UIController on Awake, then deactivates it straight away.
 */
using UnityEngine;

/// <summary>UIController.DialogListに自身を登録するスクリプト.</summary>
public class AddToDialogList : MonoBehaviour 
{
    /// <summary>UIControllerにこのオブジェクトを登録する.</summary>
	void Awake () 
    {
        UIController.AddDialog( this.gameObject );
        this.gameObject.SetActive(false);
	}
}
