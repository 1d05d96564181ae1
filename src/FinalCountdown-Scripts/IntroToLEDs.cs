/*
 * Runs the LED tutorial. It highlights every LED and turns the top-left switch on itself, then
 * shows messages while trace current is visible. The traces are toggled only when MetaGame's
 * ShowCurrent is false. It then waits until every LED's output is on and reports a win.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class IntroToLEDs : GameScriptBehaviour
{
	public Circuit Board;

	public Switch TopLeftSwitch;

	public Led[] Leds;
	public Trace[] Traces;

	public TutorialSquare[] LedSquares;

	public RectTransform BottomMessageMarker;

	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		LedSquares.ForEach(ls => ls.Show());
		yield return MainUI.Instance.TutorialBox.ShowModal(BottomMessageMarker, "LEDs are small lights that turn ON when current flows through them.");

		// The script sets this switch on itself before the player is asked to act.
		TopLeftSwitch.SetState(true);
		if (!MetaGame.Instance.ShowCurrent) Traces.ForEach(t => t.ShowCurrent = true);

		LedSquares.ForEach(ls => ls.Hide());
		yield return MainUI.Instance.TutorialBox.ShowModal(BottomMessageMarker, "They can help you quickly see the state of a connection.");
		yield return MainUI.Instance.TutorialBox.ShowModal(BottomMessageMarker, "See if you can turn all LEDs ON!","Ok");

		// Current is hidden again before the player starts working on the LEDs.
		if (!MetaGame.Instance.ShowCurrent) Traces.ForEach(t => t.ShowCurrent = false);
		while (Leds.Any(led => !led.OutputState)) yield return null;

		// Reached only once no LED is off; with an empty Leds array the wait ends immediately.
		yield return MainUI.Instance.TutorialBox.ShowModal(BottomMessageMarker, "Great, you're getting the hang of this!","Ok");

		winLoseCallback(WinLoseState.Win);
	}
}
