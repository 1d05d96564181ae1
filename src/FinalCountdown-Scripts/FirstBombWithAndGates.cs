/*
 * Starts the board's heartbeats and waits on the detonation box; that box receives the callback
 * and is the only place the outcome is reported.
 */
using System.Collections;
using UnityEngine;

public class FirstBombWithAndGates : GameScriptBehaviour
{
	

	public Circuit Board;
	public DetonationBox Detonator;
	
	
	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		yield return Detonator.WaitUntilDisarmedOrDetonated(winLoseCallback);
	}
}
