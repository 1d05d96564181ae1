/*
 * Passes input 0 only while its state is on; a click toggles that state and SetState sets it from
 * code.
 */
using UnityEngine;

public class Switch : CircuitElement
{
	[SerializeField] private bool _State = false;

	public bool State { get { return _State; } }

	public void SetState(bool state)
	{
		_State = state;
	}

	void OnMouseDown()
	{
		SetState(!_State);
	}

	internal override void ComputeOutput()
	{
		OutputState = GetInput(0) && _State;
	}
}
