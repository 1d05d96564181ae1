/*
 * Starts the board, then polls every frame until the detonator fires or the red wire is cut.
 * Detonation is checked first, so if both are true the result is a loss.
 */
using System.Collections;
using UnityEngine;
public class ClockBomb : GameScriptBehaviour
{
	public Circuit Board;
	public Detonator Detonator;
	public Wire RedWire;

	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;
		while (!Detonator.Detonated && !RedWire.IsCut) yield return null;

		if (Detonator.Detonated) winLoseCallback(WinLoseState.Lose);
		else winLoseCallback(WinLoseState.Win);
	}
}
