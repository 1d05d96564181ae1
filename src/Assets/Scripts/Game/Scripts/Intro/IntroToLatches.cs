/*
 * Starts the board and walks the player through the latch component in nine agent dialog lines.
 * Each line is yielded, so they appear one after another. The box is placed left, right or centre
 * for each message. The lines name the power, input, latch and output pins. They explain that a
 * 0-to-1 change on the latch pin copies the input to the output, which then holds until the next
 * such change. Example: input 1 at a latch edge gives output 1, which stays 1 even if the input
 * later drops to 0.
 */
using UnityEngine;
using System.Collections;
using System;

public class IntroToLatches : GameScriptBehaviour
{
	public Circuit Board;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		yield return MainUI.Instance.FBIGuyDialogBox.Say ("This grey component is a LATCH", true, null, MainUI.DialogBoxLocation.Center);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("It has 4 pins, 3 inputs on the left, and 1 output on the right.", true, null, MainUI.DialogBoxLocation.Center);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("The pin with the orange marking is the POWER pin, disconnect this and the component will turn off.", true, null, MainUI.DialogBoxLocation.Right);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("The pin in the middle on the left side is the INPUT pin", true, null, MainUI.DialogBoxLocation.Center);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("The pin in with the red notch is the LATCH pin", true, null, MainUI.DialogBoxLocation.Left);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("The pin on the right is the OUTPUT pin.", true, null, MainUI.DialogBoxLocation.Center);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("When the LATCH pin switches from 0 to 1, the input is CAPTURED and assigned to the OUTPUT.", true, null, MainUI.DialogBoxLocation.Left);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("The output will maintain this value until the LATCH pin switches from 0 to 1 again.", true, null, MainUI.DialogBoxLocation.Left);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("Give it a try, play with the SWITCHES and PUSHBUTTONs", true, null, MainUI.DialogBoxLocation.Center);


		yield return null;
	}
}
