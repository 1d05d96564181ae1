/*
 * Runs the timer tutorial with current shown on the traces. It steps through modals, showing and
 * hiding tutorial squares so each message highlights the timer, its power and clock pins, its
 * output pin, or the pulse generator. After the last prompt it waits for the player to act and may
 * pause. It then shows a continue modal and reports a win. In capture mode only the setup runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class IntroToTimer : GameScriptBehaviour
{
	public Circuit Board;
	public Buzzer Buzzer;
	public Crystal Crystal;
	public Timer Timer;
	public Switch PowerSwitch;
	public RotarySwitchIn ClockSwitch;
	public Trace[] Traces;
	public TutorialSquare CrystalSquare;
	public TutorialSquare TimerSquare;
	public TutorialSquare TimerPowerSquare;
	public TutorialSquare TimerClockSquare;
	public TutorialSquare TimerOutputSquare;
	public RectTransform CrystalMarker;

	public override Coroutine RunScript(Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	IEnumerator RunScriptCr(Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;

		Traces.ForEach(t => t.ShowCurrent = true);

		if (!MetaGame.Instance.CaptureMode)
		{
			TimerSquare.Show ();
			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "This component is a TIMER. It has 3 pins that we need to look at.");
			TimerSquare.Hide ();
			TimerPowerSquare.Show ();
			TimerClockSquare.Show ();
			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "The TIMER will count down time as long as it is powered and receiving a clock signal.");
			TimerPowerSquare.Hide ();
			TimerClockSquare.Hide ();
			TimerOutputSquare.Show ();
			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "When the counter reaches 0, it will supply current to its output pin.");
			TimerOutputSquare.Hide ();
			CrystalSquare.Show ();
			TimerClockSquare.Show ();
			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "Obviously, while the CLK pin is connected to a PULSE GENERATOR, the timer will count down every second.");
			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "But if you supply constant current to the CLK pin, the timer will count extremely fast!");
			CrystalSquare.Hide ();
			TimerClockSquare.Hide ();
			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "Give it a try and see what happens!", "Ok");

			// Polling stops as soon as the power switch is turned off or the clock rotary switch
			// leaves input 0. Either change ends the wait.
			while (PowerSwitch.State && ClockSwitch.SelectedInput == 0)
				yield return null;

			// The 2-second pause happens only when the buzzer's first input is not currently on.
			// If that input is already on, the continue modal appears at once.
			if(!Buzzer.LastInputStates[0].State)
				yield return new WaitForSeconds (2f);

			yield return MainUI.Instance.TutorialBox.ShowModal (CrystalMarker, "Click here to continue", "Ok");

			winLoseCallback (WinLoseState.Win);
		}
	}
}
