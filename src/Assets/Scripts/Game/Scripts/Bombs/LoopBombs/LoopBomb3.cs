/*
 * Forces the last-seen input state to true on OR input 0, XOR input 1 and both AND inputs, and
 * only then enables the heartbeat. It then polls each frame until the timer output goes high,
 * which wins, or the detonator fires, which loses, also when both happen together.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoopBomb3 : GameScriptBehaviour
{
	public Circuit Board;
	public Detonator Detonator;
	public Timer Timer;
	public OrGate OrGate;
    public XORGate XORGate;
    public AndGate AndGate;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
        OrGate.ForceLastInputState(0, true);
        XORGate.ForceLastInputState(1, true);
        AndGate.ForceLastInputState(0, true);
        AndGate.ForceLastInputState(1, true);

        Board.Heartbeats = true;

		while(!Timer.OutputState && !Detonator.Detonated)
			yield return null;

		if (Detonator.Detonated)
			winLoseCallback (WinLoseState.Lose);
		else
			winLoseCallback (WinLoseState.Win);

	}
}
