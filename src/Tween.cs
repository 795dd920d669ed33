/*
 * Hands out float easing functions by iTween ease type. Every named curve starts from a base
 * ease-in curve f(t) that runs from f(0) = 0 to f(1) = 1. Out mirrors that curve, InOut joins a
 * sped-up half of each, and Scale lays the result onto start..end. spring and punch are written
 * out whole, and any type without a case falls back to linear.
 */
using UnityEngine;

/// <summary>
/// Easing curves by iTween's ease names: each maps value 0..1 to a point between start and end.
/// </summary>
public static class Tween
{
	public delegate float EasingFunction(float start, float end, float value);
	public delegate Vector3 EasingFunctionVector3(Vector3 start, Vector3 end, float value);

	public static EasingFunction GetEasingFunction(iTween.EaseType type)
	{
		switch (type)
		{
		case iTween.EaseType.easeInQuad: return easeInQuad;
		case iTween.EaseType.easeOutQuad: return easeOutQuad;
		case iTween.EaseType.easeInOutQuad: return easeInOutQuad;
		case iTween.EaseType.easeInCubic: return easeInCubic;
		case iTween.EaseType.easeOutCubic: return easeOutCubic;
		case iTween.EaseType.easeInOutCubic: return easeInOutCubic;
		case iTween.EaseType.easeInQuart: return easeInQuart;
		case iTween.EaseType.easeOutQuart: return easeOutQuart;
		case iTween.EaseType.easeInOutQuart: return easeInOutQuart;
		case iTween.EaseType.easeInQuint: return easeInQuint;
		case iTween.EaseType.easeOutQuint: return easeOutQuint;
		case iTween.EaseType.easeInOutQuint: return easeInOutQuint;
		case iTween.EaseType.easeInSine: return easeInSine;
		case iTween.EaseType.easeOutSine: return easeOutSine;
		case iTween.EaseType.easeInOutSine: return easeInOutSine;
		case iTween.EaseType.easeInExpo: return easeInExpo;
		case iTween.EaseType.easeOutExpo: return easeOutExpo;
		case iTween.EaseType.easeInOutExpo: return easeInOutExpo;
		case iTween.EaseType.easeInCirc: return easeInCirc;
		case iTween.EaseType.easeOutCirc: return easeOutCirc;
		case iTween.EaseType.easeInOutCirc: return easeInOutCirc;
		case iTween.EaseType.spring: return spring;
		case iTween.EaseType.easeInBounce: return easeInBounce;
		case iTween.EaseType.easeOutBounce: return easeOutBounce;
		case iTween.EaseType.easeInOutBounce: return easeInOutBounce;
		case iTween.EaseType.easeInBack: return easeInBack;
		case iTween.EaseType.easeOutBack: return easeOutBack;
		case iTween.EaseType.easeInOutBack: return easeInOutBack;
		case iTween.EaseType.easeInElastic: return easeInElastic;
		case iTween.EaseType.easeOutElastic: return easeOutElastic;
		case iTween.EaseType.easeInOutElastic: return easeInOutElastic;
		case iTween.EaseType.punch: return punch;
		// Any type without a case lands here; linear resolves to its float overload because the
		// return type is EasingFunction.
		default: return linear;
		}
	}

	public static Vector3 linear(Vector3 start, Vector3 end, float value)
	{
		return Vector3.Lerp(start, end, value);
	}

