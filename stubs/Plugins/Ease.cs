// Stand-in for the outside easing snippet: Ease.EaseByType maps a fraction t onto [from, to]
// along the chosen curve (AI_SplineFollower uses it to turn a fraction of a spline into a distance).
public class Ease
{
	// Linear stays first: it is the value of an unset inspector field.
	public enum Easing
	{
		Linear
	}

	// t is not clamped: Linear past 1 goes on past "to", as a plain lerp does.
	public static float EaseByType(Easing type, float from, float to, float t)
	{
		return from + (to - from) * t;
	}
}
