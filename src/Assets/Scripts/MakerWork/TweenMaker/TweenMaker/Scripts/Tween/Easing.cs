/*
 * Builds easing curves from equations that map elapsed time t, start b, change c and duration d to
 * a value. Each family call wraps an in equation and an out equation into four IEasing objects in
 * the fixed order in, out, in-out, out-in. Every static class below exposes these as easeIn,
 * easeOut, easeInOut and easeOutIn. The combined curves feed each half doubled time and half the
 * change, so the first half ends at b + c/2, which is where the second half begins.
 */
using System;

/*----------------------------------------------------
* Easing
* Penner's equations: calculate(t, b, c, d) is the value at time t of a change c from b over d.
* In-out (and out-in) runs the first equation over the first half and the second over the rest.
*---------------------------------------------------*/
public class Easing : IEasing
{
	public delegate float Equation(float t, float b, float c, float d);

	private Equation _first;
	private Equation _second;

	public Easing(Equation first, Equation second = null)
	{
		_first = first;
		_second = second;
	}

	public float calculate(float t, float b, float c, float d)
	{
		if(_second == null) return _first(t, b, c, d);
		// Example: with d = 1, b = 0, c = 10 and t = 0.25, this calls _first(0.5, 0, 5, 1),
		// halfway through the first half-change.
		if(t < d / 2) return _first(t * 2, b, c / 2, d);
		// t * 2 - d maps the second half back onto 0..d. At t = 0.75 with d = 1 the second
		// equation gets t = 0.5, starting from b + 5 when c = 10.
		return _second(t * 2 - d, b + c / 2, c / 2, d);
	}

	internal static IEasing[] family(Equation easeIn, Equation easeOut)
	{
		return new IEasing[]{ new Easing(easeIn), new Easing(easeOut), new Easing(easeIn, easeOut), new Easing(easeOut, easeIn) };
	}

	internal static float power(float t, float b, float c, float d, int n)
	{
		// t / d is progress from 0 to 1, so n = 2 at half time gives b + c/4.
		return c * (float)Math.Pow(t / d, n) + b;
	}

	internal static float powerOut(float t, float b, float c, float d, int n)
	{
		// This mirrors power by measuring the remaining time d - t and subtracting that share from
		// c. With n = 2 at t = 0.25d it gives b + c - 0.5625c = b + 0.4375c.
		return c - power(d - t, 0, c, d, n) + b;
	}
}

public static class Linear
{
	public static readonly IEasing linear = new Easing((t, b, c, d) => c * t / d + b);
}

public static class Sine
{
	/// <summary>
	/// At half time the sine ease-in gives b + c(1 - cos 45°), about b + 0.29c, and the ease-out
	/// gives about b + 0.71c.
	/// </summary>
	private static readonly IEasing[] _e = Easing.family(
		(t, b, c, d) => -c * (float)Math.Cos(t / d * Math.PI / 2) + c + b,
		(t, b, c, d) => c * (float)Math.Sin(t / d * Math.PI / 2) + b);
	public static readonly IEasing easeIn = _e[0], easeOut = _e[1], easeInOut = _e[2], easeOutIn = _e[3];
}

public static class Quad
{
	private static readonly IEasing[] _e = Easing.family((t, b, c, d) => Easing.power(t, b, c, d, 2), (t, b, c, d) => Easing.powerOut(t, b, c, d, 2));
	public static readonly IEasing easeIn = _e[0], easeOut = _e[1], easeInOut = _e[2], easeOutIn = _e[3];
}

public static class Cubic
{
	private static readonly IEasing[] _e = Easing.family((t, b, c, d) => Easing.power(t, b, c, d, 3), (t, b, c, d) => Easing.powerOut(t, b, c, d, 3));
	public static readonly IEasing easeIn = _e[0], easeOut = _e[1], easeInOut = _e[2], easeOutIn = _e[3];
}

public static class Quart
{
	private static readonly IEasing[] _e = Easing.family((t, b, c, d) => Easing.power(t, b, c, d, 4), (t, b, c, d) => Easing.powerOut(t, b, c, d, 4));
	public static readonly IEasing easeIn = _e[0], easeOut = _e[1], easeInOut = _e[2], easeOutIn = _e[3];
}

public static class Quint
{
	private static readonly IEasing[] _e = Easing.family((t, b, c, d) => Easing.power(t, b, c, d, 5), (t, b, c, d) => Easing.powerOut(t, b, c, d, 5));
	public static readonly IEasing easeIn = _e[0], easeOut = _e[1], easeInOut = _e[2], easeOutIn = _e[3];
}

public static class Expo
{
	/// <summary>
	/// The guards pin the ends exactly. Without them, ease-in would give b + c/1024 at t = 0 and
	/// ease-out would give b + c(1 - 1/1024) at t = d.
	/// </summary>
	private static readonly IEasing[] _e = Easing.family(
		(t, b, c, d) => t <= 0 ? b : c * (float)Math.Pow(2, 10 * (t / d - 1)) + b,
		(t, b, c, d) => t >= d ? b + c : c * (1 - (float)Math.Pow(2, -10 * t / d)) + b);
	public static readonly IEasing easeIn = _e[0], easeOut = _e[1], easeInOut = _e[2], easeOutIn = _e[3];
}

