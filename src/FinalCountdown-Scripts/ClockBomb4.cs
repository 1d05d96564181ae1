/*
 * Starts the board and polls every frame until the switch and wire combination below holds or the
 * detonator fires. Detonation reports a loss and defusing reports a win.
 */
using System.Collections;
using UnityEngine;

public class ClockBomb4 : GameScriptBehaviour
{
	public Circuit Board;
	public Detonator Detonator;
	public RotarySwitchOut OutSwitch;
	public Wire GreenWire;
	public Wire YellowWire;
	public Wire BlueWire;

	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	/// <summary>
	/// Defusing needs output 1 selected with the green and blue wires cut and the yellow wire
	/// intact; cutting yellow never satisfies this.
	/// </summary>
	bool Defused { get { return OutSwitch.SelectedOutput == 1 && GreenWire.IsCut && !YellowWire.IsCut && BlueWire.IsCut; } }

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;
		while (!Defused && !Detonator.Detonated) yield return null;

		if (Detonator.Detonated) winLoseCallback(WinLoseState.Lose);
		else winLoseCallback(WinLoseState.Win);
	}
}
