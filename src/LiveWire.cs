/*
 * Lets the player cut a wire by clicking on it. A click on this component finds the outer-tube
 * segment nearest the mouse ray, within the StartIndex to EndIndex range, and hides the original
 * outer and inner tube objects. In their place it builds two bent halves of each. The mouse-enter
 * and mouse-exit handlers show and hide the cutters cursor and record whether it is showing, so
 * destroying the component while it is hovered still hides the cursor. CutWire runs only after
 * Wire.Cut reports success, and a successful cut disables this component.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LiveWire : MonoBehaviour
{   
    /// <summary>
    /// StartIndex and EndIndex bound the outer tube points searched: segments i to i+1 for i from
    /// StartIndex up to EndIndex-1, so EndIndex must be a valid index into
    /// GeneratedTubeOuterPoints.
    /// </summary>
    public int StartIndex;
    public int EndIndex;
    
    /// <summary>
    /// True while the cutters cursor is shown for this object; OnDestroy reads it to hide the
    /// cursor if the object is destroyed mid-hover.
    /// </summary>
    private bool _MouseEnter;

    /// <summary>
    /// Returns true only when a segment was hit and the outer tube exists; aInnerTubeStickOut is a
    /// fraction of the wire diameter by which the inner tube ends reach past the cut point.
    /// </summary>
    static bool CutWire(Wire wire, int aStartIndex, int aEndIndex, float aInnerTubeStickOut = 0.01f)
    {
        bool result = false;
        SegmentsBuilder segmentsBuilder = wire.GetComponent<SegmentsBuilder>();
        var points = segmentsBuilder.GeneratedTubeOuterPoints;
        Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Find the closest segment
        float min_dist = float.MaxValue;
        Vector3 hitPt = Vector3.zero;
        int hitPtIndex = 0;
        for (int i = aStartIndex; i < aEndIndex; ++i)
        {
            // Points are stored in the wire's local space and are moved to world space here to be
            // compared with the mouse ray.
            Vector3 point1 = wire.transform.TransformPoint(points[i]);
            Vector3 point2 = wire.transform.TransformPoint(points[i + 1]);

            Vector3 segmentVector = point2 - point1;
            // projDir is perpendicular to both the segment and the mouse ray, so the plane holding
            // the ray and projDir crosses the segment at its point nearest the ray.
            Vector3 projDir = Vector3.Cross(segmentVector.normalized, mouseRay.direction.normalized);
            Plane triangle = new Plane(mouseRay.origin, mouseRay.origin + mouseRay.direction, mouseRay.origin + 100 * projDir);
            Ray segmentRay = new Ray(point1, segmentVector);

            float enter;
            if (triangle.Raycast(segmentRay, out enter))
            {
                // Ray normalizes its direction, so enter is a distance along the segment; keeping
                // it between 0 and the segment length keeps the hit on the segment itself.
                if (enter >= 0 && enter <= segmentVector.magnitude)
                {
                    Vector3 hitPoint = segmentRay.GetPoint(enter);
                    // With the ray direction normalized, the length of this cross product is the
                    // perpendicular distance from the hit point to the mouse ray line; the
                    // smallest distance picks the segment.
                    float dist = Vector3.Cross(mouseRay.direction, hitPoint - mouseRay.origin).magnitude;
                    if (dist < min_dist)
                    {
                        min_dist = dist;
                        hitPt = hitPoint;
                        hitPtIndex = i;
                    }
                }
            }
        }

        // min_dist keeps its start value only when no segment in the range was hit, for example
        // when the range is empty.
        if (min_dist == float.MaxValue)
        {
            Debug.LogWarning("Couldn't cut wire " + wire.GetHierarchyName());
            return false;
        }      

        // Cut outer tube
        Transform outerTubeTransf = segmentsBuilder.OuterTube;
        if (outerTubeTransf != null)
            outerTubeTransf.gameObject.SetActive(false);
        
        // Cut segment where mouse cursor is
        if (outerTubeTransf != null)
        {
            // The cut point goes back to local space to match the local-space point lists it
            // joins.
            Vector3 localHitPoint = wire.transform.InverseTransformPoint(hitPt);
            result = true;
          
            // Both halves bend about the camera's forward axis, so the bend lies in the screen
            // plane; the second half uses the negated axis and mirrored order, so both cut ends
            // turn toward the same side of the wire.
            Vector3 rotAxis = Camera.main.transform.forward;
            List<Vector3> tubePts = new List<Vector3>();

            // First half: every point up to and including the hit segment's start, then the cut
            // point; the second half starts at the cut point and takes the rest.
            tubePts.AddRange(points.Take(hitPtIndex + 1));
            tubePts.Add(localHitPoint);
            ApplyBend(tubePts, rotAxis);
            Mesh newTubeMesh = WireMeshBuilder.GenerateMesh(tubePts, segmentsBuilder.WireParameters.Diameter, segmentsBuilder.WireParameters.NumDivisions, false);
            // The halves share the original tube's material and parent; the original is only
            // deactivated, not destroyed.
            InstantiateTube("OuterPart1", newTubeMesh, outerTubeTransf.GetComponent<MeshRenderer>().sharedMaterial, outerTubeTransf.parent);

            tubePts.Clear();
            tubePts.Add(localHitPoint);
            tubePts.AddRange(points.Skip(hitPtIndex+1));
            ApplyBend(tubePts, rotAxis, true);
            newTubeMesh = WireMeshBuilder.GenerateMesh(tubePts, segmentsBuilder.WireParameters.Diameter, segmentsBuilder.WireParameters.NumDivisions, false);
            InstantiateTube("OuterPart2", newTubeMesh, outerTubeTransf.GetComponent<MeshRenderer>().sharedMaterial, outerTubeTransf.parent);

            // Cut inner tube segment that matches the above cut point
            Transform innerTubeTransf = segmentsBuilder.InnerTube;
            if (innerTubeTransf != null)
                innerTubeTransf.gameObject.SetActive(false);

            Vector3[] innerTubePoints = segmentsBuilder.GeneratedTubeInnerPoints;
            // The inner tube has its own point list; the cut segment's start point is looked up in
            // it by exact Vector3 equality, and -1 (not found) skips the inner cut, leaving the
            // inner tube hidden.
            hitPtIndex = System.Array.IndexOf(innerTubePoints, points[hitPtIndex]);
            if ((innerTubeTransf != null) && (hitPtIndex >= 0))
            {
                // Example: the default 0.01 times a 0.012 diameter gives 0.00012 units of
                // stick-out.
                float stickOut = aInnerTubeStickOut * segmentsBuilder.WireParameters.Diameter;

                tubePts.Clear();
                tubePts.AddRange(innerTubePoints.Take(hitPtIndex + 1));
                // The end is pushed past the cut point along the direction from the segment's
                // start toward the cut, so the inner tube shows beyond the outer one.
                tubePts.Add(localHitPoint + stickOut * Vector3.Normalize(localHitPoint - innerTubePoints[hitPtIndex]));
                ApplyBend(tubePts, rotAxis);
                newTubeMesh = WireMeshBuilder.GenerateMesh(tubePts, segmentsBuilder.WireParameters.InnerDiameter, segmentsBuilder.WireParameters.NumDivisions, false);
                InstantiateTube("InnerPart1", newTubeMesh, innerTubeTransf.GetComponent<MeshRenderer>().sharedMaterial, 
                    innerTubeTransf.parent);

                tubePts.Clear();
                // For the second half the push runs from the next inner point toward the cut, back
                // along the wire; this needs hitPtIndex+1 to exist in the inner list.
                tubePts.Add(localHitPoint + stickOut * Vector3.Normalize(localHitPoint - innerTubePoints[hitPtIndex + 1]));
                tubePts.AddRange(innerTubePoints.Skip(hitPtIndex + 1));
                ApplyBend(tubePts, rotAxis, true);
                newTubeMesh = WireMeshBuilder.GenerateMesh(tubePts, segmentsBuilder.WireParameters.InnerDiameter, segmentsBuilder.WireParameters.NumDivisions, false);
                InstantiateTube("InnerPart2", newTubeMesh, innerTubeTransf.GetComponent<MeshRenderer>().sharedMaterial, 
                    innerTubeTransf.parent);
            }
        }
        return result;
    }

    /// <summary>
    /// Curves the end of a polyline in place with fifteen nested rotations, each turning every
    /// point beyond a bend point about that point. Angles run 7.5, 7, down to 0.5 degrees, so the
    /// tip can turn up to 60 degrees in total. Without reverse, bend points go back from the
    /// second-to-last point and move the tail; with reverse, they go forward from index 1 and move
    /// the head. Example with five points, no reverse: point 4 turns 7.5 about point 3, then points
    /// 3-4 turn 7 about 2, 2-4 turn 6.5 about 1, and 1-4 turn 6 about 0.
    /// </summary>
    static void ApplyBend(List<Vector3> aPts, Vector3 aRotAxis, bool reverse = false)
    {
        if (reverse) aRotAxis = -aRotAxis;

        int bendPointCount = 15;
        for (int i=0; i<bendPointCount; ++i)
        {
            float bendAngle = (bendPointCount - i) * 0.5f;
            int iBendPoint = reverse ? (i + 1) : (aPts.Count - 2 - i);
            // Lists shorter than the bend count skip out-of-range bend points, so they get fewer
            // bends and keep only the larger angles.
            if (iBendPoint < 0 || iBendPoint >= aPts.Count) continue;

            var rot = Quaternion.AngleAxis(bendAngle, aRotAxis);
            var anchor = aPts[iBendPoint];
            if (reverse)
            {
                for (int j = 0; j < iBendPoint; ++j)
                {
                    aPts[j] = anchor + rot * (aPts[j] - anchor);
                }
            }
            else
            {
                for (int j = iBendPoint + 1; j < aPts.Count; ++j)
                {
                    aPts[j] = anchor + rot * (aPts[j] - anchor);
                }
            }
        }
    }

    /// <summary>
    /// Parents without keeping world position, so the new object takes the parent's local frame;
    /// the material is assigned as shared.
    /// </summary>
    static Transform InstantiateTube(string aTransfName, Mesh aMesh, Material aMat, Transform aParent)
    {
        var transf = new GameObject(aTransfName).transform;
        transf.SetParent(aParent, false);
        transf.gameObject.AddComponent<MeshFilter>().mesh = aMesh;
        transf.gameObject.AddComponent<MeshRenderer>().sharedMaterial = aMat;

        return transf;
    }

    private void OnMouseDown()
    {
        // The && short-circuit means CutWire runs only if Cut succeeds; a wire already cut ignores
        // the click.
        var w = GetComponentInParent<Wire>();
        if (!w.IsCut)
        {
            if (w.Cut() && CutWire(w, this.StartIndex, this.EndIndex))
            {
                // OnMouseExit is called directly to hide the cursor and clear _MouseEnter before
                // the component is disabled.
                OnMouseExit();
                this.enabled = false;
            }
        }
    }

    private void OnMouseEnter()
    {       
        MetaGame.Instance.DisplayCuttersCursor();
        _MouseEnter = true;
    }

    private void OnMouseExit()
    {
        MetaGame.Instance.StopDisplayCuttersCursor();
        _MouseEnter = false;
    }

    private void OnDestroy()
    {
        if (_MouseEnter)
        {
            MetaGame.Instance.StopDisplayCuttersCursor();
        }
    }
}
