/*
 * Switches on the board's heartbeat from a coroutine that RunScript starts and returns, then
 * yields a single frame and ends.
 */
using UnityEngine;
using System.Collections;
using System;

public class LatchBomb1 : GameScriptBehaviour
{
	public Circuit Board;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		yield return null;
	}
}
