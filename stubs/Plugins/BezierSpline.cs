// Stand-in for the outside Bezier spline snippet: the BezierSplineComponent behaviour placed on a
// track block's lane objects, and BaseSpline with its SplineIterator, which walks the spline by
// distance (arc length) and gives world positions.
using UnityEngine;

public class BezierSplineComponent : MonoBehaviour
{
	// Control points in this object's local space: the start point, then three points per cubic
	// segment (first handle, second handle, segment end), so 4, 7, 10... points. Two points make a
	// straight line.
	public Vector3[] points = new Vector3[0];

	private BaseSpline spline;
	private Vector3[] pointsBuilt;

	// Built on first use, and again whenever a new array is assigned to points.
	public BaseSpline Spline
	{
		get
		{
			if (spline == null || pointsBuilt != points)
			{
				spline = new BaseSpline(points);
				pointsBuilt = points;
			}
			return spline;
		}
	}
}

public class BaseSpline
{
	const int SamplesPerSegment = 32;

	readonly Vector3[] tvPoints;
	readonly int iSegments;
	// fCumul[i] = arc length from the start to the sample i (parameter i / SamplesPerSegment).
	readonly float[] fCumul;

	public float Length { get; private set; }

	public BaseSpline(Vector3[] _points)
	{
		if (_points == null || _points.Length == 0)
			_points = new Vector3[] { Vector3.zero };
		if (_points.Length == 2)
			_points = new Vector3[] { _points[0], Vector3.Lerp(_points[0], _points[1], 1f / 3f), Vector3.Lerp(_points[0], _points[1], 2f / 3f), _points[1] };
		tvPoints = (Vector3[])_points.Clone();
		iSegments = (tvPoints.Length - 1) / 3;

		fCumul = new float[iSegments * SamplesPerSegment + 1];
		Vector3 vPrev = tvPoints[0];
		for (int i = 1; i < fCumul.Length; i++)
		{
			Vector3 v = Evaluate((float)i / SamplesPerSegment);
			fCumul[i] = fCumul[i - 1] + Vector3.Magnitude(v - vPrev);
			vPrev = v;
		}
		Length = fCumul[fCumul.Length - 1];
	}

	public SplineIterator GetIterator()
	{
		return new SplineIterator(this);
	}

	// u runs from 0 to iSegments: the integer part picks the segment, the rest is its parameter.
	Vector3 Evaluate(float u)
	{
		if (iSegments == 0)
			return tvPoints[0];
		int s = Mathf.Clamp(Mathf.FloorToInt(u), 0, iSegments - 1);
		float t = Mathf.Clamp(u - s, 0f, 1f);
		float mt = 1f - t;
		Vector3 a = tvPoints[s * 3], b = tvPoints[s * 3 + 1], c = tvPoints[s * 3 + 2], d = tvPoints[s * 3 + 3];
		return a * (mt * mt * mt) + b * (3f * mt * mt * t) + c * (3f * mt * t * t) + d * (t * t * t);
	}

	// Local-space point at the given distance from the start, clamped to [0, Length].
	Vector3 PointAtDistance(float _fDistance)
	{
		if (iSegments == 0 || Length <= 0f)
			return Evaluate(0f);
		float fDist = Mathf.Clamp(_fDistance, 0f, Length);
		int lo = 0, hi = fCumul.Length - 1;
		while (hi - lo > 1)
		{
			int mid = (lo + hi) / 2;
			if (fCumul[mid] <= fDist)
				lo = mid;
			else
				hi = mid;
		}
		float fSpan = fCumul[hi] - fCumul[lo];
		float fFrac = fSpan > 0f ? (fDist - fCumul[lo]) / fSpan : 0f;
		return Evaluate((lo + fFrac) / SamplesPerSegment);
	}

	public class SplineIterator
	{
		readonly BaseSpline spline;
		Transform trsf;
		float fOffset;

		public SplineIterator(BaseSpline _spline)
		{
			spline = _spline;
		}

		// The transform whose position and rotation carry the spline's local points into the
		// world; read at each GetPosition, so a block moved later is followed.
		public void SetTransform(Transform _trsf)
		{
			trsf = _trsf;
		}

		// Distance along the spline from its start, in length units (clamped to [0, Length]).
		public void SetOffset(float _fOffset)
		{
			fOffset = _fOffset;
		}

		public Vector3 GetPosition()
		{
			Vector3 v = spline.PointAtDistance(fOffset);
			return trsf == null ? v : trsf.position + trsf.rotation * v;
		}
	}
}
