/*
 * Starts the board and waits frame by frame for the switch pattern below or a detonation,
 * reporting a loss if the detonator fired and a win otherwise.
 */
using System.Collections;
using UnityEngine;

public class ClockBomb5 : GameScriptBehaviour
{
	public Circuit Board;
	public Detonator Detonator;
	public Switch Sw1;
	public Switch Sw2;
	public Switch Sw3;
	public Switch Sw4;

	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	/// <summary>
	/// Only switch 1 must be off and switches 2, 3 and 4 must all be on; for example all four on
	/// does not defuse.
	/// </summary>
	bool Defused { get { return !Sw1.State && Sw2.State && Sw3.State && Sw4.State; } }

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;
		while (!Defused && !Detonator.Detonated) yield return null;

		if (Detonator.Detonated) winLoseCallback(WinLoseState.Lose);
		else winLoseCallback(WinLoseState.Win);
	}
}
