using UnityEngine;
using System.Collections;
using System;

public class SevenXORBoard : GameScriptBehaviour
{
	public Circuit Board;
	public DetonationBox DetonationBox;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		// DetonationBox decides Win or Lose and invokes the callback itself.
		yield return DetonationBox.WaitUntilDisarmedOrDetonated (winLoseCallback);
	}
}
