/*
 * Holds the rod box on the fishing point. A tap passes through to the fishing point unless fishing
 * mode is on. A static lookup lets other code summon a cat here to mend rods, and the cat it gets
 * is kept until QuitRepair sends it walking.
 */
using UnityEngine;
using System;

public class FishingRodBox : MonoBehaviour
{
    [SerializeField]
    FishingPoint  FishingPoint;
    [SerializeField]
    public  Vector3[]  ExtendGoPath;
    [SerializeField]
    private  Character  workingCat;

    private static  FishingRodBox  sIntance;
    /// <summary>
    /// Finds the box once by its fixed path under the Game object, then reuses the cached
    /// component.
    /// </summary>
    private static  FishingRodBox  GetIntance()
    {
        if( sIntance != null ) return sIntance;
        return sIntance = GameObject.Find("Game").transform.Find("FishingPointLocater/FishingPoint/RodBox").GetComponent<FishingRodBox>();
    }
    public static bool SummonCat( bool resume = false )
    {
        return GetIntance()._SummonCat( resume );
    }
    private void PushRodBox()
    {
        if(!FishingController.IsModeFishing())
        {
            FishingPoint._TapRodBox();
        }
    }

    // A tap on the box, as the island's objects take theirs.
    private void OnTap()
    {
        PushRodBox();
    }

    public Vector3[]  GetPath()
    {
        Vector3  basePosition = transform.position;
        // Offsets each stored path point by the box's current position, e.g. (1,0,0) with the box
        // at (5,2,0) gives (6,2,0).
        return Array.ConvertAll<Vector3,Vector3>( ExtendGoPath, delegate(Vector3 p){ return p + basePosition; } );
    }





    /// <summary>
    /// A resumed repair skips the free-cat check; with no free cat the empty dialog opens and false
    /// tells the caller not to start.
    /// </summary>
    private bool  _SummonCat( bool isResumed )
    {
        if(isResumed)
        {
            workingCat = CatController.ResumeRodBox( this );
            return true;
        }
        else
        if(PlayerController.GetFreeCatCount() > 0)
        {
            workingCat = CatController.RodBox( this );
            return true;
        }
        else
        {
            UIController.OpenCatEmptyDialog();
            return false;
        }
    }

    public void  QuitRepair()
    {
        // The mending cat goes back to its walk.
        if( workingCat != null ) workingCat.ChangeState( CharacterState.Walk );
        workingCat = null;
    }
}
