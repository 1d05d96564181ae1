/*
 * Runs a wire-cutting bomb. It sets the armed and disarmed indicator pins and starts a separate
 * dialogue coroutine that locks the wire until three messages have been spoken. It then polls
 * every frame until the disarm or detonate pin turns on. On a disarm it plays a sound and swaps
 * the indicators; the result is a win exactly when the disarm pin is on.
 */
using System.Collections;
using UnityEngine;

public class CutWireXORBomb : GameScriptBehaviour
{
	public Circuit Board;
	public Wire Wire;
	public Pin DisarmPin;
	public Pin DetonatePin;
	public ControlablePin DisarmedPin;
	public ControlablePin ArmedPin;
	public AudioClip DisarmClip;

	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;
		DisarmedPin.SetState(false);
		ArmedPin.SetState(true);

		StartCoroutine(CutWireAfterExplanation());

		while (!DisarmPin.CurrentState && !DetonatePin.CurrentState) yield return null;
		// If both pins are on in the same frame, disarm takes precedence here and in the callback
		// below.
		if (DisarmPin.CurrentState) {
			GetComponent<AudioSource>().PlayOneShot(DisarmClip);
			DisarmedPin.SetState(true);
			ArmedPin.SetState(false);
		}

		winLoseCallback(DisarmPin.CurrentState ? WinLoseState.Win : WinLoseState.Lose);
	}

	private IEnumerator CutWireAfterExplanation()
	{
		// The wire stays uncuttable for the two-second wait and all three dialogue lines.
		Wire.Cutable = false;

		yield return new WaitForSeconds(2);

		yield return MainUI.Instance.FBIGuyDialogBox.Say("This is strange, there doesn't seem to be a way to DISARM this bomb...", true, null, MainUI.DialogBoxLocation.Right);

		yield return MainUI.Instance.FBIGuyDialogBox.Say("Wait, I think you can cut one of those wires!",true, null, MainUI.DialogBoxLocation.Center);

		yield return MainUI.Instance.FBIGuyDialogBox.Say("Be careful, cut the wrong wire and we're toast!",true, null, MainUI.DialogBoxLocation.Center);

		Wire.Cutable = true;
	}
}
