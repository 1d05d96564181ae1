/*
 * Latches true for good once inputs 0 and 1 are on together.
 */
using UnityEngine;

public class Detonator : CircuitElement
{
	public bool Detonated { get; private set; }

	internal override void ComputeOutput()
	{
		if (GetInput(0) && GetInput(1))
			Detonated = true;
		OutputState = Detonated;
	}
}
