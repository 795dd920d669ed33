using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The big Christmas church: a tap (or, now and then, the church itself) calls a choir and an audience.
/// The singers walk in to their places; once they are there (or the wait is over) the concert plays
/// for a while, the audience cheering, and then everybody goes home.
/// </summary>
public class Xmas2015BigChurch : DecopartsManager
{
	/// <summary>One point of a singer's way, on the map in a SingerParam (from the church's centre as set).</summary>
	[Serializable]
	public class Route
	{
		public Vector3 Point;
		public CharaAnime Anime = CharaAnime.Walk;
		/// <summary>The way ends at this point.</summary>
		public bool End;
	}

	[Serializable]
	public class SingerDefine
	{
		public Vector3 EntryPoint;
		public Vector3 ActionPoint;
		public Vector3 ExitPoint;
		public List<Route> Routes = new List<Route>();
	}

	[Serializable]
	public class AudienceDefine
	{
		public Vector3 EntryPoint;
		public Vector3 ThreholdPoint;
		public Vector3 MiddlePoint;
		public Vector3 ActionPoint;
		public Vector3 ExitPoint;
	}

	/// <summary>Points from the church's position.</summary>
	public class AudienceParam
	{
		public Xmas2015BigChurch Instance;
		public Vector3 EntryPoint;
		public Vector3 ThreholdPoint;
		public Vector3 MiddlePoint;
		public Vector3 ActionPoint;
		public Vector3 ExitPoint;
	}

	/// <summary>Points from the church's position; the ways on the map.</summary>
	public class SingerParam
	{
		public Xmas2015BigChurch Instance;
		public Vector3 EntryPoint;
		public Vector3 ActionPoint;
		public Vector3 ExitPoint;
		public List<Route> Routes;
		/// <summary>The way back from the singer's place to its entry.</summary>
		public List<Route> ReverseRoutes;
		/// <summary>The singer's place in the choir.</summary>
		public int Index;
	}

	[SerializeField] private SingerDefine[] m_Singers = new SingerDefine[0];
	[SerializeField] private AudienceDefine[] m_Audiences = new AudienceDefine[0];
	[SerializeField] private float m_MaxWaitTime = 20f;
	[SerializeField] private float m_WaitActionInterval = 0.5f;
	[SerializeField] private float m_DefaultSpeed = 1f;
	/// <summary>Seconds the concert plays.</summary>
	[SerializeField] private float m_ConcertTime = 20f;
	/// <summary>Seconds between concerts the church starts by itself.</summary>
	[SerializeField] private float m_MinConcertInterval = 120f;
	[SerializeField] private float m_MaxConcertInterval = 240f;
	/// <summary>The bells, played through the concert.</summary>
	[SerializeField] private Animation m_BellAnimation;

	private CharacterState_Decoparts_Xmas2015BigChurchSinger[] m_AssignedSingers;
	private bool m_Concert;
	private float m_NextConcert;

	/// <summary>True while the concert plays.</summary>
	public bool Playing { get; private set; }
	/// <summary>True while the choir sings (the audience waits for it to end).</summary>
	public bool Singing { get; set; }
	/// <summary>Seconds a singer waits in its place for the concert.</summary>
	public float MaxWaitTime { get { return m_MaxWaitTime; } }
	public float WaitActionInterval { get { return m_WaitActionInterval; } }
	/// <summary>Units a second a singer walks its way.</summary>
	public float DefaultSpeed { get { return m_DefaultSpeed; } }

