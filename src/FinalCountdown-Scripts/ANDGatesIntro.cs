/*
 * Runs the AND-gate tutorial as a coroutine. It hides current on the traces, starts the board,
 * explains the gate in modal messages and then waits until the buzzer output turns on. After three
 * seconds it hides current again, shows a closing message and reports a win; there is no losing
 * path.
 */
using System.Collections;
using UnityEngine;

public class ANDGatesIntro : GameScriptBehaviour
{
	public Circuit Board;
	public Buzzer Buzzer;
	public TutorialSquare ANDBox;
	public RectTransform BottomMarker;
	public RectTransform ANDMarker;
	public Trace[] Traces;

	public override Coroutine RunScript (System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine (RunScriptCr (winLoseCallback));
	}

	private IEnumerator RunScriptCr (System.Action<WinLoseState> winLoseCallback)
	{
		Traces.ForEach (t => t.ShowCurrent = false);
		Board.Heartbeats = true;
		yield return MainUI.Instance.TutorialBox.ShowModal (ANDMarker, "Speaking of 'A and B', let's look at our first Logic Gate!");

		ANDBox.Show ();

		yield return MainUI.Instance.TutorialBox.ShowModal (ANDMarker, "This red component here is an AND gate.");
		yield return MainUI.Instance.TutorialBox.ShowModal (ANDMarker, "The AND gate only lets current flow through if BOTH inputs have current flowing in.");
		// Current becomes visible only after the gate has been explained, and it stays on while
		// the player tries it.
		Traces.ForEach (t => t.ShowCurrent = true);
		yield return MainUI.Instance.TutorialBox.ShowModal (ANDMarker, "Try for yourself!");

		while (!Buzzer.OutputState) yield return null;
		yield return new WaitForSeconds (3);
		Traces.ForEach (t => t.ShowCurrent = false);
		yield return MainUI.Instance.TutorialBox.ShowModal (BottomMarker, "Great, you're ready to do some work!");


		winLoseCallback (WinLoseState.Win);
	}
}
