/*
 * Uses the GameObject's hierarchy name, falling back to the behaviour's own name.
 */
using UnityEngine;

public static class BehaviourExtension
{
    public static string GetHierarchyName(this Behaviour behaviour)
    {
        if (behaviour.gameObject != null)
        {
            return behaviour.gameObject.GetHierarchyName();
        }

        return behaviour.name;
    }
}
