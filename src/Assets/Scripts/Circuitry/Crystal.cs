/*
 * Outputs true for one beat after input 0 has stayed on for 20 beats in a row, then counts again
 * from zero.
 */
using UnityEngine;

public class Crystal : CircuitElement
{
	private int _PoweredBeats;

	internal override void ComputeOutput()
	{
		_PoweredBeats = GetInput(0) ? _PoweredBeats + 1 : 0;
		OutputState = _PoweredBeats >= Circuit.BeatsPerSecond;
		if (OutputState)
			_PoweredBeats = 0;
	}
}
