/*
 * Starts the board and polls every frame until the three rotary switches reach the defusing
 * setting or the detonator fires. Detonation reports a loss and defusing reports a win.
 */
using System.Collections;
using UnityEngine;

public class ClockBomb3 : GameScriptBehaviour
{
	public Circuit Board;
	public Detonator Detonator;
	public RotarySwitchIn InSwitch1;
	public RotarySwitchIn InSwitch2;
	public RotarySwitchOut OutSwitch;
	
	
	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	/// <summary>
	/// Defusing needs input switch 1 on input 1, input switch 2 on input 0 and the output switch on
	/// output 0; any other combination keeps the loop waiting.
	/// </summary>
	bool Defused { get { return InSwitch1.SelectedInput == 1 && InSwitch2.SelectedInput == 0 && OutSwitch.SelectedOutput == 0; } }

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;
		while (!Defused && !Detonator.Detonated) yield return null;

		if (Detonator.Detonated) winLoseCallback(WinLoseState.Lose);
		else winLoseCallback(WinLoseState.Win);
	}
}
