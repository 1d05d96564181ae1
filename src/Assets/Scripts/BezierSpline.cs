using System;
using System.Collections.Generic;

using UnityEngine;

public static class BezierSpline
{
	/// <summary>
	/// Gets cubic bezier curve control points that allow for a "smooth curve"
	/// through the given knots.
	/// </summary>
	public static void GetCurveControlPoints(IList<Vector3> knots, out Vector3[] firstControlPoints, out Vector3[] secondControlPoints)
	{
		if (knots == null)
			throw new ArgumentNullException("knots");

		// n is the number of segments; there is one pair of control points per segment.
		int n = knots.Count - 1;

		if (n < 1)
			throw new ArgumentException("At least two knot points required", "knots");

		// With two knots the control points sit at the thirds, e.g. knots 0 and 3 give 1 and 2.
		if (n == 1)
		{
			// Special case: Bezier curve should be a straight line.
			firstControlPoints = new Vector3[1];

			// 3P1 = 2P0 + P3
			firstControlPoints[0] = (2 * knots[0] + knots[1]) / 3;

			secondControlPoints = new Vector3[1];

			// P2 = 2P1 – P0
			secondControlPoints[0] = 2 * firstControlPoints[0] - knots[0];
			return;
		}

		// Calculate first Bezier control points
		// Right hand side vector
		var rhs = new Vector3[n];

		// Set right hand side values
		for (int i = 1; i < n - 1; ++i)
			rhs[i] = 4 * knots[i] + 2 * knots[i + 1];

		// The end rows differ from the interior 4*K[i]+2*K[i+1] and must match the 2 and 3.5
		// diagonal ends in GetFirstControlPoints.
		rhs[0] = knots[0] + 2 * knots[1];
		rhs[n - 1] = (8 * knots[n - 1] + knots[n]) / 2.0f;
		// Get first control points
		var x = GetFirstControlPoints(rhs);

		firstControlPoints = new Vector3[n];
		secondControlPoints = new Vector3[n];

		for (int i = 0; i < n; ++i)
		{
			// First control point
			firstControlPoints[i] = x[i];
			// Second control point
			if (i < n - 1)
				secondControlPoints[i] = 2 * knots[i + 1] - x[i + 1];
			else
				secondControlPoints[i] = (knots[n] + x[n - 1]) / 2;
		}
	}

	/// <summary>
	/// Solves a tridiagonal system for the first Bezier control points.
	/// </summary>
	/// <param name="rhs">Right hand side vector.</param>
	/// <returns>Solution vector.</returns>
	static Vector3[] GetFirstControlPoints(Vector3[] rhs)
	{
		// Tridiagonal solve with 1 off the diagonal; the diagonal is 2 first, 4 inside and 3.5
		// last.
		int n = rhs.Length;

		var x = new Vector3[n]; // Solution vector.
		var tmp = new float[n]; // Temp workspace.

		float b = 2.0f;
		x[0] = rhs[0] / b;

		for (int i = 1; i < n; i++) // Decomposition and forward substitution.
		{
			tmp[i] = 1 / b;
			// b is the reduced pivot; tmp keeps 1/b for the back substitution.
			b = (i < n - 1 ? 4.0f : 3.5f) - tmp[i];
			x[i] = (rhs[i] - x[i - 1]) / b;
		}
		for (int i = 1; i < n; i++)
			x[n - i - 1] -= tmp[n - i] * x[n - i]; // Backsubstitution.

		return x;
	}
}
