/*
 * What the game reads from a level: its name, screen and music settings, its end messages, and a
 * coroutine that plays it and reports the result.
 */
using UnityEngine;

public interface IGameScript
{
	string LevelName { get; }
	bool DisplayReadyScreen { get; }
	bool KeepMusicFromPreviousLevel { get; }
	AudioClip LevelTrack { get; }
	bool DisplayWinScreen { get; }
	string VictoryMessage { get; }
	string DefeatMessage { get; }

	Coroutine RunScript(System.Action<WinLoseState> winLoseCallback);
}
