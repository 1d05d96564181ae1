/*
 * Collects per-vertex lists and index data, then turns them into a Unity Mesh in Flush. A builder
 * starts empty with preset capacities, or is filled from an existing mesh with the scale factors
 * undone. The optional tangent and second-UV lists exist only when requested or present, and the
 * AddVert overload called must match them or it throws. GetBookmark records the current counts.
 * Flush applies scale factors to positions and UVs, uploads the lists and then resets them, so the
 * same builder can build again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MeshBuilder
{
    public List<Vector3> Vertices; // in world space, which might be different from the construction space if the transform used while creating the mesh isn't identity
    public List<Vector3> Normals;
    public List<Vector4> Tangents;
    public List<Vector2> UVs; // Texture1
    public List<Vector2> UV2s; // Texture2
    public List<int> Tris;
    public List<Color32> Colors;

    /// <summary>
    /// The preferred way to create the mesh builder
    /// </summary>
    /// <param name="aExpectedVertCount">Pre-allocate memory for this amount of vertices</param>
    /// <param name="aExpectedTriCount">Pre-allocate memory for this amount of triangles</param>
    /// <param name="aUsingTangents">Use tangents when flushing the mesh</param>
    /// <param name="aUsingUV2">Use second uv when flushing the mesh</param>
    public MeshBuilder(int aExpectedVertCount, int aExpectedTriCount, bool aUsingTangents = false, bool aUsingUV2 = false)
    {
        // Tangents and UV2s stay null unless requested; the AddVert overloads and Flush test that
        // null state.
        Vertices = new List<Vector3>(aExpectedVertCount);
        Normals = new List<Vector3>(aExpectedVertCount);
        UVs = new List<Vector2>(aExpectedVertCount);
        Tris = new List<int>(aExpectedTriCount);
        Colors = new List<Color32>(aExpectedVertCount);

        // Optional
        if (aUsingTangents)
            Tangents = new List<Vector4>(aExpectedVertCount);
        if (aUsingUV2)
            UV2s = new List<Vector2>(aExpectedVertCount);
    }

    /// <summary>Used when the editor tries to duplicate a GameObject, degrade the experience with the "processed" data</summary>
    public MeshBuilder(Mesh aPreviousMesh, float aScale = 1, float aTextureScale = 1, float aTextureScale2 = 1)
    {
        // Dividing by the scales undoes Flush's multiplication, so flushing with the same factors
        // gives back the same positions and UVs. Example: a vertex at 2 with aScale 2 is stored as
        // 1 and flushed back as 2.
        Vertices =
            new List<Vector3>(aPreviousMesh.vertices.Select(vert => vert/aScale));
        Normals = new List<Vector3>(aPreviousMesh.normals);
        UVs = new List<Vector2>(aPreviousMesh.uv.Select(uv => uv/aTextureScale));
        // Tangents and UV2s are created only when the mesh has them, which decides which AddVert
        // overload will accept later vertices.
        if (aPreviousMesh.tangents != null && aPreviousMesh.tangents.Length > 0)
            Tangents = new List<Vector4>(aPreviousMesh.tangents);
        if (aPreviousMesh.uv2 != null && aPreviousMesh.uv2.Length > 0)
            UV2s = new List<Vector2>(aPreviousMesh.uv2.Select(uv => uv/aTextureScale2));
        Tris = new List<int>(aPreviousMesh.triangles);
        Colors = new List<Color32>(aPreviousMesh.colors32);
    }

    /// <summary> Get the point you've currently reached: the current number of vertices and triangles</summary>
    public MeshBookmark GetBookmark()
    {
        // Dividing by three turns the index count into a triangle count.
        return new MeshBookmark(Vertices.Count, Tris.Count / 3);
    }

    /// <summary>
    /// Accepted only when the builder has neither tangents nor second UVs; each call adds one entry
    /// to every per-vertex list, keeping them the same length for Flush.
    /// </summary>
    public void AddVert(Vector3 aVert, Vector3 aNormal, Vector2 aUVs, Color32 aColor)
    {
        if(Tangents != null)
            throw new System.Exception("You are calling the wrong version of AddVert, the mesh build expects tangents");
        if(UV2s != null)
            throw new System.Exception("You are calling the wrong version of AddVert, the mesh build expects uv2");

        Vertices.Add(aVert);
        Normals.Add(aNormal);
        UVs.Add(aUVs);
        Colors.Add(aColor);
    }

    /// <summary>
    /// Accepted only when the builder has second UVs and no tangents.
    /// </summary>
    public void AddVert(Vector3 aVert, Vector3 aNormal, Vector2 aUVs, Vector2 aUV2s, Color32 aColor)
    {
        if(Tangents != null)
            throw new System.Exception("You are calling the wrong version of AddVert, the mesh expects tangents");
        if(UV2s == null)
            throw new System.Exception("You are calling the wrong version of AddVert, the mesh doesn't expect uv2");

        Vertices.Add(aVert);
        Normals.Add(aNormal);
        UVs.Add(aUVs);
        UV2s.Add(aUV2s);
        Colors.Add(aColor);
    }

    /// <summary>
    /// Accepted only when the builder has both tangents and second UVs.
    /// </summary>
    public void AddVert(Vector3 aVert, Vector3 aNormal, Vector4 aTangent, Vector2 aUVs, Vector2 aUV2s,
        Color32 aColor)
    {
        if(Tangents == null)
            throw new System.Exception("You are calling the wrong version of AddVert, the mesh doesn't expects tangents");
        if(UV2s == null)
            throw new System.Exception("You are calling the wrong version of AddVert, the mesh doesn't expect uv2");

        Vertices.Add(aVert);
        Normals.Add(aNormal);
        Tangents.Add(aTangent);
        UVs.Add(aUVs);
        UV2s.Add(aUV2s);
        Colors.Add(aColor);
    }

    /// <summary>
    /// Indices refer to positions in Vertices and are not checked here.
    /// </summary>
    public void AddTriangle(int aVert0, int aVert1, int aVert2)
    {
        Tris.Add(aVert0);
        Tris.Add(aVert1);
        Tris.Add(aVert2);
    }

    /// <summary>
    /// Four indices make one quad when the mesh is flushed with MeshTopology.Quads.
    /// </summary>
    public void AddQuad(int aVert0, int aVert1, int aVert2, int aVert3)
    {
        Tris.Add(aVert0);
        Tris.Add(aVert1);
        Tris.Add(aVert2);
        Tris.Add(aVert3);
    }

    public Mesh Flush(MeshTopology aTopology = MeshTopology.Triangles, float aScale = 1, float aTextureScale = 1, float aTextureScale2 = 1)
    {
        var result = new Mesh();
        // MarkDynamic tells Unity the mesh will be updated often.
        result.MarkDynamic();
        // With no vertices the mesh stays empty, but the builder is still reset.
        if (Vertices.Count > 0)
        {
            // A scale of 1 skips the per-vertex copy.
            if (aScale == 1)
            {
                result.vertices = Vertices.ToArray();
            }
            else
            {
                result.vertices = Vertices.Select(vert => new Vector3(vert.x*aScale, vert.y*aScale, vert.z*aScale)).ToArray();
            }
            result.normals = Normals.ToArray();
            if (Tangents != null)
                result.tangents = Tangents.ToArray();
            if (aTextureScale == 1)
            {
                result.uv = UVs.ToArray();
            }
            else
            {
                result.uv = UVs.Select(uv => uv*aTextureScale).ToArray();
            }
            if (UV2s != null)
            {
                if (aTextureScale2 == 1)
                {
                    result.uv2 = UV2s.ToArray();
                }
                else
                {
                    result.uv2 = UV2s.Select(uv => uv*aTextureScale2).ToArray();
                }
            }
            // Indices go to submesh 0 with the given topology, after the vertex data they refer to
            // has been assigned.
            result.SetIndices(Tris.ToArray(), aTopology, 0);
            result.colors32 = Colors.ToArray();
        }

        // Reset empties the lists, so the same data cannot be flushed twice; the returned mesh
        // holds the arrays made by ToArray.
        Reset();
        return result;
    }

    /// <summary>
    /// Clears contents but keeps the optional lists allocated, so the builder keeps its tangent and
    /// UV2 setup.
    /// </summary>
    public void Reset()
    {
        Vertices.Clear();
        Normals.Clear();
        if (Tangents != null)
            Tangents.Clear();
        UVs.Clear();
        if (UV2s != null)
            UV2s.Clear();
        Tris.Clear();
        Colors.Clear();
    }

}
