/*
 * Overlap tests between one bounds and a list of 2D or 3D colliders. The 2D variant flattens both
 * sides to z = 0 with unit depth, so z offsets cannot hide a hit.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BoundsExtensions
{
    public static Bounds ToBounds2D(this Bounds aBounds)
    {
        // Casting through Vector2 drops z. The forced depth of 1 then keeps any two flattened
        // boxes overlapping in z.
        aBounds.center = (Vector2)aBounds.center;
        Vector3 size = aBounds.size;
        size.z = 1f;
        aBounds.size = size;

        return aBounds;
    }


    public static bool IntersectColliders(this Bounds aBounds, IList<Collider2D> aColliders)
    {
        aBounds = aBounds.ToBounds2D();

        foreach (Collider2D c in aColliders)
        {
            Bounds bounds = c.bounds.ToBounds2D();

            if (bounds.Intersects(aBounds))
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Compares raw 3D bounds with no flattening. An empty list returns false.
    /// </summary>
    public static bool IntersectColliders(this Bounds aBounds, IList<Collider> aColliders)
    {
        foreach (Collider c in aColliders)
        {
            Bounds bounds = c.bounds;

            if (bounds.Intersects(aBounds))
            {
                return true;
            }
        }

        return false;
    }
}
