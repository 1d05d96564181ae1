/*
 * Runs the first tutorial. A chain of modal messages highlights the battery, switch and buzzer in
 * turn, and then the script waits for the player to turn the switch on and back off. Trace current
 * is toggled only when MetaGame's ShowCurrent setting is false, so with that setting on the traces
 * are left as they are. The script ends by stopping heartbeats and reporting a win; it has no
 * losing path.
 */
using System.Collections;
using UnityEngine;

public class IntroToCurrents : GameScriptBehaviour
{
	public Circuit Board;

	public Switch Switch;

	public Trace[] Traces;

	public TutorialSquare BatterySquare;
	public TutorialSquare SwitchSquare;
	public TutorialSquare BuzzerSquare;

	public RectTransform WelcomeMessageMarker;
	public RectTransform BottomMessageMarker;

	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		
		yield return MainUI.Instance.TutorialBox.ShowModal(WelcomeMessageMarker, "Welcome to the Academy! Let's jump right in and review the basic of electronics!");

		if (!MetaGame.Instance.ShowCurrent) Traces.ForEach(t => t.ShowCurrent = true);
		yield return MainUI.Instance.TutorialBox.ShowModal(BottomMessageMarker, "Electrical current flows from circuit to circuit, like water.");

		BatterySquare.Show();
		yield return MainUI.Instance.TutorialBox.ShowModal(BottomMessageMarker, "BATTERIES are current sources, they will always supply current to connected components.");

		SwitchSquare.Show();
		// The battery highlight is hidden only after the switch highlight is shown.
		BatterySquare.Hide();

		yield return MainUI.Instance.TutorialBox.ShowModal(BottomMessageMarker, "SWITCHES can control the flow of current");

		BuzzerSquare.Show();
		yield return MainUI.Instance.TutorialBox.ShowModal(BottomMessageMarker, "This SWITCH is preventing the current from reaching the BUZZER");
		yield return MainUI.Instance.TutorialBox.ShowModal(BottomMessageMarker, "Try flipping the SWITCH to allow the current to flow to the BUZZER!","Ok");

		// While the script waits for the switch, the traces stop showing current unless the global
		// setting shows it.
		if (!MetaGame.Instance.ShowCurrent) Traces.ForEach(t => t.ShowCurrent = false);
		SwitchSquare.Hide();
		BuzzerSquare.Hide();

		while (!Switch.State) yield return null;

		// There is a half-second pause after the switch turns on before current is shown and the
		// next message appears.
		yield return new WaitForSeconds(0.5f);

		if (!MetaGame.Instance.ShowCurrent) Traces.ForEach(t => t.ShowCurrent = true);
		yield return MainUI.Instance.TutorialBox.ShowModal(WelcomeMessageMarker, "Great! The current now flows to the BUZZER, as you can painfully hear!");

		yield return MainUI.Instance.TutorialBox.ShowModal(WelcomeMessageMarker, "Now turn the SWITCH off again so we can continue!","Ok");

		// Current is hidden again before the wait for the switch to be turned back off.
		if (!MetaGame.Instance.ShowCurrent) Traces.ForEach(t => t.ShowCurrent = false);
		while (Switch.State) yield return null;

		yield return new WaitForSeconds(0.5f);

		// Heartbeats are switched off before the win is reported; no other script shown here sets
		// them back to false.
		Board.Heartbeats = false;
		winLoseCallback(WinLoseState.Win);
	}
}