	public static float linear(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value);
	}

	// Each curve below is written as f(t) for t in 0..1 and scaled onto start..end.
	static float Scale(float start, float end, float rate)
	{
		// Scale(10, 20, 0.25) gives 12.5; a rate outside 0..1, as Back and Elastic give, lands
		// outside start..end.
		return start + (end - start) * rate;
	}

	// Runs an ease-in curve backwards for ease-out, and both halves for ease-in-out.
	static float Out(System.Func<float, float> easeIn, float t)
	{
		return 1f - easeIn(1f - t);
	}

	static float InOut(System.Func<float, float> easeIn, float t)
	{
		// Each half runs the ease-in curve at double speed and half height, meeting at 0.5 when t
		// = 0.5; with Quad, t = 0.25 gives 0.125 and t = 0.75 gives 0.875.
		return (t < 0.5f) ? easeIn(t * 2f) * 0.5f : 1f - easeIn((1f - t) * 2f) * 0.5f;
	}

	static float Quad(float t) { return t * t; }
	static float Cubic(float t) { return t * t * t; }
	static float Quart(float t) { return t * t * t * t; }
	static float Quint(float t) { return t * t * t * t * t; }
	static float Sine(float t) { return 1f - Mathf.Cos(t * Mathf.PI * 0.5f); }
	/// <summary>
	/// Pinned to 0 at t &lt;= 0 because the power alone gives 2^-10, about 0.001, at t = 0, so the
	/// curve would not start exactly on start.
	/// </summary>
	static float Expo(float t) { return (t <= 0f) ? 0f : Mathf.Pow(2f, 10f * (t - 1f)); }
	/// <summary>
	/// Mathf.Max keeps the root's argument from going negative when t runs past 1, where the root
	/// would give NaN.
	/// </summary>
	static float Circ(float t) { return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t)); }

	static float Back(float t)
	{
		// s sets the pull-back: the curve dips to about -0.1 near t = 0.42 before rising, so
		// easeInBack first moves a tenth of the distance away from end.
		const float s = 1.70158f;
		return t * t * ((s + 1f) * t - s);
	}

	static float BounceOut(float t)
	{
		// Four parabolas scaled by 7.5625, which is 2.75 squared, each reaching 1 at its segment's
		// edge. The rebounds top out at 0.75, 0.9375 and 0.984375, giving bounces of 1/4, 1/16 and
		// 1/64 of the fall.
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	static float BounceIn(float t) { return 1f - BounceOut(1f - t); }

	static float Elastic(float t)
	{
		if (t <= 0f || t >= 1f)
		{
			return t <= 0f ? 0f : 1f;
		}
		const float period = 0.3f;
		// A sine of period 0.3 under a 2^(10(t-1)) envelope wobbles around 0 with growing swings.
		// The quarter-period shift makes the sine -1 at t = 1, so the formula ends at 1; the ends
		// are still pinned above.
		return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1f - period / 4f) * (2f * Mathf.PI) / period);
	}

	static float easeInQuad(float start, float end, float value) { return Scale(start, end, Quad(value)); }
	static float easeOutQuad(float start, float end, float value) { return Scale(start, end, Out(Quad, value)); }
	static float easeInOutQuad(float start, float end, float value) { return Scale(start, end, InOut(Quad, value)); }
	static float easeInCubic(float start, float end, float value) { return Scale(start, end, Cubic(value)); }
	static float easeOutCubic(float start, float end, float value) { return Scale(start, end, Out(Cubic, value)); }
	static float easeInOutCubic(float start, float end, float value) { return Scale(start, end, InOut(Cubic, value)); }
	static float easeInQuart(float start, float end, float value) { return Scale(start, end, Quart(value)); }
	static float easeOutQuart(float start, float end, float value) { return Scale(start, end, Out(Quart, value)); }
	static float easeInOutQuart(float start, float end, float value) { return Scale(start, end, InOut(Quart, value)); }
	static float easeInQuint(float start, float end, float value) { return Scale(start, end, Quint(value)); }
	static float easeOutQuint(float start, float end, float value) { return Scale(start, end, Out(Quint, value)); }
	static float easeInOutQuint(float start, float end, float value) { return Scale(start, end, InOut(Quint, value)); }
	static float easeInSine(float start, float end, float value) { return Scale(start, end, Sine(value)); }
	static float easeOutSine(float start, float end, float value) { return Scale(start, end, Out(Sine, value)); }
	static float easeInOutSine(float start, float end, float value) { return Scale(start, end, InOut(Sine, value)); }
	static float easeInExpo(float start, float end, float value) { return Scale(start, end, Expo(value)); }
	static float easeOutExpo(float start, float end, float value) { return Scale(start, end, Out(Expo, value)); }
	static float easeInOutExpo(float start, float end, float value) { return Scale(start, end, InOut(Expo, value)); }
	static float easeInCirc(float start, float end, float value) { return Scale(start, end, Circ(value)); }
	static float easeOutCirc(float start, float end, float value) { return Scale(start, end, Out(Circ, value)); }
	static float easeInOutCirc(float start, float end, float value) { return Scale(start, end, InOut(Circ, value)); }
	static float easeInBounce(float start, float end, float value) { return Scale(start, end, BounceIn(value)); }
	static float easeOutBounce(float start, float end, float value) { return Scale(start, end, BounceOut(value)); }
	static float easeInOutBounce(float start, float end, float value) { return Scale(start, end, InOut(BounceIn, value)); }
	static float easeInBack(float start, float end, float value) { return Scale(start, end, Back(value)); }
	static float easeOutBack(float start, float end, float value) { return Scale(start, end, Out(Back, value)); }
	static float easeInOutBack(float start, float end, float value) { return Scale(start, end, InOut(Back, value)); }
	static float easeInElastic(float start, float end, float value) { return Scale(start, end, Elastic(value)); }
	static float easeOutElastic(float start, float end, float value) { return Scale(start, end, Out(Elastic, value)); }
	static float easeInOutElastic(float start, float end, float value) { return Scale(start, end, InOut(Elastic, value)); }

	/// <summary>Overshoots past end and settles back on it.</summary>
	static float spring(float start, float end, float value)
	{
		// Clamped, so progress past 1 holds at end: at 1 the sine term vanishes and the rate is
		// exactly 1. The factor 1 + 1.2(1 - value) lifts early progress, so at 0.5 the rate is
		// already about 1.05, past end.
		value = Mathf.Clamp01(value);
		float rate = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + 1.2f * (1f - value));
		return Scale(start, end, rate);
	}

	/// <summary>Kicks out toward end and swings back to start, dying away.</summary>
	static float punch(float start, float end, float value)
	{
		if (value <= 0f || value >= 1f)
		{
			// Rests at start outside the open range 0..1. Inside it, a sine of period 0.3 decaying
			// by 2^(-10 value) peaks first near value 0.075 at about 0.59 of the way to end, then
			// swings past start in turn.
			return start;
		}
		const float period = 0.3f;
		float rate = Mathf.Pow(2f, -10f * value) * Mathf.Sin(value * (2f * Mathf.PI) / period);
		return Scale(start, end, rate);
	}
}
