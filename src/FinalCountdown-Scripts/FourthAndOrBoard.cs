/*
 * Turns the board's heartbeats on and then waits on the detonation box, which is given the
 * callback and reports a win or a loss itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class FourthAndOrBoard : GameScriptBehaviour
{
	public Circuit Board;
	public DetonationBox DetonationBox;

	public override Coroutine RunScript (Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine (RunScriptCr (winLoseCallback));
	}

	private IEnumerator RunScriptCr (Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		yield return DetonationBox.WaitUntilDisarmedOrDetonated (winLoseCallback);
	}
}
