/*
 * Only starts the board's heartbeats and ends after one frame; it never calls the callback, so it
 * reports no win or loss.
 */
using System;
using System.Collections;
using UnityEngine;

public class EdgeBomb1 : GameScriptBehaviour
{
	public Circuit Board;

	public override Coroutine RunScript (Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine (RunScriptCr (winLoseCallback));
	}

	private IEnumerator RunScriptCr (Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		yield return null;
	}
}
