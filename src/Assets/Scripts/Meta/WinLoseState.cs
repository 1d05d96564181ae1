/// <summary>
/// The outcome a level script reports when it ends.
/// </summary>
public enum WinLoseState
{
	Win,
	Lose
}