	protected override void Awake()
	{
		base.Awake();
		m_AssignedSingers = new CharacterState_Decoparts_Xmas2015BigChurchSinger[m_Singers.Length];
		m_NextConcert = UnityEngine.Random.Range(m_MinConcertInterval, m_MaxConcertInterval);
	}

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_Audiences.Select(a => a.EntryPoint).ToArray());
	}

	public override bool IsBusy()
	{
		return m_Concert;
	}

	public override bool IsAllBusy()
	{
		return m_Concert;
	}

	public override bool IsPlayingAnimation()
	{
		return Playing;
	}

	/// <summary>A singer is in its place.</summary>
	public void SingerAssign(CharacterState_Decoparts_Xmas2015BigChurchSinger singer, SingerParam param)
	{
		if (param.Index >= 0 && param.Index < m_AssignedSingers.Length) {
			m_AssignedSingers[param.Index] = singer;
		}
	}

	public void PlayCheerSE()
	{
		if (!objManager.IsFixed()) {
			return;
		}
		SoundManager.SE[] voices = {
			SoundManager.SE.CatVoice1,
			SoundManager.SE.CatVoice2,
			SoundManager.SE.CatVoice3,
			SoundManager.SE.CatVoice4,
			SoundManager.SE.CatVoice5,
		};
		var se = voices[UnityEngine.Random.Range(0, voices.Length)];
		if (!SoundManager.GetInstance().IsPlayingSE(se)) {
			SoundManager.GetInstance().Play(se);
		}
	}

	public override void TapAction()
	{
		base.TapAction();
		_StartConcert();
	}

	protected override void Update()
	{
		base.Update();
		if (m_Concert || !objManager.IsFixed()) {
			return;
		}
		m_NextConcert -= Time.deltaTime;
		if (m_NextConcert < 0f) {
			_StartConcert();
		}
	}

	private void _StartConcert()
	{
		if (m_Concert || m_Singers.Length == 0 || !objManager.IsFixed()) {
			return;
		}
		m_Concert = true;
		StartCoroutine(_Concert());
	}

	private IEnumerator _Concert()
	{
		for (int i = 0; i < m_AssignedSingers.Length; ++i) {
			m_AssignedSingers[i] = null;
		}
		var singers = CatController.GetNearFreeWalkCat(transform.localPosition, m_Singers.Length, null, true);
		for (int i = 0; i < singers.Length; ++i) {
			singers[i].ChangeState(CharacterState.Decoparts_Xmas2015BigChurchSinger, _CreateSingerParam(i));
		}
		var audiences = CatController.GetNearFreeWalkCat(transform.localPosition, m_Audiences.Length, singers, true);
		for (int i = 0; i < audiences.Length; ++i) {
			audiences[i].ChangeState(CharacterState.Decoparts_Xmas2015BigChurchAudience, _CreateAudienceParam(i));
		}

		// The concert starts when the singers called are in their places, or when the wait is over
		// with at least one there.
		float wait = m_MaxWaitTime;
		while (wait > 0f && objManager.IsFixed() && m_AssignedSingers.Count(s => s != null) < singers.Length) {
			wait -= Time.deltaTime;
			yield return null;
		}
		if (singers.Length > 0 && m_AssignedSingers.Any(s => s != null) && objManager.IsFixed()) {
			Playing = true;
			PlayBGM();
			if (m_BellAnimation != null) {
				m_BellAnimation.Play();
			}
			float t = 0f;
			while (t < m_ConcertTime && objManager.IsFixed()) {
				t += Time.deltaTime;
				yield return null;
			}
			Playing = false;
			StopBGM();
			if (m_BellAnimation != null) {
				m_BellAnimation.Stop();
			}
			// Lets the choir leave before another concert can be called.
			float leave = 10f;
			while (Singing && leave > 0f) {
				leave -= Time.deltaTime;
				yield return null;
			}
		}
		Singing = false;
		m_NextConcert = UnityEngine.Random.Range(m_MinConcertInterval, m_MaxConcertInterval);
		m_Concert = false;
	}

	private SingerParam _CreateSingerParam(int index)
	{
		var define = m_Singers[index];
		var param = new SingerParam();
		param.Instance = this;
		param.Index = index;
		param.EntryPoint = RevisionTurn(define.EntryPoint);
		param.ActionPoint = RevisionTurn(define.ActionPoint);
		param.ExitPoint = RevisionTurn(define.ExitPoint);
		param.Routes = define.Routes.ConvertAll(r => _ToMap(r.Point, r.Anime, r.End));
		// Back the same way: the points before the singer's place, in reverse, then its entry.
		param.ReverseRoutes = new List<Route>();
		for (int i = define.Routes.Count - 2; i >= 0; --i) {
			param.ReverseRoutes.Add(_ToMap(define.Routes[i].Point, define.Routes[i].Anime, false));
		}
		param.ReverseRoutes.Add(_ToMap(define.EntryPoint, CharaAnime.Walk, false));
		return param;
	}

	private Route _ToMap(Vector3 point, CharaAnime anime, bool end)
	{
		var route = new Route();
		route.Point = TransformPoint(point);
		route.Anime = anime;
		route.End = end;
		return route;
	}

	private AudienceParam _CreateAudienceParam(int index)
	{
		var define = m_Audiences[index];
		var param = new AudienceParam();
		param.Instance = this;
		param.EntryPoint = RevisionTurn(define.EntryPoint);
		param.ThreholdPoint = RevisionTurn(define.ThreholdPoint);
		param.MiddlePoint = RevisionTurn(define.MiddlePoint);
		param.ActionPoint = RevisionTurn(define.ActionPoint);
		param.ExitPoint = RevisionTurn(define.ExitPoint);
		return param;
	}
}
