/*
 * A two-input element whose output is on exactly when its inputs differ.
 */
using UnityEngine;

public class XORGate : CircuitElement
{
	internal override void ComputeOutput()
	{
		OutputState = GetInput(0) != GetInput(1);
	}
}
