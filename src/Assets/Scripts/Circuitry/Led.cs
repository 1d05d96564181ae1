/*
 * An LED whose output follows input 0 each beat.
 */
using UnityEngine;

public class Led : CircuitElement
{
	internal override void ComputeOutput()
	{
		OutputState = GetInput(0);
	}
}
