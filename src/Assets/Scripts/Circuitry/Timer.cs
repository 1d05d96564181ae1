/*
 * Counts _Count down once per beat while inputs 0 and 1 are both on, and outputs true from when it
 * reaches zero.
 */
using UnityEngine;

public class Timer : CircuitElement
{
	[SerializeField] private int _Count = 10;

	public bool IsRunning { get { return GetInput(0) && _Count > 0; } }

	internal override void ComputeOutput()
	{
		if (GetInput(0) && GetInput(1) && _Count > 0)
			_Count--;
		OutputState = _Count == 0;
	}
}
