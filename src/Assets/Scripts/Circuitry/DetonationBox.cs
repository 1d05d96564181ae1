/*
 * A bomb run by the circuit beats: input 0 arms it, input 1 detonates it, and inputs 2 and 3
 * together disarm it. While armed, _Seconds drops by one every 20 beats and reaching zero
 * detonates it. Disarmed and Detonated are never left.
 */
using System.Collections;
using UnityEngine;

public class DetonationBox : CircuitElement
{
	public enum State
	{
		Idle,
		Armed,
		Disarmed,
		Detonated
	}

	[SerializeField] private int _Seconds = 60;

	private int _ArmedBeats;

	public State CurrentState { get; private set; }
	public int Seconds { get { return _Seconds; } }

	internal override void ComputeOutput()
	{
		if (CurrentState == State.Disarmed || CurrentState == State.Detonated)
			return;

		// Input 1 is checked before the disarm inputs, so detonate wins when both are on in the
		// same beat.
		if (!GetInput(0))
		{
			CurrentState = State.Idle;
		}
		else if (GetInput(1))
		{
			CurrentState = State.Detonated;
		}
		else if (GetInput(2) && GetInput(3))
		{
			CurrentState = State.Disarmed;
		}
		else
		{
			CurrentState = State.Armed;
			// For example, with 60 seconds the box detonates after 1200 armed beats.
			if (++_ArmedBeats >= Circuit.BeatsPerSecond)
			{
				_ArmedBeats = 0;
				_Seconds--;
			}
			if (_Seconds <= 0)
				CurrentState = State.Detonated;
		}
	}

	public Coroutine WaitUntilDisarmedOrDetonated(System.Action<WinLoseState> callback)
	{
		return StartCoroutine(WaitUntilDisarmedOrDetonatedCr(callback));
	}

	private IEnumerator WaitUntilDisarmedOrDetonatedCr(System.Action<WinLoseState> callback)
	{
		while (CurrentState == State.Idle)
			yield return null;

		while (CurrentState == State.Armed)
			yield return null;

		// Lose is reported only for Detonated, and any other state the waiting ends on is reported
		// as Win.
		callback(CurrentState == State.Detonated ? WinLoseState.Lose : WinLoseState.Win);
	}
}