public static class Circ
{
	/// <summary>
	/// Both equations expect t within 0..d. Outside that range the square root's argument turns
	/// negative and the result is NaN.
	/// </summary>
	private static readonly IEasing[] _e = Easing.family(
		(t, b, c, d) => -c * ((float)Math.Sqrt(1 - (t / d) * (t / d)) - 1) + b,
		(t, b, c, d) => c * (float)Math.Sqrt(1 - (t / d - 1) * (t / d - 1)) + b);
	public static readonly IEasing easeIn = _e[0], easeOut = _e[1], easeInOut = _e[2], easeOutIn = _e[3];
}

public static class Back
{
	/// <summary>
	/// 1.70158 is the default s passed to with. Each *With method builds a fresh family of four and
	/// returns one of them, so every call makes new objects.
	/// </summary>
	private static readonly IEasing[] _e = with(1.70158f);
	public static readonly IEasing easeIn = _e[0], easeOut = _e[1], easeInOut = _e[2], easeOutIn = _e[3];

	public static IEasing easeInWith(float overshoot) { return with(overshoot)[0]; }
	public static IEasing easeOutWith(float overshoot) { return with(overshoot)[1]; }
	public static IEasing easeInOutWith(float overshoot) { return with(overshoot)[2]; }
	public static IEasing easeOutInWith(float overshoot) { return with(overshoot)[3]; }

	/// <summary>
	/// t /= d rescales t to 0..1 before it is reused in the same expression. With the default s,
	/// ease-in dips to about b - 0.1c near 42% of the time before rising.
	/// </summary>
	private static IEasing[] with(float s)
	{
		return Easing.family(
			(t, b, c, d) => c * (t /= d) * t * ((s + 1) * t - s) + b,
			(t, b, c, d) => c * ((t = t / d - 1) * t * ((s + 1) * t + s) + 1) + b);
	}
}

// Amplitude in units of the change (at least 1), period in seconds (0: 0.3 of the duration).
public static class Elastic
{
	/// <summary>
	/// with(0, 0) falls back to the defaults inside wave: a period of 0.3 of each call's d and an
	/// amplitude of 1.
	/// </summary>
	private static readonly IEasing[] _e = with(0, 0);
	public static readonly IEasing easeIn = _e[0], easeOut = _e[1], easeInOut = _e[2], easeOutIn = _e[3];

	public static IEasing easeInWith(float amplitude, float period) { return with(amplitude, period)[0]; }
	public static IEasing easeOutWith(float amplitude, float period) { return with(amplitude, period)[1]; }
	public static IEasing easeInOutWith(float amplitude, float period) { return with(amplitude, period)[2]; }
	public static IEasing easeOutInWith(float amplitude, float period) { return with(amplitude, period)[3]; }

	private static IEasing[] with(float a, float p)
	{
		// Ease-in mirrors ease-out in time. t - d runs from -d to 0 and decay 10 makes the wave
		// grow toward the end, where ease-out's wave shrinks.
		return Easing.family(
			(t, b, c, d) => t <= 0 ? b : t >= d ? b + c : b - wave(t - d, c, d, a, p, 10),
			(t, b, c, d) => t <= 0 ? b : t >= d ? b + c : b + c + wave(t, c, d, a, p, -10));
	}

	private static float wave(float t, float c, float d, float a, float p, float decay)
	{
		// These are per-call local copies, so the a and p captured by the lambdas stay as given
		// and the default period follows each call's own d.
		if(p == 0) p = d * 0.3f;
		if(a < 1) a = 1;
		// s is a phase shift. With a = 1, Asin(1) = π/2, so s is a quarter period, p/4.
		float s = p / (2 * (float)Math.PI) * (float)Math.Asin(1 / a);
		// At t = 0 with a = 1 the sine is Sin(-π/2) = -1, so ease-out starts at b + c - c = b.
		return a * c * (float)Math.Pow(2, decay * t / d) * (float)Math.Sin((t - s) * 2 * Math.PI / p);
	}
}

public static class Bounce
{
	/// <summary>
	/// Ease-in is bounceOut mirrored: it runs bounceOut on the remaining time d - t and subtracts
	/// that from c.
	/// </summary>
	private static readonly IEasing[] _e = Easing.family((t, b, c, d) => c - bounceOut(d - t, 0, c, d) + b, bounceOut);
	public static readonly IEasing easeIn = _e[0], easeOut = _e[1], easeInOut = _e[2], easeOutIn = _e[3];

	private static float bounceOut(float t, float b, float c, float d)
	{
		// Four parabolic arcs split progress at 1/2.75, 2/2.75 and 2.5/2.75. 7.5625 is 2.75
		// squared, so the first arc reaches exactly c at 1/2.75. The later arcs bottom out at
		// 0.75, 0.9375 and 0.984375 of c, and the last one reaches c at t = 1.
		if((t /= d) < 1 / 2.75f) return c * (7.5625f * t * t) + b;
		if(t < 2 / 2.75f) return c * (7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f) + b;
		if(t < 2.5f / 2.75f) return c * (7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f) + b;
		return c * (7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f) + b;
	}
}
