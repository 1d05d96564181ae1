/*
 * Runs the detonator tutorial. It highlights the detonator with current visible on its traces,
 * explains it in three messages and then waits for the detonator to fire. Here a detonation is the
 * expected ending: after half a second and a closing message it reports a win, and there is no
 * losing path.
 */
using System.Collections;
using UnityEngine;

public class IntroToDetonator : GameScriptBehaviour
{
	public Circuit Board;
	public Detonator Detonator;
	public Trace[] Traces;
	public TutorialSquare Square;
	public RectTransform Marker;

	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		Traces.ForEach(t => t.ShowCurrent = true);
		Square.Show();

		yield return MainUI.Instance.TutorialBox.ShowModal(Marker, "This is a simple DETONATOR!");
		yield return MainUI.Instance.TutorialBox.ShowModal(Marker, "When powered, it will send a spark down the line as soon as the detonate pin is activated.");
		yield return MainUI.Instance.TutorialBox.ShowModal(Marker, "Let's wait for the TIMER to finish!");

		// The highlight is removed before the wait, so it is gone while the timer runs down.
		Square.Hide();

		while (!Detonator.Detonated) yield return null;
		yield return new WaitForSeconds(0.5f);

		yield return MainUI.Instance.TutorialBox.ShowModal(Marker, "If this was a real bomb, we'd be dead. Let's try to avoid that!","Ok");

		winLoseCallback(WinLoseState.Win);
	}
}
