using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the second island's customer states: the customer, and the walks and the queueing
/// they share.
/// </summary>
public class CharacterState_CustomerBase : CharacterStateBase
{
	/// <summary>Seconds between two looks for a place further up the line.</summary>
	protected const float LINE_CHECK_INTERVAL = 1.0f;

	protected Customer customer;

	public CharacterState_CustomerBase(Character chara, CharacterAnimeManager anime, CharacterState state)
		: base(chara, anime, state, CharacterStateType.Free)
	{
		customer = chara as Customer;
	}

	protected static CustomerManager Manager
	{
		get { return CustomerManager.sInstance; }
	}

	/// <summary>Walks through the points one after another (the caller's next yield waits for it).</summary>
	protected void WalkRoute(Vector3[] points, bool abortable)
	{
		if (points != null && points.Length > 0)
		{
			GotoMapPath(points, false, abortable);
		}
	}

	/// <summary>Takes a place in line (the state moves on to waiting there), or waits in the park for one.</summary>
	protected void JoinLine()
	{
		if (customer == null || GameController.GetBlankIsland2StackInfo(customer) < 0)
		{
			character.ChangeState(CharacterState.Customer_Wait);
		}
	}

	/// <summary>Gives up the place in line.</summary>
	protected void LeaveLine()
	{
		if (customer != null)
		{
			GameController.ReleaseIsland2StackInfo(customer);
		}
	}

	/// <summary>The way back from the line to the ship's landing.</summary>
	protected Vector3[] GetWayBack()
	{
		var route = new System.Collections.Generic.List<Vector3>();
		if (Manager != null)
		{
			route.Add(Manager.GetCenterParkPosition());
			Vector3[] pier = Manager.GetPierRoute();
			for (int i = pier.Length - 1; i >= 0; i--)
			{
				route.Add(pier[i]);
			}
			route.Add(Manager.GetShipFootPosition());
		}
		return route.ToArray();
	}

	/// <summary>The way from the ship's landing along the pier to the park.</summary>
	protected Vector3[] GetWayIn()
	{
		var route = new System.Collections.Generic.List<Vector3>();
		if (Manager != null)
		{
			route.AddRange(Manager.GetPierRoute());
			route.Add(Manager.GetCenterParkPosition());
		}
		return route.ToArray();
	}

	/// <summary>Waits while the ship is being extended.</summary>
	protected IEnumerator WaitUnlock()
	{
		while (Manager != null && Manager.IsLock())
		{
			yield return null;
		}
	}
}
