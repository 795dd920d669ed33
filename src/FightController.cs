using System;
using UnityEngine;

/// <summary>
/// The fight with a hooked fish. A target circle lies on the water where the fish bit and the
/// fish swims across its rings; a tap while the fish's head is inside a ring hits the circle, and
/// its stars fly to the catch gauge (an inner ring counts more). A tap outside is a miss. The fish
/// is caught when the gauge is full, and gets away at the time limit or after too many misses.
/// </summary>
public class FightController : MonoBehaviour
{
	[SerializeField]
	private FishingCircleController m_CirclePrefab;

	[SerializeField]
	private Transform m_CircleBox;

	[SerializeField]
	private int m_MaxMissCount = 3;

	[SerializeField]
	private float m_TapInterval = 0.3f;

	private Fish m_Fish;
	private FishingRod m_Rod;
	private Character m_Cat;
	private FishingCircleController m_Circle;
	private Vector3 m_Center;
	private Action<bool> m_OnFinish;

	private bool m_Fighting;
	private int m_Star;
	private int m_NeedStar;
	private int m_StarValue;
	private int m_HitCount;
	private float m_TimeLeft;
	private float m_TapTimer;

	public bool IsFighting
	{
		get { return m_Fighting; }
	}

	/// <summary>Starts the fight with the fish around center; onFinish gets true when it is caught.</summary>
	public void StartFight(Fish fish, FishingRod rod, Character cat, Vector3 center, Action<bool> onFinish)
	{
		m_Fish = fish;
		m_Rod = rod;
		m_Cat = cat;
		m_Center = center;
		m_OnFinish = onFinish;
		m_Fighting = true;
		m_Star = 0;
		m_StarValue = 1;
		m_HitCount = 0;
		m_TapTimer = 0.0f;
		m_NeedStar = Mathf.Max(1, fish.m_FishInfo.NeedStar);
		m_TimeLeft = fish.m_FishInfo.FightTime;
		fish.m_MissCount = 0;

		FishingFightUI ui = FishingFightUI.sInstance;
		if (ui != null)
		{
			ui.Open(fish.m_FishInfo.Name);
			ui.SetTime(m_TimeLeft);
		}
		_CreateCircle(1);
	}

	/// <summary>Lays a new target circle with starCount stars and sets the fish swimming round it.</summary>
	public void _CreateCircle(int starCount)
	{
		if (!m_Fighting || m_CirclePrefab == null)
		{
			return;
		}
		Transform box = (m_CircleBox != null) ? m_CircleBox : transform;
		m_CirclePrefab.Init(this, box, m_Center, starCount);
		// Init places its copy last under the box.
		m_Circle = box.GetChild(box.childCount - 1).GetComponent<FishingCircleController>();
		m_Circle.ResetCircleParam();
		m_Fish.Behave(m_Circle, m_Rod);
	}

	/// <summary>Ends the fight at once without a result (the fishing was called off).</summary>
	public void Abort()
	{
		if (m_Fighting)
		{
			_End();
		}
	}

	private void Update()
	{
		if (!m_Fighting)
		{
			return;
		}
		if (m_Fish == null)
		{
			_End();
			return;
		}

		float deltaTime = Time.deltaTime;
		m_TimeLeft -= deltaTime;
		m_TapTimer -= deltaTime;
		FishingFightUI ui = FishingFightUI.sInstance;
		if (ui != null)
		{
			ui.SetTime(m_TimeLeft);
		}
		if (m_TimeLeft <= 0.0f)
		{
			_Finish(false);
			return;
		}

		if (m_Rod != null)
		{
			CharacterState_Fishing2 fishingCat = (m_Cat != null) ? m_Cat.GetStateClass<CharacterState_Fishing2>() : null;
			m_Rod.SetTension((fishingCat != null && fishingCat.IsPulling()) ? 1.0f : 0.5f);
		}

		if (m_TapTimer <= 0.0f && _IsTapped())
		{
			m_TapTimer = m_TapInterval;
			_Judge();
		}
	}

	private static bool _IsTapped()
	{
		if (Input.touchCount > 0)
		{
			return Input.GetTouch(0).phase == TouchPhase.Began;
		}
		return Input.GetMouseButtonDown(0);
	}

	private void _Judge()
	{
		if (m_Circle == null)
		{
			return;
		}
		int stars = m_Circle.GetStarCount(m_Fish.transform);
		if (stars > 0)
		{
			m_HitCount++;
			m_StarValue = stars;
			m_Circle.HitAnimation(m_HitCount);
			// The circle flies its stars to the gauge and lays the next circle itself.
			FishingCircleController hit = m_Circle;
			m_Circle = null;
			hit.HitCircleAction(_AddStar);
		}
		else
		{
			m_HitCount = 0;
			m_Fish.m_MissCount++;
			m_Circle.HitAnimation(0);
			if (m_Fish.m_MissCount >= m_MaxMissCount)
			{
				_Finish(false);
			}
		}
	}

	// One star point has reached the gauge.
	private void _AddStar()
	{
		if (!m_Fighting)
		{
			return;
		}
		m_Star += m_StarValue;
		FishingFightUI ui = FishingFightUI.sInstance;
		if (ui != null)
		{
			ui.SetGauge((float)m_Star / m_NeedStar);
		}
		if (m_Star >= m_NeedStar)
		{
			_Finish(true);
		}
	}

	private void _Finish(bool win)
	{
		Action<bool> onFinish = m_OnFinish;
		_End();
		if (onFinish != null)
		{
			onFinish(win);
		}
	}

	private void _End()
	{
		m_Fighting = false;
		m_OnFinish = null;
		if (m_Circle != null)
		{
			Destroy(m_Circle.gameObject);
			m_Circle = null;
		}
		if (m_Fish != null)
		{
			m_Fish.StopMove();
		}
		if (m_Rod != null)
		{
			m_Rod.SetTension(0.0f);
		}
		FishingFightUI ui = FishingFightUI.sInstance;
		if (ui != null)
		{
			ui.Close();
		}
		m_Fish = null;
		m_Cat = null;
	}
}
