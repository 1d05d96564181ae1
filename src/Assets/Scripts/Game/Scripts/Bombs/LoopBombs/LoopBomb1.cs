/*
 * Starts the board, then polls each frame until the timer's output goes high or the detonator
 * fires. Detonation reports a loss, and that holds even when both happen in the same frame. A
 * timer output alone reports a win.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoopBomb1 : GameScriptBehaviour
{
	public Circuit Board;
	public Detonator Detonator;
	public Timer Timer;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		while(!Timer.OutputState && !Detonator.Detonated)
			yield return null;

		if (Detonator.Detonated)
			winLoseCallback (WinLoseState.Lose);
		else
			winLoseCallback (WinLoseState.Win);

	}
}
