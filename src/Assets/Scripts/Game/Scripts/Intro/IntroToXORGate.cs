/*
 * Teaches the XOR gate. Traces hide current while the intro modals play, then show it for the
 * hands-on part. The script waits for either switch to turn on, pauses half a second and tells the
 * player to flip the other switch. Once that one is on too, it pauses again and explains why two
 * active inputs give no output, then reports a win.
 */
using UnityEngine;
using System.Collections;
using System;

public class IntroToXORGate: GameScriptBehaviour
{
	public Circuit Board;
	public Switch TopSwitch;
	public Switch BottomSwitch;
	public TutorialSquare ORBox;
	public RectTransform ORMarker;

	public Trace[] Traces;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		// Hidden before the board starts, so current appears only once the gate has been
		// explained.
		Traces.ForEach (t => t.ShowCurrent = false);

		Board.Heartbeats = true;

		yield return MainUI.Instance.TutorialBox.ShowModal (ORMarker, "Great job back there! Let's learn about a very interesting gate!");

		ORBox.Show ();
		yield return MainUI.Instance.TutorialBox.ShowModal (ORMarker, "This black gate is an XOR gate.");
		yield return MainUI.Instance.TutorialBox.ShowModal (ORMarker, "The XOR is a little different from the OR gate. It will let current through if EITHER input is receiving current, but NOT if BOTH inputs are receiving current at the same time!");

		Traces.ForEach (t => t.ShowCurrent = true);

		yield return MainUI.Instance.TutorialBox.ShowModal (ORMarker, "This will make sense after you try: flip one of the switches!", "Ok");

		// Ends as soon as either switch is on.
		while (!TopSwitch.State && !BottomSwitch.State)
			yield return null;

		yield return new WaitForSeconds(0.5f);

        // If both switches turn on in the same frame, this branch is taken, and its wait for the
        // bottom switch passes immediately.
        if(TopSwitch.State)
        {
            yield return MainUI.Instance.TutorialBox.ShowModal(ORMarker, "Good, the current is passing through, now flip the bottom switch!", "Ok");
            while (!BottomSwitch.State)
                yield return null;
		}
        else
		{
            yield return MainUI.Instance.TutorialBox.ShowModal(ORMarker, "Good, the current is passing through, now flip the top switch!", "Ok");
            while (!TopSwitch.State)
                yield return null;
        }

        yield return new WaitForSeconds(0.5f);

		yield return MainUI.Instance.TutorialBox.ShowModal (ORMarker, "Exactly! See how both switches are on, and yet the XOR gate isn't letting current through? The XOR Gate will only let one or the other, not both.");

        yield return MainUI.Instance.TutorialBox.ShowModal(ORMarker, "That's why it's called the Exclusive OR gate, and it is very handy. Click here when you're ready to continue!", "Ok");

        winLoseCallback(WinLoseState.Win);
	}
}
