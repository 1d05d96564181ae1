/*
 * Starts the board and plays three agent dialog lines, each yielded so the next is requested only
 * after the previous wait completes. It then polls each frame until the timer stops running. After
 * a 3-second pause it shows a closing line and reports a win.
 */
using UnityEngine;
using System.Collections;
using System;

public class OffBoardWiresBomb : GameScriptBehaviour
{
	public Circuit Board;
	public Timer Timer;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		yield return MainUI.Instance.FBIGuyDialogBox.Say ("Oh crap what is this?", true, null, MainUI.DialogBoxLocation.Right);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("This thing has a timer!", true, null, MainUI.DialogBoxLocation.Right);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("Turn it off, turn it off!", true, null, MainUI.DialogBoxLocation.Right);

		while(Timer.IsRunning)
			yield return null;

		yield return new WaitForSeconds (3f);
		yield return MainUI.Instance.FBIGuyDialogBox.Say ("Good Job! I think it's off now.", true, null, MainUI.DialogBoxLocation.Right);

		winLoseCallback (WinLoseState.Win);
	}
}
