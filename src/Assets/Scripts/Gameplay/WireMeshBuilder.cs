/*
 * Turns curves into point lists and tube meshes. CalculateBezierPoint evaluates one cubic Bézier.
 * The GeneratePoints overloads sweep a single curve or a multi-segment spline in equal parameter
 * steps and insert extra points wherever a segment would reach aMaxSegmentLength or turn by more
 * than aMaxAngleBetweenSegments degrees. The resulting polyline starts and ends exactly on the
 * curve's endpoints. GenerateMesh sweeps a ring of vertices along such a polyline into a
 * cylindrical mesh through MeshBuilder, optionally closed with flat caps. GetPathPoints resamples
 * a knot spline at roughly even arc-length spacing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class WireMeshBuilder
{
    /// <summary>
    /// Bernstein form of a cubic Bézier: t = 0 gives aP0 and t = 1 gives aP3. For example, t = 0.5
    /// gives (aP0 + 3·aP1 + 3·aP2 + aP3) / 8.
    /// </summary>
    private static Vector3 CalculateBezierPoint(float t, Vector3 aP0, Vector3 aP1, Vector3 aP2, Vector3 aP3)
    {
        float u = 1.0f - t;
        float tt = t * t;
        float uu = u * u;
        float uuu = uu * u;
        float ttt = tt * t;

        Vector3 result = uuu * aP0;
        result += 3.0f * uu * t * aP1;
        result += 3.0f * u * tt * aP2;
        result += ttt * aP3;

        return result;
    }


    /// <summary>
    /// The inner control points are aStart + aStartTangent and aEnd - aEndTangent, so the tangents
    /// act as handle offsets. Each of the aMinSegmentCount parameter steps may be subdivided
    /// further until segment length and turn angle fit the limits. Non-positive limits or a step
    /// count below 1 throw.
    /// </summary>
    public static Vector3[] GeneratePoints(Vector3 aStart, Vector3 aStartTangent, Vector3 aEnd, Vector3 aEndTangent, float aMaxSegmentLength = 1, float aMaxAngleBetweenSegments = 10.0f, int aMinSegmentCount = 10)
    {
        if (aMaxSegmentLength <= 0f)
        {
            throw new ArgumentException("aMaxSegmentLength");
        }

        if (aMaxAngleBetweenSegments <= 0f)
        {
            throw new ArgumentException("aMaxAngleBetweenSegments");
        }

        if (aMinSegmentCount < 1)
        {
            throw new ArgumentException("aMinSegmentCount");
        }

        List<Vector3> result = new List<Vector3>();

        // lastPt and lastT track the last emitted point and its curve parameter. Every subdivision
        // interpolates from here, not from the previous base sample.
        Vector3 lastPt = aStart;
        float lastT = 0f;

        result.Add(aStart);

        for (int i = 1; i <= aMinSegmentCount; i++)
        {
            // With aMinSegmentCount = 10, the base samples are t = 0.1, 0.2, …, 1.0.
            float t = (float)i / aMinSegmentCount;
            Vector3 pt = CalculateBezierPoint(t, aStart, aStart + aStartTangent, aEnd - aEndTangent, aEnd);
            float segmentLength = Vector3.Distance(lastPt, pt);
            // Once angle subdivision has emitted a point, it is cleared. The base sample is then
            // not appended in that pass, and the step ends at the last inserted point unless the
            // remaining distance to pt still reaches aMaxSegmentLength.
            bool wasAdded = true;

            do // Interpolate segment points
            {
                float segmentT = t;
                Vector3 segmentPt = pt;

                // Shortens the parameter step in proportion to the excess length, treating
                // distance as roughly linear in t. For example, lastT = 0.2, t = 0.3 and length
                // 2.5 with max 1 give segmentT = 0.2 + 0.1·1/2.5 = 0.24.
                if (segmentLength >= aMaxSegmentLength)
                {
                    segmentT = lastT + (segmentT - lastT) * aMaxSegmentLength / segmentLength;
                    segmentPt = CalculateBezierPoint(segmentT, aStart, aStart + aStartTangent, aEnd - aEndTangent, aEnd);
                    wasAdded = true;
                }

                // Caps angle subdivisions at 100 per pass, so the loop ends even when the angle
                // cannot be brought under the limit.
                int count = 100; // add pts while trying to conform to angle

                do
                {
                    Vector3 nextSegment = segmentPt - lastPt;
                    Vector3 prevSegment;

                    // With only the start point emitted, the incoming direction is the start
                    // tangent itself.
                    if (result.Count <= 1)
                    {
                        prevSegment = aStartTangent;
                    }
                    else
                    {
                        prevSegment = result[result.Count - 1] - result[result.Count - 2];
                    }

                    float segmentAngle = Vector3.Angle(prevSegment, nextSegment);

                    if (segmentAngle > aMaxAngleBetweenSegments)
                    {
                        // Advances lastT a fraction maxAngle/angle of the way toward segmentT. For
                        // example, 25° against a 10° limit moves it 40% of the gap, and that new
                        // point is emitted.
                        lastT += (segmentT - lastT) * aMaxAngleBetweenSegments / segmentAngle;
                        lastPt = CalculateBezierPoint(lastT, aStart, aStart + aStartTangent, aEnd - aEndTangent, aEnd);
                        result.Add(lastPt);
                        wasAdded = false;
                    }
                    else
                    {
                        if (wasAdded)
                        {
                            lastT = segmentT;
                            lastPt = segmentPt;
                            result.Add(lastPt);
                        }

                        break;
                    }

                    --count;
                }
                while (count > 0);

                // Measured to the base sample pt rather than segmentPt, so length-capped points
                // keep being inserted until pt is within one maximum length.
                segmentLength = Vector3.Distance(lastPt, pt);

            } while (segmentLength >= aMaxSegmentLength);


        }


        // Snaps a last point lying within 0.1% of the maximum length of the end onto it, instead
        // of appending a near-duplicate.
        if (result.Count > 1 && Vector3.Distance(result[result.Count - 1], aEnd) < 0.001f * aMaxSegmentLength)
        {
            result[result.Count - 1] = aEnd;
        }
        else
        {
            result.Add(aEnd);
        }

        return result.ToArray();
    }


    /// <summary>
    /// Spline form: aPoints are knots, and aCtrlPts1 and aCtrlPts2 hold the two inner control
    /// points of each knot gap, so each list is one shorter than aPoints. The global parameter runs
    /// from 0 to Count - 1, and its integer part selects the segment. Subdivision works as in the
    /// single-curve overload.
    /// </summary>
    public static Vector3[] GeneratePoints(IList<Vector3> aPoints, IList<Vector3> aCtrlPts1, IList<Vector3> aCtrlPts2, float aMaxSegmentLength = 1, float aMaxAngleBetweenSegments = 10.0f, int aMinSegmentCount = 10)
    {
        if (aPoints == null)
        {
            throw new ArgumentNullException();
        }

        if (aCtrlPts1 == null)
        {
            throw new ArgumentNullException();
        }

        if (aCtrlPts2 == null)
        {
            throw new ArgumentNullException();
        }

        if (aPoints.Count != aCtrlPts1.Count + 1)
        {
            throw new ArgumentException();
        }

        if (aPoints.Count != aCtrlPts2.Count + 1)
        {
            throw new ArgumentException();
        }

        if (aPoints.Count < 2)
        {
            throw new ArgumentException();
        }

        if (aMaxSegmentLength <= 0f)
        {
            throw new ArgumentException();
        }

        if (aMaxAngleBetweenSegments <= 0f)
        {
            throw new ArgumentException();
        }

        if (aMinSegmentCount < 1)
        {
            throw new ArgumentException();
        }

        List<Vector3> result = new List<Vector3>();

        // t is in range [0, aPoints.Count - 1)
        Func<float, Vector3> CalculateSplinePoint = (float t) =>
        {
            // The floor of t selects the segment, e.g. t = 1.25 gives segment 1 at local 0.25. A t
            // below 0 returns the first knot, and t ≥ Count - 1 returns the last knot, so the
            // final sample lands exactly on it.
            int startIndex = Mathf.FloorToInt(t);

            if (startIndex < 0)
            {
                return aPoints[0];
            }
            else if (startIndex >= aPoints.Count - 1)
            {
                return aPoints.Last();
            }

            // find the correct segment
            Vector3 point0 = aPoints[startIndex];
            Vector3 ctrlPt1 = aCtrlPts1[startIndex];
            Vector3 ctrlPt2 = aCtrlPts2[startIndex];
            Vector3 point1 = aPoints[startIndex + 1];

            // t in range [0, 1)
            return CalculateBezierPoint(t - startIndex, point0, ctrlPt1, ctrlPt2, point1);
        };

        Vector3 lastPt = aPoints[0];
        float lastT = 0f;

        result.Add(lastPt);

        // Every knot gap gets aMinSegmentCount base samples, e.g. 3 knots with 10 give 20 samples
        // at t = 0.1 … 2.0.
        for (int startIndex = 0; startIndex < aPoints.Count - 1; startIndex++)
        {
            // given t in range [0, 1), calculate i in range [0, aMinSegmentCount)
            for (int i = 1; i <= aMinSegmentCount; i++)
            {
                float t = startIndex + (float)i / aMinSegmentCount;
                Vector3 pt = CalculateSplinePoint(t);
                float segmentLength = Vector3.Distance(lastPt, pt);
                bool wasAdded = true;

                do // Interpolate segment points
                {
                    float segmentT = t;
                    Vector3 segmentPt = pt;

                    if (segmentLength >= aMaxSegmentLength)
                    {
                        segmentT = lastT + (segmentT - lastT) * aMaxSegmentLength / segmentLength;
                        segmentPt = CalculateSplinePoint(segmentT);
                        wasAdded = true;
                    }

                    int count = 100; // add pts while trying to conform to angle

                    do
                    {
                        Vector3 nextSegment = segmentPt - lastPt;
                        Vector3 prevSegment;

                        if (result.Count <= 1)
                        {
                            // The initial direction runs from the first knot toward its first
                            // control point, i.e. the spline's start tangent.
                            prevSegment = aCtrlPts1[0] - aPoints[0];
                        }
                        else
                        {
                            prevSegment = result[result.Count - 1] - result[result.Count - 2];
                        }

                        float segmentAngle = Vector3.Angle(prevSegment, nextSegment);

                        if (segmentAngle > aMaxAngleBetweenSegments)
                        {
                            // lastT is a global spline parameter and may cross a knot.
                            // CalculateSplinePoint picks the right segment for it.
                            lastT += (segmentT - lastT) * aMaxAngleBetweenSegments / segmentAngle;
                            lastPt = CalculateSplinePoint(lastT);
                            result.Add(lastPt);
                            wasAdded = false;
                        }
                        else
                        {
                            if (wasAdded)
                            {
                                lastT = segmentT;
                                lastPt = segmentPt;
                                result.Add(lastPt);
                            }

                            break;
                        }

                        --count;
                    }
                    while (count > 0);

                    segmentLength = Vector3.Distance(lastPt, pt);

                } while (segmentLength >= aMaxSegmentLength);


            }
        }

        Vector3 end = aPoints.Last();

        // Same end snapping as the single-curve overload, against the last knot.
        if (result.Count > 1 && Vector3.Distance(result[result.Count - 1], end) < 0.001f * aMaxSegmentLength)
        {
            result[result.Count - 1] = end;
        }
        else
        {
            result.Add(end);
        }

        return result.ToArray();
    }


    /// <summary>
    /// Derives the control point lists from the knots with BezierSpline.GetCurveControlPoints and
    /// forwards them to the overload above, which throws unless there is one pair per knot gap.
    /// </summary>
    public static Vector3[] GeneratePoints(IList<Vector3> aKnots, float aMaxSegmentLength = 1, float aMaxAngleBetweenSegments = 10.0f, int aMinSegmentCount = 10)
    {
        Vector3[] ctrlPts1, ctrlPts2;
        BezierSpline.GetCurveControlPoints(aKnots, out ctrlPts1, out ctrlPts2);
        return GeneratePoints(aKnots, ctrlPts1, ctrlPts2, aMaxSegmentLength, aMaxAngleBetweenSegments, aMinSegmentCount);
    }


    /// <summary>
    /// Resamples each knot gap at near-even arc length. The polyline through numSampleSegments + 1
    /// samples approximates the arc length, and numSplits = round(length / aSegmentsLength) sets
    /// the spacing. Only interior points are emitted, never the knots. For example, length 10.4
    /// with spacing 2 gives 5 splits of 2.08 and 4 emitted points.
    /// </summary>
    private static Vector3[] GetPathPoints(IList<Vector3> aKnots, float aSegmentsLength, int numSampleSegments = 20)
    {
        Vector3[] ctrlPts1, ctrlPts2;
        BezierSpline.GetCurveControlPoints(aKnots, out ctrlPts1, out ctrlPts2);
        List<Vector3> result = new List<Vector3>();
        List<Vector3> sampleResult = new List<Vector3>();
        List<float> sampleResultLengths = new List<float>();

        for (int bezierIndex = 0, bezierCount = aKnots.Count - 1; bezierIndex < bezierCount; bezierIndex++)
        {
            Vector3 p0 = aKnots[bezierIndex];
            Vector3 p1 = ctrlPts1[bezierIndex];
            Vector3 p2 = ctrlPts2[bezierIndex];
            Vector3 p3 = aKnots[bezierIndex + 1];

            // Sample segments
            for (int j = 0; j <= numSampleSegments; j++)
            {
                float t = (float)j / numSampleSegments;
                Vector3 pt = CalculateBezierPoint(t, p0, p1, p2, p3);
                sampleResult.Add(pt);
            }

            float bezierLength = 0f;

            for (int j = 0; j < numSampleSegments; j++)
            {
                float sampleLength = Vector3.Distance(sampleResult[j], sampleResult[j + 1]);
                bezierLength += sampleLength;
                sampleResultLengths.Add(sampleLength);
            }

            // Split segments
            int numSplits = Mathf.RoundToInt(bezierLength / aSegmentsLength);
            // When rounding yields 0 or 1 splits, the loop below does not run and this gap
            // contributes no points.
            float newSegmentLength = bezierLength / numSplits;
            float curLength = 0f;
            int sampleIndex = 0;

            while (numSplits > 1)
            {
                float sampleLength = sampleResultLengths[sampleIndex];
                // t0 starts at minus the length carried over from earlier samples, so after adding
                // the spacing it is the offset into the current sample. Dividing by sampleLength
                // then maps it linearly into the Bézier parameter.
                float t0 = -curLength;
                curLength += sampleLength;

                while (curLength >= newSegmentLength && numSplits > 1)
                {
                    curLength -= newSegmentLength;
                    t0 += newSegmentLength;
                    float t = (sampleIndex + t0 / sampleLength) / numSampleSegments;
                    result.Add(CalculateBezierPoint(t, p0, p1, p2, p3));

                    --numSplits;
                }

                ++sampleIndex;
            }

            // The buffers are cleared per knot gap because sample indices restart at 0 for every
            // segment.
            sampleResult.Clear();
            sampleResultLengths.Clear();
        }

        return result.ToArray();
    }

    /// <summary>
    /// Builds a tube. Each point gets a ring of aNumCircleDivisions + 1 vertices, the last one
    /// duplicating angle 0 with u = 1 so the texture wraps without a seam. V is the accumulated
    /// path length. Unless noCaps is set, a flat fan closes each end. Fewer than 2 points, a
    /// non-positive diameter or non-positive divisions throw.
    /// </summary>
    public static Mesh GenerateMesh(IList<Vector3> aSegmentPts, float aDiameter = 1f, int aNumCircleDivisions = 10, bool noCaps = false)
    {
        if (aSegmentPts == null || aSegmentPts.Count < 2 || aDiameter <= 0f || aNumCircleDivisions <= 0)
        {
            throw new ArgumentException();
        }

        MeshBuilder builder = new MeshBuilder((aNumCircleDivisions + 1) * (aSegmentPts.Count + (noCaps?2:0)) + (noCaps ? 2 : 0), 3 * (2 * aNumCircleDivisions * (aSegmentPts.Count - 1) + (noCaps ? 2 * aNumCircleDivisions : 0)));

        int curVertexIndex = 0;
        Quaternion rotation = Quaternion.identity;
        Vector3 lastDir = Vector3.forward;

        float uvY = 0f;

        for (int i = 0; i < aSegmentPts.Count; i++)
        {
            // Missing neighbours at the ends are mirrored through the endpoint, e.g. prev for the
            // first point is 2·p0 - p1.
            Vector3 prev = i > 0 ? aSegmentPts[i - 1] : 2f * aSegmentPts[0] - aSegmentPts[1];
            Vector3 cur = aSegmentPts[i];
            Vector3 next = i < aSegmentPts.Count - 1 ? aSegmentPts[i + 1] : 2f * aSegmentPts[aSegmentPts.Count - 1] - aSegmentPts[aSegmentPts.Count - 2];
            Vector3 dir;


            // At the ends these reduce to p1 - p0 and pn - pn-1. Interior points use the central
            // difference next - prev.
            if (i == 0)
            {
                dir = Vector3.Normalize(cur - prev);
            }
            else if (i < aSegmentPts.Count - 1)
            {
                dir = Vector3.Normalize(next - prev);
            }
            else
            {
                dir = Vector3.Normalize(next - cur);
            }

            // Chains the minimal rotation from the previous direction, starting at forward. The
            // local XY circle therefore stays perpendicular to dir and twists as little as
            // possible between rings.
            rotation = Quaternion.FromToRotation(lastDir, dir) * rotation;
            lastDir = dir;

            // Start cap: a centre vertex at index 0, then a ring of n + 1 vertices at indices 1 …
            // n + 1, all with normals pointing backward along the tube. Fan triangles join the
            // centre to neighbouring ring vertices.
            if (!noCaps && i == 0)
            {
                Vector3 normal = Vector3.Normalize(aSegmentPts[0] - aSegmentPts[1]);
                Vector3 vertexPos = aSegmentPts[0];
                builder.AddVert(vertexPos, normal, Vector3.zero, Color.white);
                curVertexIndex++;

                for (int j = 0; j < aNumCircleDivisions; j++)
                {
                    float angle = 2 * Mathf.PI / aNumCircleDivisions * j;
                    Vector3 vertexNormal = rotation * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));

                    builder.AddVert(vertexPos + 0.5f * aDiameter * vertexNormal, normal, Vector3.zero, Color.white);
                    curVertexIndex++;
                }

                Vector3 lastNormal = rotation * new Vector3(1f, 0f);
                builder.AddVert(vertexPos + 0.5f * aDiameter * lastNormal, normal, Vector3.zero, Color.white);
                curVertexIndex++;

                for (int j = 0; j < aNumCircleDivisions; j++)
                {
                    builder.AddTriangle(0, 1 + j + 1, j + 1);
                }
            }

            for (int j = 0; j < aNumCircleDivisions; j++)
            {
                float uvX = (float)j / aNumCircleDivisions;
                float angle = 2 * Mathf.PI / aNumCircleDivisions * j;
                Vector3 vertexNormal = rotation * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));

                builder.AddVert(cur + 0.5f * aDiameter * vertexNormal, vertexNormal, new Vector2(uvX, uvY), Color.white);
                curVertexIndex++;
            }

            Vector3 lastVertexNormal = rotation * new Vector3(1f, 0f);
            builder.AddVert(cur + 0.5f * aDiameter * lastVertexNormal, lastVertexNormal, new Vector2(1f, uvY), Color.white);
            curVertexIndex++;

            // Each ring has n + 1 vertices, so stepping back two rings lands on the first vertex
            // of the previous ring. For example, with n = 10 and a start cap (12 vertices), the
            // second ring ends at 34 and the base is 12.
            if (i > 0)
            {
                int baseVertexIndex = curVertexIndex - 2 * (aNumCircleDivisions + 1);

                for (int j = 0; j < aNumCircleDivisions; j++)
                {
                    int vertexIndex0 = baseVertexIndex + j;
                    int vertexIndex1 = baseVertexIndex + j + 1;
                    // Quad j joins vertices j and j + 1 of the previous ring to j + 1 and j of the
                    // current ring, offset by n + 1.
                    int vertexIndex2 = baseVertexIndex + aNumCircleDivisions + j + 2;
                    int vertexIndex3 = baseVertexIndex + aNumCircleDivisions + 1 + j;
                    builder.AddTriangle(vertexIndex0, vertexIndex1, vertexIndex2);
                    builder.AddTriangle(vertexIndex0, vertexIndex2, vertexIndex3);
                }
            }

            if (i < aSegmentPts.Count - 1)
            {
                // V advances by world distance, so the texture repeats once per unit of length.
                uvY += Vector3.Distance(aSegmentPts[i], aSegmentPts[i + 1]);
            }
        }

        // End cap: a ring of n + 1 vertices followed by the centre, with normals along the final
        // direction.
        if (!noCaps)
        {
            Vector3 normal = Vector3.Normalize(aSegmentPts[aSegmentPts.Count - 1] - aSegmentPts[aSegmentPts.Count - 2]);
            Vector3 vertexPos = aSegmentPts[aSegmentPts.Count - 1];

            for (int j = 0; j < aNumCircleDivisions; j++)
            {
                float angle = 2 * Mathf.PI / aNumCircleDivisions * j;
                Vector3 vertexNormal = rotation * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));

                builder.AddVert(vertexPos + 0.5f * aDiameter * vertexNormal, normal, Vector3.zero, Color.white);
                curVertexIndex++;
            }

            Vector3 lastNormal = rotation * new Vector3(1f, 0f);
            builder.AddVert(vertexPos + 0.5f * aDiameter * lastNormal, normal, Vector3.zero, Color.white);
            curVertexIndex++;

            builder.AddVert(vertexPos, normal, Vector3.zero, Color.white);
            curVertexIndex++;

            for (int j = 0; j < aNumCircleDivisions; j++)
            {
                // Counts back from the centre (curVertexIndex - 1) past the n + 1 ring vertices to
                // the cap ring's first vertex.
                int baseIndex = curVertexIndex - 2 - aNumCircleDivisions;
                builder.AddTriangle(curVertexIndex - 1, baseIndex + j, baseIndex + j + 1);
            }
        }

        return builder.Flush();
    }
}
