/*
 * Starts the board with current shown on every listed trace. Outside capture mode it highlights
 * the pulse generator and shows three modals. It then waits for the switch to turn on, pauses 1.5
 * s, confirms and reports a win.
 */
using UnityEngine;
using System.Collections;
using System;

public class IntroToPulseGenerator : GameScriptBehaviour
{
	public Circuit Board;
	public Crystal Crystal;
	public Switch Switch;
	public Trace[] Traces;
	public TutorialSquare CrystalSquare;
	public RectTransform CrystalMarker;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		Traces.ForEach(t => t.ShowCurrent = true);

		// In capture mode both the tutorial and the callback are skipped, so the coroutine ends
		// right after setup.
		if (!MetaGame.Instance.CaptureMode)
		{
			CrystalSquare.Show ();
			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "Excellent! This Component here is a PULSE GENERATOR. While powered, it generates of current every second");
			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "Sometimes it is also called an oscillator, or a clock.");
			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "Go ahead, give it some current!", "Ok");

			CrystalSquare.Hide();

			while (!Switch.State)
				yield return null;

			yield return new WaitForSeconds (1.5f);
			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "Great, let's look at a couple other components then!");

			winLoseCallback (WinLoseState.Win);
		}
	}
}
