/*
 * An AND gate whose output is true only while inputs 0 and 1 are both on.
 */
using UnityEngine;

public class AndGate : CircuitElement
{
	internal override void ComputeOutput()
	{
		OutputState = GetInput(0) && GetInput(1);
	}
}
