/*
 * Marks the bomb armed and yields on one hint line. It then polls each frame until the disarm or
 * detonate pin goes high. A high disarm pin plays the disarm sound, swaps the indicator pins and
 * wins; otherwise the result is a loss.
 */
using UnityEngine;
using System.Collections;
using System;

public class RotaryBomb : GameScriptBehaviour
{
	public Circuit Board;
	public Pin DisarmPin;
	public Pin DetonatePin;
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

		DisarmedPin.SetState (false);
		ArmedPin.SetState (true);

		yield return MainUI.Instance.FBIGuyDialogBox.Say ("You got this! ROTARY SWITCHES, AND gates and OR gates!", true, null, MainUI.DialogBoxLocation.Center);

		while (!DisarmPin.CurrentState && !DetonatePin.CurrentState)
			yield return null;

		if (DisarmPin.CurrentState)
		{
			GetComponent<AudioSource>().PlayOneShot(DisarmClip);
			DisarmedPin.SetState (true);
			ArmedPin.SetState (false);
		}

		// Disarm wins even if both pins went high in the same frame, because only the disarm pin
		// is checked here.
		winLoseCallback (DisarmPin.CurrentState ? WinLoseState.Win : WinLoseState.Lose);
	}
}
