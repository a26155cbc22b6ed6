// Stand-in for the outside easing snippet: Ease.EaseByType maps a fraction t onto [from, to]
// along the chosen curve (AI_SplineFollower uses it to turn a fraction of a spline into a distance).
using System;

public class Ease
{
	// Linear stays first: it is the value of an unset inspector field.
	public enum Easing
	{
		Linear,
		QuadIn,
		QuadOut,
		QuadInOut,
		CubicIn,
		CubicOut,
		CubicInOut,
		SineIn,
		SineOut,
		SineInOut
	}

	// t is not clamped: Linear past 1 goes on past "to", as a plain lerp does.
	public static float EaseByType(Easing type, float from, float to, float t)
	{
		return from + (to - from) * Curve(type, t);
	}

	static float Curve(Easing type, float t)
	{
		switch (type)
		{
			case Easing.QuadIn: return t * t;
			case Easing.QuadOut: return t * (2f - t);
			case Easing.QuadInOut: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case Easing.CubicIn: return t * t * t;
			case Easing.CubicOut: return 1f - (1f - t) * (1f - t) * (1f - t);
			case Easing.CubicInOut: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case Easing.SineIn: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case Easing.SineOut: return (float)Math.Sin(t * Math.PI / 2);
			case Easing.SineInOut: return 0.5f - 0.5f * (float)Math.Cos(t * Math.PI);
			default: return t;
		}
	}
}
