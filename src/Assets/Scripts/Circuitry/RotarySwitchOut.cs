/*
 * Sends input 0 only along the selected output. Each click moves the selection on, wrapping after
 * the last output connector.
 */
using UnityEngine;

public class RotarySwitchOut : CircuitElement
{
	[SerializeField] private int _SelectedOutput = 0;

	public int SelectedOutput { get { return _SelectedOutput; } }

	void OnMouseDown()
	{
		_SelectedOutput = (_SelectedOutput + 1) % OutputConnectors.Length;
	}

	internal override void ComputeOutput()
	{
		OutputState = GetInput(0);
	}

	protected override bool GetOutput(int index)
	{
		// Outgoing k counts as output k, so the other outgoing connections receive false.
		return OutputState && index == _SelectedOutput;
	}
}
