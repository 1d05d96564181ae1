/*
 * Starts the board and polls every frame until the timer output turns on or the detonator fires.
 * Detonation takes priority and reports a loss; otherwise the result is a win.
 */
using System.Collections;
using UnityEngine;

public class ClockBomb7 : GameScriptBehaviour
{
	public Circuit Board;
	public Detonator Detonator;
	public Timer Timer;

	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;
		while (!Timer.OutputState && !Detonator.Detonated) yield return null;

		if (Detonator.Detonated) winLoseCallback(WinLoseState.Lose);
		else winLoseCallback(WinLoseState.Win);
	}
}
