// Stand-in for the outside Mathfx interpolation snippet: the three curves AI_Player uses for its
// intro slide and the rise and fall of a jump. t is clamped to [0, 1].
using System;

public static class Mathfx
{
	// Straight interpolation.
	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * Clamp01(t);
	}

	// Sine ease-out: quick at the start, flat at the end (the jump slows toward its peak).
	public static float Sinerp(float from, float to, float t)
	{
		return Lerp(from, to, (float)Math.Sin(Clamp01(t) * Math.PI * 0.5));
	}

	// Cosine ease-in: flat at the start, quick at the end (the fall speeds up toward the ground).
	public static float Coserp(float from, float to, float t)
	{
		return Lerp(from, to, 1f - (float)Math.Cos(Clamp01(t) * Math.PI * 0.5));
	}

	static float Clamp01(float t)
	{
		return t < 0f ? 0f : (t > 1f ? 1f : t);
	}
}
