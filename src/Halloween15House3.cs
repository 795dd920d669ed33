/*
 * Hands characters a cloned walking routine when they stand near a free entry point, and drives
 * this decoration's spider, light and door effects. Entry points in use are kept as bits in used:
 * IsUsable sets a bit, Finish clears one, and StopAllGimik clears them all. The routine is cloned
 * and its points are converted with TransformPoint, so the shared m_param data is never changed.
 * GimikEventCall starts either the light flicker or the door coroutine. The flicker loop runs
 * until lighting is cleared or its time runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Halloween15House3 : DecopartsManager
{
	[Serializable]
	public class Route : ICloneable
	{
		public Vector3 p;
		public ActionType actionType;
		public float runningSpeed = 1f;
		public float actionTime = 0.2f;
		public float waitTime = 2f;
		public float charaRotate;
		public bool reversePoint;
		public bool end;
		public GimikType gimikType;

		/// <summary>
		/// Shallow copy. Every field of Route is a value type or enum, so the copy shares nothing
		/// with the original.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	[Serializable]
	public class RoutineParam : ICloneable
	{
		public Route[] routes;
		public Route[] exit;
		public int useFlag;
		public Vector3 entryPoint;
		public HouseType decopartsType;
		public bool used;
		public int index;

		private static Route[] RoutesClone(Route[] routes)
		{
			Route[] array = new Route[routes.Length];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = (Route)routes[i].Clone();
			}
			return array;
		}

		/// <summary>
		/// The routes and exit arrays are copied item by item, so the in-place edits made in
		/// IsUsable reach only the copy. Both arrays must be non-null, because RoutesClone reads
		/// Length.
		/// </summary>
		public object Clone()
		{
			RoutineParam routineParam = (RoutineParam)MemberwiseClone();
			routineParam.routes = RoutesClone(routes);
			routineParam.exit = RoutesClone(exit);
			return routineParam;
		}
	}

	[SerializeField]
	public enum ActionType
	{
		JUMP,
		WALK,
		RUN,
		SLEEP,
		ACTION,
		WAIT,
		SIT
	}

	[SerializeField]
	public enum GimikType
	{
		NONE,
		LIGHT,
		DOOR
	}

	[SerializeField]
	public enum HouseType
	{
		ORANGE,
		PURPLE
	}

	public Vector3 baseOffset = new Vector3(0f, 0f, 0.012f);

	public Vector3 reverseBaseOffset;

	public Vector3 sitdownOffset;

	public Vector3 jumpOffset;

	public float jumpSpeed = 7.2f;

	public float sitdownTime;

	public Vector3[] entryPoints;

	public float endParsent = 30f;

	public float waitTimeOnTop = 0.5f;

	public float reverseParsent = 100f;

	public float roomPersent = 50f;

	public float minPlayTime = 10f;

	public float maxPlayTime = 20f;

	[SerializeField]
	public HouseType m_HouseType;

	public RoutineParam[] m_param;

	[SerializeField]
	private Stack<int> m_playIndex = new Stack<int>();

	[SerializeField]
	private CharacterState m_CurrentState = CharacterState.Decoparts_Halloween15House3;

	[SerializeField]
	private bool simultaneousUse;

	[SerializeField]
	private TapSound m_soundAction;

	[SerializeField]
	private Animation[] m_SpiderAnim;

	[SerializeField]
	private exSprite[] m_LightList;

	[SerializeField]
	private GameObject m_OpenDoor;

	[SerializeField]
	private GameObject m_CloseDoor;

	private int used;

	private bool lighting = true;

	public bool Lighting
	{
		set
		{
			lighting = value;
		}
	}

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoints);
	}

	public override bool IsBusy()
	{
		return used != 0;
	}

	public override bool IsAllBusy()
	{
		// With simultaneous use, all entries are busy only when every bit is set. For 3 entry
		// points that mask is (1<<3)-1 = 7, binary 111. Without simultaneous use, any set bit
		// counts as all busy.
		return (!simultaneousUse && used != 0) || (simultaneousUse && used == (1 << entryPoints.Length) - 1);
	}

	public override bool IsPlayingAnimation()
	{
		return (!simultaneousUse) ? IsBusy() : IsAllBusy();
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		// For example, entry point 2 is busy when bit value 4 is set in used.
		return (!simultaneousUse) ? IsBusy() : (((1 << entryPointIndex) & used) != 0);
	}

	private void Awake()
	{
		base.Awake();
		used = 0;
		StartCoroutine(_RandomSpider());
		LightFadeOut();
	}

	private IEnumerator _RandomSpider()
	{
		for (int i = 0; i < m_SpiderAnim.Length; i++)
		{
			// Each spider waits a random time between 1 s and its clip length before it starts.
			// The waits run one after another, so later spiders start later.
			yield return new WaitForSeconds(UnityEngine.Random.Range(1f, m_SpiderAnim[i].clip.length));
			m_SpiderAnim[i].Play();
			m_SpiderAnim[i].playAutomatically = true;
		}
		yield return null;
	}

	public void LightFadeOut()
	{
		for (int i = 0; i < m_LightList.Length; i++)
		{
			m_LightList[i].color = new Color(1f, 1f, 1f, 0f);
			if (m_LightList[i].enabled)
			{
				m_LightList[i].enabled = false;
			}
		}
	}

	public IEnumerator LightFadeIn()
	{
		for (int i = 0; i < m_LightList.Length; i++)
		{
			// A light is lit only when the random draw equals its index. With 4 lights, each has a
			// 1 in 4 chance per pass, so a pass may light none or several.
			int _rand = UnityEngine.Random.Range(0, m_LightList.Length);
			if (_rand == i)
			{
				m_LightList[i].enabled = true;
				m_LightList[i].color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				m_LightList[i].enabled = false;
				m_LightList[i].color = new Color(1f, 1f, 1f, 0f);
			}
			yield return new WaitForSeconds(0.01f);
		}
		yield return null;
	}

	public void GimikEventCall(GimikType type, float startTimer, bool reverse)
	{
		switch (type)
		{
		case GimikType.LIGHT:
			if (!reverse)
			{
				lighting = true;
				StartCoroutine(_LightRandCounter());
			}
			else
			{
				LightFadeOut();
			}
			break;
		case GimikType.DOOR:
			StartCoroutine(_DoorEvent(startTimer));
			break;
		}
	}

	private IEnumerator _LightRandCounter()
	{
		float time = 20f;
		float waitTime = 0.5f;
		float t = 0f;
		// The loop stops once the waits add up to 20 s, or earlier once lighting is cleared.
		while (t < time && lighting)
		{
			// Each light-on phase lasts 0.1 to 1.0 s and each off phase 0.1 to 0.5 s. The loop
			// therefore runs at least 0.2 s per pass until the 20 s total is reached.
			float onWait = UnityEngine.Random.Range(waitTime / 5f, waitTime * 2f);
			float offWait = UnityEngine.Random.Range(waitTime / 5f, waitTime);
			t += onWait + offWait;
			StartCoroutine(LightFadeIn());
			yield return new WaitForSeconds(onWait);
			LightFadeOut();
			yield return new WaitForSeconds(offWait);
		}
		LightFadeOut();
		yield return null;
	}

	private IEnumerator _DoorEvent(float dt)
	{
		m_CloseDoor.SetActive(false);
		m_OpenDoor.SetActive(true);
		// The door stays open for twice the given time, so 0.5 gives 1 s.
		yield return new WaitForSeconds(dt * 2f);
		m_OpenDoor.SetActive(false);
		m_CloseDoor.SetActive(true);
		yield return null;
	}

	public void StopAllGimik()
	{
		// Clearing lighting makes a running flicker loop leave at its next condition check.
		lighting = false;
		used = 0;
		Coroutine routine = StartCoroutine(_LightRandCounter());
		StopCoroutine(routine);
		LightFadeOut();
		for (int i = 0; i < m_param.Length; i++)
		{
			m_param[i].used = false;
		}
	}

	public void Finish(int pIndex)
	{
		// pIndex is a bit mask like useFlag, not an entry index: passing 4 frees entry point 2.
		used &= ~pIndex;
	}

	public void PlayRandomSE()
	{
		if (m_soundAction != null)
		{
			m_soundAction.PlayForceRandomSE();
		}
	}

	private void _NormalizeRoutes(Route[] routes)
	{
		for (int i = 0; i < routes.Length; i++)
		{
			// Points are overwritten in place, so pass only arrays cloned from m_param.
			routes[i].p = TransformPoint(routes[i].p);
		}
	}

	protected override Param IsUsable(Character chara)
	{
		// Without simultaneous use, one occupant blocks every entry point.
		if (!simultaneousUse && used != 0)
		{
			return null;
		}
		Vector3 charaOffset = chara.transform.localPosition - base.transform.localPosition;
		// entryPoints is indexed by the same i, so it needs at least as many items as m_param.
		for (int i = 0; i < m_param.Length; i++)
		{
			Vector3 entryPoint = RevisionTurn(entryPoints[i]);
			int flag = 1 << i;
			// The first free entry point within the limit wins. Squared distances are compared, so
			// no square root is needed.
			if ((flag & used) == 0 && !((entryPoint - charaOffset).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR))
			{
				// The bit is set before returning, so later calls skip this entry until Finish
				// clears it.
				used |= flag;
				RoutineParam routineParam = (RoutineParam)m_param[i].Clone();
				routineParam.entryPoint = TransformPoint(entryPoints[i]);
				routineParam.decopartsType = m_HouseType;
				routineParam.useFlag = flag;
				routineParam.used = true;
				_NormalizeRoutes(routineParam.routes);
				_NormalizeRoutes(routineParam.exit);
				return CreateParam(m_CurrentState, routineParam);
			}
		}
		return null;
	}
}
