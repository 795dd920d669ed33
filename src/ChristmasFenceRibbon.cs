/*
 * Decides which side's ribbon a Christmas fence shows. It uses the fence segments active on this
 * piece and whether the grid cells below and beside it hold the same object type.
 */
using UnityEngine;

public class ChristmasFenceRibbon : DecoPartConnect
{
	[SerializeField] GameObject Fence_R;
	[SerializeField] GameObject Fence_L;
	[SerializeField] GameObject Ribbon_R;
	[SerializeField] GameObject Ribbon_L;

	/// <summary>
	/// Connects the action.
	/// </summary>
	public override void ConnectAction()
	{
		ObjectManager objManager = GetComponent<ObjectManager>();

		int currentID = objManager.m_ObjectType;
		Vector2Int coord = objManager.m_Coord;

		bool distR = false;
		bool distL = false;

		//--------------------------------------
		// Check : Down Fence
		//--------------------------------------
		if(!IsBottomLeftCorner(coord)){
			// Looks at the cell at y - 1. This check is skipped on the map's minimum row, where
			// that cell would be off the map.
			MapGridController objDist = MapController.sInstance.GetMapGrid( new Vector2Int(coord.x, coord.y-1) );
			if(objDist.m_ObjectType == currentID){
				distR = true;
			}
		}

		//--------------------------------------
		// Check : Left Fence
		//--------------------------------------
		MapGridController objDist_L = MapController.sInstance.GetMapGrid( new Vector2Int(coord.x+1, coord.y) );
		// Looks at the cell at x + 1. It has no edge check.
		if(objDist_L.m_ObjectType == currentID){
			distL = true;
		}

		if(Fence_R.activeSelf || distR){
			Ribbon_L.SetActive(false);
			Ribbon_R.SetActive(true);
		}

		// Runs after the right-side rule, so when both conditions hold the left ribbon wins.
		if(Fence_L.activeSelf || distL){
			Ribbon_L.SetActive(true);
			Ribbon_R.SetActive(false);
		}

		// The left ribbon is set again when both fence segments and both neighbours are present.
		if(Fence_R.activeSelf && Fence_L.activeSelf){
			if(distR){
				if(distL){
					Ribbon_L.SetActive(true);
					Ribbon_R.SetActive(false);
				}
			}
		}

		// With no fence segments and no neighbours, the left ribbon is the default.
		if(!Fence_R.activeSelf && !Fence_L.activeSelf && !distR && !distL ){
			Ribbon_L.SetActive(true);
			Ribbon_R.SetActive(false);			
		}
	}

	public bool IsBottomLeftCorner(Vector2Int coord)
	{
		return coord.y == MapController.sInstance.GetCurMapSize().minRow;
	}
}
