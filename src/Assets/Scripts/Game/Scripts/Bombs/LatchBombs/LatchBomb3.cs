/*
 * A background coroutine clocks a fixed five-bit pattern onto the data and clock pins, looping
 * forever. Meanwhile the main coroutine marks the bomb armed and polls each frame until the disarm
 * pin goes high. It then plays the disarm sound, swaps the armed and disarmed pins and reports a
 * win one frame later.
 */
using UnityEngine;
using System.Collections;
using System;

public class LatchBomb3 : GameScriptBehaviour
{
	public Circuit Board;
	public ControlablePin DataPin;
	public ControlablePin ClockPin;
	public Pin DisarmPin;
	public ControlablePin DisarmedPin;
	public ControlablePin ArmedPin;
	public AudioClip DisarmClip;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		StartCoroutine (SignalCr ());

		DisarmedPin.SetState (false);
		ArmedPin.SetState (true);

		while (!DisarmPin.CurrentState)
			yield return null;

		if (DisarmPin.CurrentState)
		{
			GetComponent<AudioSource>().PlayOneShot(DisarmClip);
			DisarmedPin.SetState (true);
			ArmedPin.SetState (false);
		}

		yield return null;

		winLoseCallback (WinLoseState.Win);
	}

	IEnumerator SignalCr()
	{
		// Each bit lasts 0.6 s: 0.3 s with clock high, then 0.3 s with both pins low. The pattern
		// therefore repeats every 3 s.
		var signal = new[] { true, true, false, true, false };

		while (true)
		{
			for (int i = 0; i < signal.Length; i++)
			{
				DataPin.SetState (signal[i]);
				ClockPin.SetState (true);
				yield return new WaitForSeconds (0.3f);
				DataPin.SetState (false);
				ClockPin.SetState (false);
				yield return new WaitForSeconds (0.3f);
			}
		}
	}
}
