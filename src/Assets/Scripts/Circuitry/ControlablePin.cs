/*
 * A pin whose output comes from SetState in code, not from an input.
 */
using UnityEngine;

public class ControlablePin : Pin
{
	[SerializeField] private bool _State = false;

	public void SetState(bool state)
	{
		_State = state;
	}

	internal override void ComputeOutput()
	{
		OutputState = _State;
	}
}
