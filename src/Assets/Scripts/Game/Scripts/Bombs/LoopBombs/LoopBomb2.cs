/*
 * Starts the board and waits while the XOR gate's output stays high and the detonator has not
 * fired. A drop in the XOR output wins. Detonation first, or in the same frame, loses.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoopBomb2 : GameScriptBehaviour
{
	public Circuit Board;
	public Detonator Detonator;
	public XORGate XORGate;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		while(XORGate.OutputState && !Detonator.Detonated)
			yield return null;

		if (Detonator.Detonated)
			winLoseCallback (WinLoseState.Lose);
		else
			winLoseCallback (WinLoseState.Win);

	}
}
