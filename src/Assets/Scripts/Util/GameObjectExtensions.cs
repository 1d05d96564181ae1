using UnityEngine;

public static class GameObjectExtensions
{
	// The path of the object from its root, as "Root/Parent/Object".
	public static string GetHierarchyName(this GameObject aGameObject)
	{
		var parent = aGameObject.transform.parent;
		return parent == null ? aGameObject.name : parent.gameObject.GetHierarchyName() + "/" + aGameObject.name;
	}
}
