/*
 * Walks through the detonation-box tutorial, showing and hiding highlight squares around a
 * sequence of modal messages, then polls the box state every frame. Idle or Disarmed ends in a win
 * with a praise message. Detonated ends in a loss, and the defeat message depends on whether the
 * box's seconds reached zero. Any other state keeps the loop polling.
 */
using System.Collections;
using UnityEngine;

public class IntroToDetonatorBox : GameScriptBehaviour
{
	public Circuit Board;
	public DetonationBox DetonationBox;
	public RectTransform BottomMarker;
	public RectTransform DetonatorMarker;
	
	public TutorialSquare LedsSquare;
	public TutorialSquare DetonateSquare;
	public TutorialSquare DisarmSquare;
	public TutorialSquare PowerSquare;
	public TutorialSquare BatterySquare;

	public override Coroutine RunScript(System.Action<WinLoseState> winLoseCallback)
	{
		return StartCoroutine(RunScriptCr(winLoseCallback));
	}

	

	private IEnumerator RunScriptCr(System.Action<WinLoseState> winLoseCallback)
	{
		Board.Heartbeats = true;
	
		yield return MainUI.Instance.TutorialBox.ShowModal(DetonatorMarker, "Oh my god! What is this? It looks dangerous!");
		yield return MainUI.Instance.TutorialBox.ShowModal(DetonatorMarker, "This box is some kind of detonation controller");		
		yield return MainUI.Instance.TutorialBox.ShowModal(DetonatorMarker, "You have to DISARM it before the timer runs out!");		
		yield return MainUI.Instance.TutorialBox.ShowModal(DetonatorMarker, "Don't worry though, it's got plenty of time on the clock for us to go over how it works.");

		// Each highlight is shown just before its message and hidden after it; the power and
		// battery squares stay up together for two messages.
		LedsSquare.Show();
		yield return MainUI.Instance.TutorialBox.ShowModal(DetonatorMarker, "Look! This device has 4 pins. 1 Power pin, 1 Detonate Pin, and two Disarm pins.");
		LedsSquare.Hide();
		DetonateSquare.Show();
		yield return MainUI.Instance.TutorialBox.ShowModal(DetonatorMarker, "Be careful! This Detonation Pin will trigger the bomb immediatly!");
		DetonateSquare.Hide();

		DisarmSquare.Show();
		yield return MainUI.Instance.TutorialBox.ShowModal(DetonatorMarker, "To disarm it, you need to activate pin A AND pin B");
		DisarmSquare.Hide();

		PowerSquare.Show();
		yield return MainUI.Instance.TutorialBox.ShowModal(DetonatorMarker, "You could also cut the power altogether, but that's not possible in this case...");
		BatterySquare.Show();
		yield return MainUI.Instance.TutorialBox.ShowModal(DetonatorMarker, "... because the power pin is connected directly to the battery!");
		PowerSquare.Hide();
		BatterySquare.Hide();

		yield return MainUI.Instance.TutorialBox.ShowModal(DetonatorMarker, "Go ahead, disarm the bomb!","Ok");

		// Starts as Lose, but each exit from the loop overwrites it, so only the branches below
		// set the result.
		var ret = WinLoseState.Lose;
		while (true)
		{
			var state = DetonationBox.CurrentState;
			// Idle counts as a win just like Disarmed, and it is checked before Detonated.
			if (state == DetonationBox.State.Idle || state == DetonationBox.State.Disarmed)
			{
				ret = WinLoseState.Win;
				break;
			}

			if (state == DetonationBox.State.Detonated)
			{
				ret = WinLoseState.Lose;
				break;
			}
			// Waiting one frame per check keeps the loop from blocking while the box state
			// changes.
			yield return null;
		}
		
		if (ret == WinLoseState.Win)
		{
			// Only a win gets a closing modal; a loss just sets DefeatMessage.
			yield return MainUI.Instance.TutorialBox.ShowModal(BottomMarker, "Fantastic! You didn't fall in the trap, we all get to live!");
		}
		else if (this.DetonationBox.Seconds == 0)
		{
			// A detonation with Seconds at 0 is reported as the timer running out; a detonation
			// with time left gets the other message.
			DefeatMessage = "Sorry, the timer expired... and you are dead!";
		}
		else
		{
			DefeatMessage = "Sorry, I think you might have missed a Switch...";
		}


		winLoseCallback(ret);
	}
}
