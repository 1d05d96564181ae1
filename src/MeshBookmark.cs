/*
 * Marks a point in a MeshBuilder as its vertex count and triangle count; the nested comparers
 * order bookmarks ascending by triangle index or by vertex index.
 */
using System.Collections.Generic;

public struct MeshBookmark
{
    public int VertIndex;
    public int TriIndex;

    public MeshBookmark(int aVertIndex, int aTriIndex)
    {
        VertIndex = aVertIndex;
        TriIndex = aTriIndex;
    }

    public class TriComparer : IComparer<MeshBookmark>
    {
        public int Compare(MeshBookmark aLHs, MeshBookmark aRHs)
        {
            return aLHs.TriIndex - aRHs.TriIndex;
        }
    }

    public class VertComparer : IComparer<MeshBookmark>
    {
        public int Compare(MeshBookmark aLHs, MeshBookmark aRHs)
        {
            return aLHs.VertIndex - aRHs.VertIndex;
        }
    }
}
