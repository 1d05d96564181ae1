/*
 * Passes on only the selected input; each click selects the next input, wrapping back to 0 after
 * the last.
 */
using UnityEngine;

public class RotarySwitchIn : CircuitElement
{
	[SerializeField] private int _SelectedInput = 0;

	public int SelectedInput { get { return _SelectedInput; } }

	void OnMouseDown()
	{
		_SelectedInput = (_SelectedInput + 1) % InputConnectors.Length;
	}

	internal override void ComputeOutput()
	{
		OutputState = GetInput(_SelectedInput);
	}
}
