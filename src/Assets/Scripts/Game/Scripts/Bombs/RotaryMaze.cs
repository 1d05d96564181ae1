/*
 * A background coroutine drives the control pin with a fixed repeating bit pattern. Two tutorial
 * modals introduce the task, and the serial boxes are shown only between the first and second. The
 * script then polls each frame until the output LED lights and reports a win.
 */
using UnityEngine;
using System.Collections;
using System;

public class RotaryMaze : GameScriptBehaviour
{
	public Circuit Board;
	public TutorialSquare[] SerialBoxes;
	public RectTransform BottomMarker;
	public ControlablePin ControlPin;
	public Led OutLed;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		// Started before the modals, so the signal is already running while the player reads them.
		StartCoroutine (ControlPinSignal ());

		yield return MainUI.Instance.TutorialBox.ShowModal (BottomMarker, "Sometimes you'll need to allow a signal thorugh from one device to another.");

		SerialBoxes.ForEach (sb => sb.Show ());

		yield return MainUI.Instance.TutorialBox.ShowModal (BottomMarker, "Try to get the signal across from the IN port to the OUT port.");

		SerialBoxes.ForEach (sb => sb.Hide ());

		while (!OutLed.OutputState)
			yield return null;

		winLoseCallback (WinLoseState.Win);
	}

	IEnumerator ControlPinSignal()
	{
		// The pattern has 21 bits, each held 0.05 s, so one pass takes 1.05 s before it restarts.
		var signal = new[] { true, false, true, true, false, true, false, false, true, true, true, false, true, false, true, false, true, true, false, true, false };

		while (true)
		{
			for (int i = 0; i < signal.Length; i++)
			{
				ControlPin.SetState (signal [i]);
				yield return new WaitForSeconds (0.05f);
			}
		}
	}
}
