/*
 * One connection end: the element that receives an output and the index of its input slot.
 */
using UnityEngine;

[System.Serializable]
public struct OutConnection
{
	public CircuitElement Target;
	public int ConnectorIndex;

	public OutConnection(CircuitElement target, int connectorIndex)
	{
		Target = target;
		ConnectorIndex = connectorIndex;
	}
}
