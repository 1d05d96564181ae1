/*
 * Helpers that put a transform back to the identity pose in its parent, and that destroy all its
 * children at once.
 */
using UnityEngine;

public static class TransformExtensions
{
	public static void ResetLocal(this Transform aTransform)
	{
		aTransform.localPosition = Vector3.zero;
		aTransform.localRotation = Quaternion.identity;
		aTransform.localScale = Vector3.one;
	}

	public static void DestroyChildren(this Transform aTransform)
	{
		// Goes backwards because each destroyed child leaves the list at once, which would shift
		// the ones still to visit.
		for (var i = aTransform.childCount - 1; i >= 0; i--)
		{
			Object.DestroyImmediate(aTransform.GetChild(i).gameObject);
		}
	}
}
