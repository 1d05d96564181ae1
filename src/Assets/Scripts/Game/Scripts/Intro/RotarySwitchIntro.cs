/*
 * Introduces rotary switches, starting with current hidden on the traces. Outside capture mode,
 * the switch squares are highlighted during the explanation and current is shown. The script then
 * polls until the LED output is on, keeps the state visible for one second, hides current and
 * reports a win. In capture mode only the hidden-trace setup and the heartbeat run.
 */
using UnityEngine;
using System.Collections;
using System;

public class RotarySwitchIntro : GameScriptBehaviour
{
	public Circuit Board;
	public Led Led;
	public TutorialSquare[] RotarySwitches;
	public RectTransform BottomMarker;
	public RectTransform RotaryMarker;
	public Trace[] Traces;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Traces.ForEach (t => t.ShowCurrent = false);

		Board.Heartbeats = true;

		if (!MetaGame.Instance.CaptureMode)
		{
			yield return MainUI.Instance.TutorialBox.ShowModal (RotaryMarker, "Let's check out another couple components!");

			RotarySwitches.ForEach (s => s.Show ());

			yield return MainUI.Instance.TutorialBox.ShowModal (RotaryMarker, "These guys are ROTARY SWITCHES.");
			yield return MainUI.Instance.TutorialBox.ShowModal (RotaryMarker, "ROTARY SWITCHES allow you to select which path the current takes.");

			Traces.ForEach (t => t.ShowCurrent = true);

			yield return MainUI.Instance.TutorialBox.ShowModal (RotaryMarker, "Try to turn on the BUZZER!");

			RotarySwitches.ForEach (s => s.Hide ());

			while (!Led.OutputState)
				yield return null;

			yield return new WaitForSeconds (1f);
			Traces.ForEach (t => t.ShowCurrent = false);

			yield return MainUI.Instance.TutorialBox.ShowModal (BottomMarker, "You got it!");

			winLoseCallback (WinLoseState.Win);
		}
	}
}
