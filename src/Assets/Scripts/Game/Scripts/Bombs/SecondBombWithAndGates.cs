using UnityEngine;
using System.Collections;
using System;

public class SecondBombWithAndGates : GameScriptBehaviour
{
	public Circuit Board;
	public DetonationBox Detonator;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		// DetonationBox owns the outcome and calls winLoseCallback itself.
		yield return Detonator.WaitUntilDisarmedOrDetonated (winLoseCallback);
	}
}
