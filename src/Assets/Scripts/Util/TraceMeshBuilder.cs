/*
 * Builds flat strip meshes along a polyline, laid out in the plane perpendicular to aUp. Each
 * point gets a cross-section of vertices offset along normal = tangent × up, and consecutive
 * cross-sections are stitched with quads. At interior points the tangent bisects the two
 * neighbouring directions, and offsets are stretched by 1/sin(half the corner angle) so the strip
 * keeps its width through corners. The three methods differ only in how many vertices each
 * cross-section has and which strips are filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TraceMeshBuilder
{
    /// <summary>
    /// Four vertices per point, running from the +normal side to the -normal side: an outer ledge,
    /// the strip edge, the other strip edge, the other ledge. Three quads per gap give 18 indices.
    /// </summary>
    public static Mesh GenerateMesh(IList<Vector3> aSegmentPts, Vector3 aUp, float aWidth = 1f, float thicknessPct = 1f)
    {
        if (aSegmentPts == null || aSegmentPts.Count < 2 || aUp.sqrMagnitude == 0f || aWidth <= 0f)
        {
            throw new ArgumentException();
        }

        // Normalized because the projections below subtract Dot(v, aUp)·aUp, which assumes unit
        // length.
        aUp.Normalize();

        MeshBuilder builder = new MeshBuilder(4 * aSegmentPts.Count, 18 * (aSegmentPts.Count - 1));

        float uvY = 0f;

        for (int i = 0; i < aSegmentPts.Count; i++)
        {
            Vector3 p = aSegmentPts[i];
            Vector3 tangent;
            float offsetModifier = 1f;

            if (i == 0)
            {
                tangent = Vector3.Normalize(aSegmentPts[1] - p);
            }
            else if (i == aSegmentPts.Count - 1)
            {
                tangent = Vector3.Normalize(p - aSegmentPts[aSegmentPts.Count - 2]);
            }
            else
            {
                // Both neighbour directions are flattened into the plane perpendicular to up and
                // normalized before being combined.
                Vector3 line1 = aSegmentPts[i - 1] - aSegmentPts[i];
                line1 -= Vector3.Dot(line1, aUp) * aUp;
                line1.Normalize();

                Vector3 line2 = aSegmentPts[i + 1] - aSegmentPts[i];
                line2 -= Vector3.Dot(line2, aUp) * aUp;
                line2.Normalize();


                // line2 - line1 points along the direction of travel. On a straight run the lines
                // are opposite, so the angle is 180° and the modifier 1. At a right-angle corner
                // the half angle is 45°, giving a modifier of about 1.414.
                tangent = Vector3.Normalize(0.5f * (line2 - line1));
                float angle = 0.5f * Vector3.Angle(line1, line2);
                offsetModifier = 1f / Mathf.Sin(angle * Mathf.Deg2Rad);
            }

            Vector3 normal = Vector3.Cross(tangent, aUp);
            float ledge = 0.001f;
            // Maps the 0.001 ledge into U, so the flat top spans ledgePct to 1 - ledgePct. For
            // example, width 1 gives 0.001.
            float ledgePct = ledge / aWidth;

            // A thicknessPct of 0 keeps this ledge normal straight up, and 1 turns it fully
            // sideways, which shades the edge as a bevel.
            builder.AddVert(
                p + (0.5f * aWidth + ledge) * offsetModifier * normal,
              Vector3.Slerp(aUp, normal, thicknessPct),
                new Vector2(0f, uvY),
                Color.white);

            builder.AddVert(
                p + 0.5f * aWidth * offsetModifier * normal,
                aUp,
                new Vector2(ledgePct, uvY),
                Color.white);

            builder.AddVert(
                p - 0.5f * aWidth * offsetModifier * normal,
                aUp,
                new Vector2(1f - ledgePct, uvY),
                Color.white);

            builder.AddVert(
                p - (0.5f * aWidth + ledge) * offsetModifier * normal,
               Vector3.Slerp(aUp, -normal, thicknessPct),
                new Vector2(1f, uvY),
                Color.white);

            if (i < aSegmentPts.Count - 1)
            {
                uvY += Vector3.Distance(aSegmentPts[i], aSegmentPts[i + 1]);
            }
        }

        // Each point's four vertices are consecutive, so point k + 1 starts at offset + 4. The
        // triangles fill the strips 0–1, 1–2 and 2–3.
        int offset = 0;

        for (int i = 1; i < aSegmentPts.Count; i++)
        {
            builder.AddTriangle(offset + 1, offset, offset + 4);
            builder.AddTriangle(offset + 1, offset + 4, offset + 5);
            builder.AddTriangle(offset + 2, offset + 1, offset + 5);
            builder.AddTriangle(offset + 2, offset + 5, offset + 6);
            builder.AddTriangle(offset + 3, offset + 2, offset + 6);
            builder.AddTriangle(offset + 3, offset + 6, offset + 7);

            offset += 4;
        }

        return builder.Flush();
    }


    /// <summary>
    /// Same cross-section, but with outer vertices at 2·ledge and inner ones at one ledge beyond
    /// half width, no UVs, and only the two rims filled, giving 12 indices per gap.
    /// </summary>
    public static Mesh GenerateBoardMesh(IList<Vector3> aSegmentPts, Vector3 aUp, float aWidth = 1f, float thicknessPct = 1f)
    {
        if (aSegmentPts == null || aSegmentPts.Count < 2 || aUp.sqrMagnitude == 0f || aWidth <= 0f)
        {
            throw new ArgumentException();
        }

        aUp.Normalize();

        MeshBuilder builder = new MeshBuilder(4 * aSegmentPts.Count, 12 * (aSegmentPts.Count - 1));

        for (int i = 0; i < aSegmentPts.Count; i++)
        {
            Vector3 p = aSegmentPts[i];
            Vector3 tangent;
            float offsetModifier = 1f;

            if (i == 0)
            {
                tangent = Vector3.Normalize(aSegmentPts[1] - p);
            }
            else if (i == aSegmentPts.Count - 1)
            {
                tangent = Vector3.Normalize(p - aSegmentPts[aSegmentPts.Count - 2]);
            }
            else
            {
                Vector3 line1 = aSegmentPts[i - 1] - aSegmentPts[i];
                line1 -= Vector3.Dot(line1, aUp) * aUp;
                line1.Normalize();

                Vector3 line2 = aSegmentPts[i + 1] - aSegmentPts[i];
                line2 -= Vector3.Dot(line2, aUp) * aUp;
                line2.Normalize();


                tangent = Vector3.Normalize(0.5f * (line2 - line1));
                float angle = 0.5f * Vector3.Angle(line1, line2);
                offsetModifier = 1f / Mathf.Sin(angle * Mathf.Deg2Rad);
            }

            Vector3 normal = Vector3.Cross(tangent, aUp);
            float ledge = 0.001f;


            builder.AddVert(
                p + (0.5f * aWidth + 2*ledge) * offsetModifier * normal,
                aUp,
                Vector2.zero,
                Color.white);

            // Rim normals lean toward the strip's centre, the opposite sense to GenerateMesh's
            // ledges.
            builder.AddVert(
                p + (0.5f * aWidth + ledge) * offsetModifier * normal,
                Vector3.Slerp(aUp, -normal, thicknessPct),

                Vector2.zero,
                Color.white);

            builder.AddVert(
                p - (0.5f * aWidth + ledge) * offsetModifier * normal,
                Vector3.Slerp(aUp, normal, thicknessPct),

                Vector2.zero,
                Color.white);

            builder.AddVert(
                p - (0.5f * aWidth + 2*ledge) * offsetModifier * normal,
                aUp,
                Vector2.zero,
                Color.white);

        }

        int offset = 0;

        for (int i = 1; i < aSegmentPts.Count; i++)
        {
            // Only strips 0–1 and 2–3 are filled, so the middle between vertices 1 and 2 stays
            // open.
            builder.AddTriangle(offset + 1, offset, offset + 4);
            builder.AddTriangle(offset + 1, offset + 4, offset + 5);

            builder.AddTriangle(offset + 3, offset + 2, offset + 6);
            builder.AddTriangle(offset + 3, offset + 6, offset + 7);

            offset += 4;
        }

        return builder.Flush();
    }



    /// <summary>
    /// A single ribbon with two vertices per point: up-facing normals, U from 0 to 1 across the
    /// width and V equal to path length.
    /// </summary>
    public static Mesh GenerateAnimationMesh(IList<Vector3> aSegmentPts, Vector3 aUp, float aWidth = 1f)
    {
        if (aSegmentPts == null || aSegmentPts.Count < 2 || aUp.sqrMagnitude == 0f || aWidth <= 0f)
        {
            throw new ArgumentException();
        }

        aUp.Normalize();

        MeshBuilder builder = new MeshBuilder(2 * aSegmentPts.Count, 6 * (aSegmentPts.Count - 1));

        float uvY = 0f;

        for (int i = 0; i < aSegmentPts.Count; i++)
        {
            Vector3 p = aSegmentPts[i];
            // The copied point moves 0.0001 toward -z. End tangents use this shifted p, while
            // interior tangents use the unshifted input points.
            p.z -= 0.0001f;
            Vector3 tangent;
            float offsetModifier = 1f;

            if (i == 0)
            {
                tangent = Vector3.Normalize(aSegmentPts[1] - p);
            }
            else if (i == aSegmentPts.Count - 1)
            {
                tangent = Vector3.Normalize(p - aSegmentPts[aSegmentPts.Count - 2]);
            }
            else
            {
                Vector3 line1 = aSegmentPts[i - 1] - aSegmentPts[i];
                line1 -= Vector3.Dot(line1, aUp) * aUp;
                line1.Normalize();

                Vector3 line2 = aSegmentPts[i + 1] - aSegmentPts[i];
                line2 -= Vector3.Dot(line2, aUp) * aUp;
                line2.Normalize();


                tangent = Vector3.Normalize(0.5f * (line2 - line1));
                float angle = 0.5f * Vector3.Angle(line1, line2);
                offsetModifier = 1f / Mathf.Sin(angle * Mathf.Deg2Rad);
            }


            Vector3 normal = Vector3.Cross(tangent, aUp);

            
            builder.AddVert(
                p + 0.5f * aWidth * offsetModifier * normal,
                aUp,
                new Vector2(0f, uvY),
                Color.white);

            builder.AddVert(
                p - 0.5f * aWidth * offsetModifier * normal,
                aUp,
                new Vector2(1f, uvY),
                Color.white);

            if (i < aSegmentPts.Count - 1)
            {
                uvY += Vector3.Distance(aSegmentPts[i], aSegmentPts[i + 1]);
            }
        }

        int offset = 0;

        for (int i = 1; i < aSegmentPts.Count; i++)
        {
            // One quad per gap, joining the vertex pair of point k to that of point k + 1.
            builder.AddTriangle(offset + 1, offset, offset + 2);
            builder.AddTriangle(offset + 1, offset + 2, offset + 3);


            offset += 2;
        }

        return builder.Flush();
    }
}
