/*
 * Base of the circuit parts. Each beat, a part first computes OutputState from the input states it
 * received the beat before. Then it writes its outputs into the LastInputStates slots of the parts
 * its Outgoings name.
 */
using UnityEngine;

public abstract class CircuitElement : MonoBehaviour
{
	[System.Serializable]
	public struct InputState
	{
		public bool State;
	}

	public Transform[] InputConnectors;
	public Transform[] OutputConnectors;
	public OutConnection[] Outgoings;
	public InputState[] LastInputStates;

	public bool OutputState { get; protected set; }

	protected virtual void Awake()
	{
		// Gives one input slot per input connector and keeps the states already stored, so
		// connector indices can index the slots.
		System.Array.Resize(ref LastInputStates, InputConnectors.Length);
		// Gives the part an OutputState before the first beat, computed from the stored inputs.
		ComputeOutput();
	}

	public void ForceLastInputState(int index, bool state)
	{
		LastInputStates[index].State = state;
	}

	// Beat, phase 1: compute OutputState from LastInputStates.
	internal abstract void ComputeOutput();

	// Beat, phase 2: deliver each output along its outgoing connection.
	internal void DeliverOutputs()
	{
		for (int k = 0; k < Outgoings.Length; k++)
		{
			if (Outgoings[k].Target != null)
				Outgoings[k].Target.LastInputStates[Outgoings[k].ConnectorIndex].State = GetOutput(k);
		}
	}

	protected virtual bool GetOutput(int index)
	{
		return OutputState;
	}

	protected bool GetInput(int index)
	{
		// An index past the slots reads as false instead of throwing.
		return index < LastInputStates.Length && LastInputStates[index].State;
	}
}
