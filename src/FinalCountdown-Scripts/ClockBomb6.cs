/*
 * Starts the board and waits frame by frame for the wire pattern below or a detonation, reporting
 * a loss if the detonator fired and a win otherwise.
 */
using System.Collections;
using UnityEngine;

public class ClockBomb6 : GameScriptBehaviour
{
	public Circuit Board;
	public Detonator Detonator;
	public Wire Wire1;
	public Wire Wire2;
	public Wire Wire3;
	


	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	/// <summary>
	/// Wires 1 and 2 must be cut while wire 3 stays intact.
	/// </summary>
	bool Defused { get { return Wire1.IsCut && Wire2.IsCut && !Wire3.IsCut; } }

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;
		while (!Defused && !Detonator.Detonated) yield return null;

		if (Detonator.Detonated) winLoseCallback(WinLoseState.Lose);
		else winLoseCallback(WinLoseState.Win);
	}
}
