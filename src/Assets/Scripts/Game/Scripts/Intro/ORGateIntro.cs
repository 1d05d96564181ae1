/*
 * Introduces the OR gate. Current is hidden on the traces during the first explanations, shown
 * while the player experiments, and hidden again before the final continue modal. A win is then
 * reported.
 */
using UnityEngine;
using System.Collections;
using System;

public class ORGateIntro : GameScriptBehaviour
{
	public Circuit Board;
	public Buzzer Buzzer;
	public TutorialSquare ORBox;
	public RectTransform BottomMarker;
	public RectTransform ORMarker;

	public Trace[] Traces;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Traces.ForEach(t => t.ShowCurrent = false);

		Board.Heartbeats = true;

		yield return MainUI.Instance.TutorialBox.ShowModal (ORMarker, "Great job back there! Time to learn about another logic gate!");

		ORBox.Show ();
		yield return MainUI.Instance.TutorialBox.ShowModal (ORMarker, "This yellow component is an OR gate.");
		yield return MainUI.Instance.TutorialBox.ShowModal (ORMarker, "The OR gate lets current flow through its output if EITHER inputs have current flowing in.");

		Traces.ForEach (t => t.ShowCurrent = true);

		yield return MainUI.Instance.TutorialBox.ShowModal (ORMarker, "Try for yourself!", "Ok");

		// The two loops require a full cycle: the buzzer must turn on and then off again before
		// the script moves on. If the buzzer is already on here, the script goes straight to
		// waiting for it to go off.
		while(!Buzzer.OutputState)
			yield return null;

		while(Buzzer.OutputState)
			yield return null;

		Traces.ForEach (t => t.ShowCurrent = false);
		yield return MainUI.Instance.TutorialBox.ShowModal (BottomMarker, "Click here when you're ready to continue!", "Ok");

		winLoseCallback (WinLoseState.Win);
	}
}
