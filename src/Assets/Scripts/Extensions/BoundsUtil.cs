/*
 * Merges the bounds of all given 2D colliders into one box. The array must hold at least one
 * collider.
 */
using UnityEngine;

public static class BoundsUtils
{
    public static Bounds ComputeEncompassingBounds(Collider2D[] aColliders)
    {
        Bounds result = aColliders[0].bounds;

        for (int i = 1, count = aColliders.Length; i < count; i++)
        {
            result.Encapsulate(aColliders[i].bounds);
        }

        return result;
    }
}
