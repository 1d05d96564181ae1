/*
 * Finds which element feeds a given input slot. It searches every active element's outgoing
 * connections and returns the source and the connection's index. A default value with a null
 * Target means no match was found.
 */
using UnityEngine;

public static class CircuitryEditorUtils
{
	public static OutConnection FindOutgoing(OutConnection input)
	{
		if (input.Target == null)
			return new OutConnection();

		foreach (var source in Object.FindObjectsOfType<CircuitElement>())
		{
			for (int k = 0; k < source.Outgoings.Length; k++)
			{
				if (source.Outgoings[k].Target == input.Target && source.Outgoings[k].ConnectorIndex == input.ConnectorIndex)
					return new OutConnection(source, k);
			}
		}

		return new OutConnection();
	}
}
