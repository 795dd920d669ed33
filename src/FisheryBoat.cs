using System;
using UnityEngine;

/// <summary>
/// A fishery boat at its mooring: it sails out along its way when it goes fishing, comes back the
/// same way, and shows itself broken when its uses are spent. A tap on it is a tap on the fishery.
/// </summary>
public class FisheryBoat : MonoBehaviour
{
	/// <summary>One crew member's place on a voyage (the param of its cat's work).</summary>
	public class CompleteRouteParam
	{
		public int number;
		public ItemList route;
		public ItemList boat;

		public CompleteRouteParam(int number, ItemList route, ItemList boat)
		{
			this.number = number;
			this.route = route;
			this.boat = boat;
		}
	}

	/// <summary>Where the fishery's popup shows, from the boat.</summary>
	public Vector3 m_PopupOffset = new Vector3(0.0f, 5.0f, 0.0f);

	[SerializeField]
	private exSprite m_Body;

	[SerializeField]
	private GameObject m_NewMark;

	// The way out to sea, from the mooring (local positions).
	[SerializeField]
	private Vector3[] m_SailPath = new Vector3[] { new Vector3(-10.0f, -5.0f, 0.0f) };

	[SerializeField]
	private float m_SailTime = 5.0f;

	private Vector3 m_Mooring;
	private bool m_MooringSet;
	private Action m_OnArrive;

	private void Awake()
	{
		_SetMooring();
	}

	private void _SetMooring()
	{
		if (!m_MooringSet)
		{
			m_Mooring = transform.localPosition;
			m_MooringSet = true;
		}
	}

	/// <summary>The broken picture (the boat's item name with "_BROKEN") or the whole one.</summary>
	public void SetActiveBrokenTexture(bool broken)
	{
		if (m_Body != null)
		{
			m_Body.textureName = name + (broken ? "_BROKEN" : string.Empty);
		}
	}

	public void SetActiveNewMark(bool active)
	{
		if (m_NewMark != null)
		{
			m_NewMark.SetActive(active);
		}
	}

	/// <summary>Sails out to sea.</summary>
	public void Depart()
	{
		_SetMooring();
		SetActiveNewMark(false);
		_Sail(_GetPath(false), null);
	}

	/// <summary>Waits out at sea (a voyage taken up again from the save).</summary>
	public void StayAtSea()
	{
		_SetMooring();
		iTween.Stop(gameObject);
		Vector3[] path = _GetPath(false);
		transform.localPosition = path[path.Length - 1];
	}

	/// <summary>Sails back to the mooring; onArrive runs when it is there.</summary>
	public void Return(Action onArrive)
	{
		_SetMooring();
		_Sail(_GetPath(true), onArrive);
	}

	/// <summary>Moored at once.</summary>
	public void Moor()
	{
		_SetMooring();
		iTween.Stop(gameObject);
		transform.localPosition = m_Mooring;
	}

	private Vector3[] _GetPath(bool back)
	{
		Vector3[] path = new Vector3[m_SailPath.Length + 1];
		path[0] = m_Mooring;
		for (int i = 0; i < m_SailPath.Length; i++)
		{
			path[i + 1] = m_Mooring + m_SailPath[i];
		}
		if (back)
		{
			Array.Reverse(path);
		}
		return path;
	}

	private void _Sail(Vector3[] path, Action onArrive)
	{
		iTween.Stop(gameObject);
		m_OnArrive = onArrive;
		transform.localPosition = path[0];
		if (path.Length < 2)
		{
			_OnArrive();
			return;
		}
		iTween.MoveTo(gameObject, iTween.Hash(
			"path", path,
			"islocal", true,
			"time", m_SailTime,
			"easetype", iTween.EaseType.easeInOutSine,
			"oncomplete", "_OnArrive",
			"oncompletetarget", gameObject));
	}

	private void _OnArrive()
	{
		Action action = m_OnArrive;
		m_OnArrive = null;
		if (action != null)
		{
			action();
		}
	}

	private void OnTap()
	{
		if (FisheryManager.sInstance != null)
		{
			FisheryManager.sInstance.OnTap();
		}
	}
}
