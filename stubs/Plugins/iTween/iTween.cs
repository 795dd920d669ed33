// Stand-in for iTween: tweens of position, scale, rotation and plain values that run over frames
// as an iTween component added to their target, with ease curves, delay, looping, local or world
// space, and onstart / onupdate / oncomplete sent as messages with their params.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	enum Kind
	{
		Move,
		Scale,
		Rotate,
		Value,
		ShakePosition,
		ShakeRotation,
	}

	private Kind m_Kind;
	private Hashtable m_Args;	// keys in lower case
	private float m_Delay;
	private float m_Time;
	private float m_Running;
	private EaseType m_Ease;
	private LoopType m_Loop;
	private bool m_Local;
	private bool m_Started;
	private bool m_Reverse;
	private bool m_Stopped;
	private Vector3 m_From;			// start value; for shakes the pose to return to
	private Vector3 m_To;			// end value; for shakes the amount
	private Vector3[] m_Path;		// control points of a path move
	private Quaternion m_FromRotation;
	private object m_ValueFrom;
	private object m_ValueTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	// "position" or x/y/z, or "path" (Vector3[], with "movetopath"); "time" or "speed"; "islocal".
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	// "scale" or x/y/z, as local scale.
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	// "rotation" (Euler angles) or x/y/z, each axis the short way round; "islocal".
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate);
	}

	// "from" / "to" (float, Vector2, Vector3, Color or Rect); each frame's value goes to onupdate.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value);
	}

	// "amount" or x/y/z: random offsets that die down over the time, then the start pose again.
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ShakePosition);
	}

	// "amount" or x/y/z in degrees, about "space" (Self by default).
	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ShakeRotation);
	}

	/// <summary>
	/// Ends every tween on target where it stands, without oncomplete.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	/// <summary>
	/// The length of the smooth curve through path (at least two points).
	/// </summary>
	public static float PathLength(Vector3[] path)
	{
		Vector3[] points = ControlPoints(path);
		int steps = path.Length * 20;
		float length = 0.0f;
		Vector3 previous = Interp(points, 0.0f);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 point = Interp(points, (float)i / steps);
			length += Vector3.Distance(previous, point);
			previous = point;
		}
		return length;
	}

	/// <summary>
	/// The point at percent (0 to 1) along the smooth curve through path; each stretch between
	/// two points takes an equal share.
	/// </summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		return Interp(ControlPoints(path), percent);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.Init(kind, args);
	}

	void Init(Kind kind, Hashtable args)
	{
		m_Kind = kind;
		m_Args = new Hashtable();
		foreach (DictionaryEntry entry in args)
		{
			m_Args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		}
		m_Time = GetFloat("time", 1.0f);
		m_Delay = GetFloat("delay", 0.0f);
		m_Ease = EaseType.easeOutExpo;
		if (m_Args["easetype"] is EaseType)
		{
			m_Ease = (EaseType)m_Args["easetype"];
		}
		else if (m_Args["easetype"] is string)
		{
			m_Ease = (EaseType)Enum.Parse(typeof(EaseType), (string)m_Args["easetype"], true);
		}
		m_Loop = LoopType.none;
		if (m_Args["looptype"] is LoopType)
		{
			m_Loop = (LoopType)m_Args["looptype"];
		}
		else if (m_Args["looptype"] is string)
		{
			m_Loop = (LoopType)Enum.Parse(typeof(LoopType), (string)m_Args["looptype"], true);
		}
		m_Local = m_Args["islocal"] is bool && (bool)m_Args["islocal"];
	}

	void Update()
	{
		if (m_Stopped)
		{
			return;
		}
		if (m_Args == null)
		{
			// A copy made by Instantiate has no tween of its own.
			Dispose();
			return;
		}
		if (!m_Started)
		{
			if (m_Delay > 0.0f)
			{
				m_Delay -= Time.deltaTime;
				if (m_Delay > 0.0f)
				{
					return;
				}
			}
			TweenStart();
		}
		m_Running += Time.deltaTime;
		float percent = m_Time > 0.0f ? Mathf.Clamp01(m_Running / m_Time) : 1.0f;
		Apply(m_Reverse ? 1.0f - percent : percent);
		if (percent >= 1.0f)
		{
			if (m_Loop == LoopType.none)
			{
				Dispose();
			}
			else
			{
				m_Running = 0.0f;
				m_Reverse = m_Loop == LoopType.pingPong && !m_Reverse;
			}
			CallBack("oncomplete", m_Args["oncompleteparams"]);
		}
	}

	// Start values are taken when the delay is over; the new tween ends a running one of its kind.
	void TweenStart()
	{
		m_Started = true;
		if (m_Kind != Kind.Value)
		{
			foreach (iTween other in GetComponents<iTween>())
			{
				if (other != this && other.m_Started && !other.m_Stopped && other.m_Kind == m_Kind)
				{
					other.Dispose();
				}
			}
		}
		switch (m_Kind)
		{
		case Kind.Move:
			m_From = m_Local ? transform.localPosition : transform.position;
			if (m_Args["path"] is Vector3[])
			{
				Vector3[] nodes = (Vector3[])m_Args["path"];
				bool moveToPath = !(m_Args["movetopath"] is bool) || (bool)m_Args["movetopath"];
				if (moveToPath && nodes[0] != m_From)
				{
					Vector3[] withStart = new Vector3[nodes.Length + 1];
					withStart[0] = m_From;
					Array.Copy(nodes, 0, withStart, 1, nodes.Length);
					nodes = withStart;
				}
				m_Path = ControlPoints(nodes);
				SetTimeFromSpeed(PathLength(nodes));
			}
			else
			{
				m_To = TargetVector("position", m_From);
				SetTimeFromSpeed(Vector3.Distance(m_From, m_To));
			}
			break;
		case Kind.Scale:
			m_From = transform.localScale;
			m_To = TargetVector("scale", m_From);
			break;
		case Kind.Rotate:
			m_From = m_Local ? transform.localEulerAngles : transform.eulerAngles;
			Vector3 end = TargetVector("rotation", m_From);
			m_To = m_From + new Vector3(DeltaAngle(m_From.x, end.x), DeltaAngle(m_From.y, end.y), DeltaAngle(m_From.z, end.z));
			break;
		case Kind.Value:
			m_ValueFrom = m_Args["from"];
			m_ValueTo = m_Args["to"];
			break;
		case Kind.ShakePosition:
			m_From = m_Local ? transform.localPosition : transform.position;
			m_To = TargetVector("amount", Vector3.zero);
			break;
		case Kind.ShakeRotation:
			m_FromRotation = transform.rotation;
			m_To = TargetVector("amount", Vector3.zero);
			break;
		}
		CallBack("onstart", m_Args["onstartparams"]);
	}

	void SetTimeFromSpeed(float distance)
	{
		if (m_Args.Contains("speed"))
		{
			m_Time = distance / GetFloat("speed", 1.0f);
		}
	}

	void Apply(float percent)
	{
		float e = Ease(m_Ease, percent);
		switch (m_Kind)
		{
		case Kind.Move:
			Vector3 position = m_Path != null ? Interp(m_Path, e) : Lerp(m_From, m_To, e);
			if (m_Local)
			{
				transform.localPosition = position;
			}
			else
			{
				transform.position = position;
			}
			break;
		case Kind.Scale:
			transform.localScale = Lerp(m_From, m_To, e);
			break;
		case Kind.Rotate:
			Vector3 angles = Lerp(m_From, m_To, e);
			if (m_Local)
			{
				transform.localRotation = Quaternion.Euler(angles.x, angles.y, angles.z);
			}
			else
			{
				transform.rotation = Quaternion.Euler(angles.x, angles.y, angles.z);
			}
			break;
		case Kind.Value:
			CallBack("onupdate", ValueAt(e));
			return;
		case Kind.ShakePosition:
			Vector3 shaken = m_From + (percent < 1.0f ? RandomOffset(m_To * (1.0f - percent)) : Vector3.zero);
			if (m_Local)
			{
				transform.localPosition = shaken;
			}
			else
			{
				transform.position = shaken;
			}
			break;
		case Kind.ShakeRotation:
			Vector3 turn = percent < 1.0f ? RandomOffset(m_To * (1.0f - percent)) : Vector3.zero;
			Quaternion shake = Quaternion.Euler(turn.x, turn.y, turn.z);
			bool world = m_Args["space"] is Space && (Space)m_Args["space"] == Space.World;
			transform.rotation = world ? shake * m_FromRotation : m_FromRotation * shake;
			break;
		}
		CallBack("onupdate", m_Args["onupdateparams"]);
	}

	object ValueAt(float e)
	{
		if (m_ValueFrom is Vector3)
		{
			return Lerp((Vector3)m_ValueFrom, (Vector3)m_ValueTo, e);
		}
		if (m_ValueFrom is Vector2)
		{
			Vector2 a = (Vector2)m_ValueFrom;
			Vector2 b = (Vector2)m_ValueTo;
			return new Vector2(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e));
		}
		if (m_ValueFrom is Color)
		{
			Color a = (Color)m_ValueFrom;
			Color b = (Color)m_ValueTo;
			return new Color(Lerp(a.r, b.r, e), Lerp(a.g, b.g, e), Lerp(a.b, b.b, e), Lerp(a.a, b.a, e));
		}
		if (m_ValueFrom is Rect)
		{
			Rect a = (Rect)m_ValueFrom;
			Rect b = (Rect)m_ValueTo;
			return new Rect(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e), Lerp(a.width, b.width, e), Lerp(a.height, b.height, e));
		}
		return Lerp(Convert.ToSingle(m_ValueFrom), Convert.ToSingle(m_ValueTo), e);
	}

	// The Vector3 under key, else current with the axes given as "x", "y", "z".
	Vector3 TargetVector(string key, Vector3 current)
	{
		if (m_Args[key] is Vector3)
		{
			return (Vector3)m_Args[key];
		}
		return new Vector3(GetFloat("x", current.x), GetFloat("y", current.y), GetFloat("z", current.z));
	}

	float GetFloat(string key, float fallback)
	{
		return m_Args.Contains(key) ? Convert.ToSingle(m_Args[key]) : fallback;
	}

	// Sends the named message to its target (the tweened object unless "...target" names one).
	void CallBack(string key, object param)
	{
		string method = m_Args[key] as string;
		if (method == null)
		{
			return;
		}
		GameObject target = m_Args[key + "target"] as GameObject;
		if ((object)target == null)
		{
			target = gameObject;
		}
		if (target == null)
		{
			return;
		}
		if (param == null)
		{
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Dispose()
	{
		m_Stopped = true;
		Destroy(this);
	}

	static Vector3 RandomOffset(Vector3 amount)
	{
		return new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z));
	}

	// The turn from a to b the short way round, in degrees (-180 to 180).
	static float DeltaAngle(float a, float b)
	{
		float d = (b - a) % 360.0f;
		if (d > 180.0f)
		{
			d -= 360.0f;
		}
		else if (d < -180.0f)
		{
			d += 360.0f;
		}
		return d;
	}

	static float Lerp(float a, float b, float e)
	{
		return a + (b - a) * e;
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float e)
	{
		return new Vector3(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e), Lerp(a.z, b.z, e));
	}

	// The path with a point added at each end, so the curve runs through every given point
	// (a closed path wraps round instead).
	static Vector3[] ControlPoints(Vector3[] path)
	{
		int n = path.Length;
		Vector3[] points = new Vector3[n + 2];
		Array.Copy(path, 0, points, 1, n);
		if (n > 2 && path[0] == path[n - 1])
		{
			points[0] = path[n - 2];
			points[n + 1] = path[1];
		}
		else
		{
			points[0] = path[0] + (path[0] - path[1]);
			points[n + 1] = path[n - 1] + (path[n - 1] - path[n - 2]);
		}
		return points;
	}

	// Catmull-Rom curve through points[1] .. points[Length - 2].
	static Vector3 Interp(Vector3[] points, float t)
	{
		int sections = points.Length - 3;
		int current = Mathf.Clamp(Mathf.FloorToInt(t * sections), 0, sections - 1);
		float u = t * sections - current;
		Vector3 a = points[current];
		Vector3 b = points[current + 1];
		Vector3 c = points[current + 2];
		Vector3 d = points[current + 3];
		return 0.5f * ((-a + 3.0f * b - 3.0f * c + d) * (u * u * u)
			+ (2.0f * a - 5.0f * b + 4.0f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2.0f * b);
	}

	/// <summary>
	/// The eased fraction at t (0 to 1): 0 at the start, 1 at the end, beyond them where the
	/// curve overshoots (back, elastic, spring); punch swings and comes back to 0.
	/// </summary>
	static float Ease(EaseType type, float t)
	{
		const float back = 1.70158f;
		switch (type)
		{
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutQuad: return t * (2.0f - t);
		case EaseType.easeInOutQuad: return t < 0.5f ? 2.0f * t * t : 1.0f - 2.0f * (1.0f - t) * (1.0f - t);
		case EaseType.easeInCubic: return t * t * t;
		case EaseType.easeOutCubic: return 1.0f - Mathf.Pow(1.0f - t, 3.0f);
		case EaseType.easeInOutCubic: return t < 0.5f ? 4.0f * t * t * t : 1.0f - 4.0f * Mathf.Pow(1.0f - t, 3.0f);
		case EaseType.easeInQuart: return Mathf.Pow(t, 4.0f);
		case EaseType.easeOutQuart: return 1.0f - Mathf.Pow(1.0f - t, 4.0f);
		case EaseType.easeInOutQuart: return t < 0.5f ? 8.0f * Mathf.Pow(t, 4.0f) : 1.0f - 8.0f * Mathf.Pow(1.0f - t, 4.0f);
		case EaseType.easeInQuint: return Mathf.Pow(t, 5.0f);
		case EaseType.easeOutQuint: return 1.0f - Mathf.Pow(1.0f - t, 5.0f);
		case EaseType.easeInOutQuint: return t < 0.5f ? 16.0f * Mathf.Pow(t, 5.0f) : 1.0f - 16.0f * Mathf.Pow(1.0f - t, 5.0f);
		case EaseType.easeInSine: return 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f);
		case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
		case EaseType.easeInOutSine: return 0.5f * (1.0f - Mathf.Cos(t * Mathf.PI));
		case EaseType.easeInExpo: return t <= 0.0f ? 0.0f : Mathf.Pow(2.0f, 10.0f * (t - 1.0f));
		case EaseType.easeOutExpo: return t >= 1.0f ? 1.0f : 1.0f - Mathf.Pow(2.0f, -10.0f * t);
		case EaseType.easeInOutExpo:
			if (t <= 0.0f || t >= 1.0f)
			{
				return t <= 0.0f ? 0.0f : 1.0f;
			}
			return t < 0.5f ? 0.5f * Mathf.Pow(2.0f, 20.0f * t - 10.0f) : 1.0f - 0.5f * Mathf.Pow(2.0f, -20.0f * t + 10.0f);
		case EaseType.easeInCirc: return 1.0f - Mathf.Sqrt(1.0f - t * t);
		case EaseType.easeOutCirc: return Mathf.Sqrt(1.0f - (t - 1.0f) * (t - 1.0f));
		case EaseType.easeInOutCirc:
			return t < 0.5f ? 0.5f * (1.0f - Mathf.Sqrt(1.0f - 4.0f * t * t)) : 0.5f * (1.0f + Mathf.Sqrt(1.0f - (2.0f * t - 2.0f) * (2.0f * t - 2.0f)));
		case EaseType.spring: return 1.0f - Mathf.Cos(t * Mathf.PI * 4.5f) * (float)Math.Exp(-6.0f * t);
		case EaseType.easeInBounce: return 1.0f - BounceOut(1.0f - t);
		case EaseType.easeOutBounce: return BounceOut(t);
		case EaseType.easeInOutBounce: return t < 0.5f ? 0.5f * (1.0f - BounceOut(1.0f - 2.0f * t)) : 0.5f + 0.5f * BounceOut(2.0f * t - 1.0f);
		case EaseType.easeInBack: return t * t * ((back + 1.0f) * t - back);
		case EaseType.easeOutBack:
			float o = t - 1.0f;
			return o * o * ((back + 1.0f) * o + back) + 1.0f;
		case EaseType.easeInOutBack:
			const float s = back * 1.525f;
			float d = t * 2.0f;
			if (d < 1.0f)
			{
				return 0.5f * d * d * ((s + 1.0f) * d - s);
			}
			d -= 2.0f;
			return 0.5f * (d * d * ((s + 1.0f) * d + s) + 2.0f);
		case EaseType.easeInElastic:
			if (t <= 0.0f || t >= 1.0f)
			{
				return t <= 0.0f ? 0.0f : 1.0f;
			}
			return -Mathf.Pow(2.0f, 10.0f * (t - 1.0f)) * Mathf.Sin((t - 1.075f) * 2.0f * Mathf.PI / 0.3f);
		case EaseType.easeOutElastic:
			if (t <= 0.0f || t >= 1.0f)
			{
				return t <= 0.0f ? 0.0f : 1.0f;
			}
			return Mathf.Pow(2.0f, -10.0f * t) * Mathf.Sin((t - 0.075f) * 2.0f * Mathf.PI / 0.3f) + 1.0f;
		case EaseType.easeInOutElastic:
			if (t <= 0.0f || t >= 1.0f)
			{
				return t <= 0.0f ? 0.0f : 1.0f;
			}
			float h = 2.0f * t - 1.0f;
			float wave = Mathf.Sin((h - 0.1125f) * 2.0f * Mathf.PI / 0.45f);
			return h < 0.0f ? -0.5f * Mathf.Pow(2.0f, 10.0f * h) * wave : 0.5f * Mathf.Pow(2.0f, -10.0f * h) * wave + 1.0f;
		case EaseType.punch:
			if (t <= 0.0f || t >= 1.0f)
			{
				return 0.0f;
			}
			return Mathf.Pow(2.0f, -10.0f * t) * Mathf.Sin(t * 2.0f * Mathf.PI / 0.3f);
		default:
			return t;
		}
	}

	static float BounceOut(float t)
	{
		const float k = 7.5625f;
		if (t < 1.0f / 2.75f)
		{
			return k * t * t;
		}
		if (t < 2.0f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return k * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return k * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}
}
