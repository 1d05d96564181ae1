/*
 * An OR gate whose output is true while input 0 or input 1 is on.
 */
using UnityEngine;

public class OrGate : CircuitElement
{
	internal override void ComputeOutput()
	{
		OutputState = GetInput(0) || GetInput(1);
	}
}
