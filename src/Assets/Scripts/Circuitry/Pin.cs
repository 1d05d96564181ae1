/*
 * Passes input 0 on, and CurrentState exposes the result.
 */
using UnityEngine;

public class Pin : CircuitElement
{
	public bool CurrentState { get { return OutputState; } }

	internal override void ComputeOutput()
	{
		OutputState = GetInput(0);
	}
}
